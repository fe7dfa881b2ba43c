/*
 * Base upgrade element that adds a content editor web part holding the subclass's Content to a
 * page of the web, and removes that part on rollback. Before adding the part, Apply stores the
 * page URL and the content in the shared context under fixed keys. Rollback can then find the part
 * by the same values even if the properties change later.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public abstract class AddFileReferenceToPage : IUpgardeElement {
		protected const string PageUrlKey = "PageUrl";
		protected const string WebPartContentKey = "WebPartContent";
		public string PageUrl { get; set; }
		protected string FilePath { get; set; }
		protected abstract string Content { get; }
		internal AddWebPartService AddWebPartServiceInst { get { return new AddWebPartService(); } }
		internal ListService ListServiceInst { get { return new ListService(); } }
		public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Dictionary Add throws on a duplicate key, so the context passed to Apply must not
			// already hold these keys.
			context.Add(PageUrlKey, PageUrl);
			context.Add(WebPartContentKey, Content);
			// PageUrl is relative to the web and is joined to the web's server-relative URL. For
			// example, /sites/a and Pages/x.aspx become /sites/a/Pages/x.aspx.
			var webPartPageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageUrl);
			AddWebPartServiceInst.AddContentEditorWP(web, webPartPageUrl, Content, PartChromeType.None);
		}

		public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Any entry in the context is taken to mean Apply stored its keys. With an empty
			// context, the current PageUrl and Content are used instead.
			if (context.Count > 0)
				AddWebPartServiceInst.RemoveContentEditorWP(web, (string)context[PageUrlKey], (string)context[WebPartContentKey]);
			else
				AddWebPartServiceInst.RemoveContentEditorWP(web, PageUrl, Content);
		}
	}
}
