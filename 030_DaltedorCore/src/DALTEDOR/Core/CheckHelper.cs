// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    /// <summary>
    /// Проверка данных: тот же хелпер, что и DALTEDOR.AB.Common.Util.CheckHelper (018).
    /// </summary>
    public class CheckHelper : DALTEDOR.AB.Common.Util.CheckHelper
    {
    }
}
