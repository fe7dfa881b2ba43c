using System;

namespace DALTEDOR.AB.Common.Util
{
	/// <summary>
	/// Хелпер манипуляций с конструкцией URL
	/// </summary>
	public class UrlHelper
	{
		/// <summary>
		/// Соединение двух строк в URL-адрес
		/// </summary>
		/// <param name="url1">Строка URL №1</param>
		/// <param name="url2">Строка URL №2</param>
		/// <returns>Cтрока полного адреса URL</returns>
		public static string Concat(string url1, string url2)
		{
			CheckHelper.CheckNull(url1, "url1");
			CheckHelper.CheckNull(url2, "url2");

			string result = url1;
			if (result.LastIndexOf(CommonConstants.CTRL.SLASH) != (result.Length - CommonConstants.CTRL.SLASH.Length))
			{
				result += CommonConstants.CTRL.SLASH;
			}

			string url2Right = url2;
			if (url2.IndexOf(CommonConstants.CTRL.SLASH) == 0)
			{
				url2Right = url2.Substring(CommonConstants.CTRL.SLASH.Length);
			}

			result += url2Right;

			return result;
		}


		/// <summary>
		/// Построение URL-адреса веб-службы SharePoint
		/// </summary>
		/// <param name="webUrl">Адрес веб-сайта SharePoint</param>
		/// <param name="serviceName">Название веб-сервиса SharePoint</param>
		/// <returns>Полный URL-адрес веб-службы SharePoint</returns>
		public static string CreateSPWebServiceUrl(string webUrl, string serviceName)
		{
			CheckHelper.CheckNull(webUrl, "webUrl");

			string serviceUrl = (webUrl.EndsWith(CommonConstants.CTRL.SLASH)) ?
				webUrl : webUrl + CommonConstants.CTRL.SLASH;

			serviceUrl = serviceUrl + "_vti_bin" + CommonConstants.CTRL.SLASH + serviceName + ".asmx";

			return serviceUrl;
		}
	}
}
