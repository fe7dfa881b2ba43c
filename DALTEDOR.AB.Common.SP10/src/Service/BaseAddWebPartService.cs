/*
 * Adds web parts to pages. It either creates one from the Web Part Gallery through the inherited
 * Process chain, or builds a Content Editor web part from plain text.
 */
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
	public class BaseAddWebPartService : BaseWebPartService
	{
		public override void Process(SPLimitedWebPartManager webPartManager, string webPartFileName)
		{
			CheckHelper.CheckNull(webPartManager, "webPartManager");
			CheckHelper.CheckNull(webPartFileName, "webPartFileName");
			
			// A missing gallery entry gives null, and then nothing is added. A found part takes
			// the file name as its title and goes in at index 1 with a null zone.
			using (var wp = GetFromGallery(webPartManager.Web, webPartFileName))
			{
				if (wp != null)
				{
					wp.Title = webPartFileName;
					webPartManager.AddWebPart(wp, null, 1);
					webPartManager.SaveChanges(wp);
				}
			}
		}

		public virtual void AddContentEditorWP(SPWeb web, string destPageRelativeUrl, string content, PartChromeType chromeType)
		{
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(destPageRelativeUrl, "destPageRelativeUrl");
			CheckHelper.CheckNull(content, "content");
			CheckHelper.CheckNull(chromeType, "chromeType");
			
			var assignedPage = web.GetFile(destPageRelativeUrl);
			using (var webPartManager = assignedPage.GetLimitedWebPartManager(PersonalizationScope.Shared))
			{
				var xdoc = new System.Xml.XmlDocument();
				var xElement = xdoc.CreateElement("p");
				// Content is set as InnerText, so any markup in it is escaped and shown as text
				// inside a p element.
				xElement.InnerText = content;

				var newWebPart = new ContentEditorWebPart { Content = xElement };
				newWebPart.ChromeType = chromeType;
				webPartManager.AddWebPart(newWebPart, string.Empty, 0);
				webPartManager.Web.Dispose();
			}
		}
	}
}
