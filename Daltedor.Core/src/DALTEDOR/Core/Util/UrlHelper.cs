namespace DALTEDOR.Core.Util
{
    /// <summary>
    /// Хелпер манипуляций с конструкцией URL: тот же, что и DALTEDOR.AB.Common.Util.UrlHelper (DALTEDOR.AB.Common).
    /// </summary>
    public class UrlHelper : DALTEDOR.AB.Common.Util.UrlHelper
    {
    }
}
