/*
 * Applies a web part operation to pages and loads web part instances from the site collection's
 * Web Part Gallery. The Process overloads narrow step by step: feature properties give the web, a
 * URL list is walked page by page, and each URL becomes an SPFile. Each file then yields a
 * shared-scope web part manager, which is handed to the last overload. That overload is empty here
 * and is the one subclasses override. GetByQueryService and ListService build a new helper on
 * every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
	public class BaseWebPartService
	{
		public virtual void Process(SPFeatureReceiverProperties properties, List<string> pageUrlList, string webPartFileName)
		{
			CheckHelper.CheckNull(properties, "properties");
			CheckHelper.CheckNull(pageUrlList, "pageUrlList");
			CheckHelper.CheckNull(webPartFileName, "webPartFileName");

			// The cast yields null when the feature's parent is not a web, and that null is then
			// passed on to the next overload's check.
			var web = properties.Feature.Parent as SPWeb;
			Process(web, pageUrlList, webPartFileName);
		}

		public virtual void Process(SPWeb web, List<string> pageUrlList, string webPartFileName)
		{
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(pageUrlList, "pageUrlList");
			CheckHelper.CheckNull(webPartFileName, "webPartFileName");

			foreach (var pageUrl in pageUrlList)
			{
				Process(web, pageUrl, webPartFileName);
			}
		}

		public virtual void Process(SPWeb web, string pageUrl, string webPartFileName)
		{
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(pageUrl, "pageUrl");
			CheckHelper.CheckNull(webPartFileName, "webPartFileName");

			var page = web.GetFile(pageUrl);
			Process(page, webPartFileName);
			// The page is updated only after its web part manager has been disposed.
			page.Update();
		}

		public virtual void Process(SPFile page, string webPartFileName)
		{
			CheckHelper.CheckNull(page, "page");
			CheckHelper.CheckNull(webPartFileName, "webPartFileName");

			using (var webPartManager = page.GetLimitedWebPartManager(PersonalizationScope.Shared))
			{
				try
				{
					Process(webPartManager, webPartFileName);
				}
				finally
				{
					// The manager's Web is disposed in finally, so it is released even when the
					// overridden step throws.
					webPartManager.Web.Dispose();
				}
			}
		}

		public virtual void Process(SPLimitedWebPartManager webPartManager, string webPartFileName)
		{
		}

		public virtual WebPart GetFromGallery(SPWeb web, string webPartFileName)
		{
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(webPartFileName, "webPartName");

			WebPart webPart = null;
			var webPartGallery = web.Site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
			if (webPartGallery != null)
			{
				webPart = GetFromGallery(webPartGallery, webPartFileName);
			}
			return webPart;
		}

		private WebPart GetFromGallery(SPList webPartGallery, string webPartFileName)
		{
			CheckHelper.CheckNull(webPartGallery, "webPartGallery");
			CheckHelper.CheckNull(webPartFileName, "webPartName");

			WebPart webPart = null;
			// For the file name "News", the gallery is searched for FileLeafRef News.webpart, and
			// only the first match is used.
			var itemList = GetByQueryService.GetItemListByQuery(webPartGallery, "FileLeafRef", "File", webPartFileName + ".webpart");
			if (itemList != null && itemList.Count > 0)
			{
				var typeName = itemList[0].GetFormattedValue("WebPartTypeName");
				var assemblyName = itemList[0].GetFormattedValue("WebPartAssembly");
				// The type and assembly names stored on the gallery item drive reflection. A null
				// result means either no gallery or no matching file.
				var handle = Activator.CreateInstance(assemblyName, typeName);
				webPart = (WebPart)handle.Unwrap();
			}
			return webPart;
		}

		public virtual List<WebPart> Get(SPLimitedWebPartManager webPartManager, string webPartTitle)
		{
			CheckHelper.CheckNull(webPartManager, "webPartManager");
			CheckHelper.CheckNull(webPartTitle, "webPartTitle");

			// The title comparison is exact and case-sensitive, and every part with that title is
			// returned.
			return webPartManager.WebParts.Cast<WebPart>().Where(wp => wp.Title == webPartTitle).ToList();
		}

		public BaseGetByQueryService GetByQueryService
		{
			get
			{
				return new BaseGetByQueryService();
			}
		}

		public BaseListService ListService
		{
			get
			{
				return new BaseListService();
			}
		}
	}
}
