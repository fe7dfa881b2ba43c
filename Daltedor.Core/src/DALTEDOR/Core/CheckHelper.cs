// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    /// <summary>
    /// Проверка данных: тот же хелпер, что и DALTEDOR.AB.Common.Util.CheckHelper (DALTEDOR.AB.Common).
    /// </summary>
    public class CheckHelper : DALTEDOR.AB.Common.Util.CheckHelper
    {
    }
}
