/*
 * Upgrade element that adds an XsltListViewWebPart to a form page of one list so that the part
 * shows items of a second list, filtered by the ID in the page's query string. Apply finds both
 * lists and opens the shared web part manager of the chosen form page. It then adds a web part
 * bound to the source view, rewrites the view the added part uses with the configured method,
 * filter, order, fields and row limit, and saves the part. Rollback does nothing.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddBdcRelatedXsltListViewWebPart : IUpgardeElement
    {
        private ListService listService = new ListService();
        
        #region Properties

        public string ListInternalName { get; set; }

        public PAGETYPE PageType { get; set; }

        public string SourceListInternalName { get; set; }

        public string SourceViewTitle { get; set; }

        public string ZoneId { get; set; }

        public int ZoneIndex { get; set; }

        public string MethodName { get; set; }

        public string MethodFilterName { get; set; }

        public string OrderByField { get; set; }

        public bool OrderByAscending { get; set; }

        public string[] ViewFields { get; set; }

        public uint RowLimit { get; set; }

        public PartChromeType ChromeType { get; set; }
        #endregion

        /// <summary>
        /// Defaults are zone "Main" at index 2, 30 rows and default chrome, and object initializers
        /// can override each of them.
        /// </summary>
        public AddBdcRelatedXsltListViewWebPart()
        {
            ZoneId = "Main";
            ZoneIndex = 2;
            RowLimit = 30;
            ChromeType = PartChromeType.Default;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = listService.GetByInternalName(web, ListInternalName);
            // PageType picks the list form whose server-relative URL is joined onto the web URL.
            var pageUrl = SPUtility.ConcatUrls(web.Url, list.Forms[PageType].Url);
            var page = web.GetFile(pageUrl);
            // Shared scope changes the page for every user, not as a personal customization.
            using (SPLimitedWebPartManager mngr = page.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                try
                {
                    var sourceList = listService.GetByInternalName(web, SourceListInternalName);
                    var webPart = new XsltListViewWebPart();
                    webPart.InitialAsyncDataFetch = false;
                    // Binds entityId to the ID query string value, with a default of 0. The view's
                    // Filter uses {entityId}, so DispForm.aspx?ID=5 shows related items filtered
                    // by 5.
                    webPart.ParameterBindings += "<ParameterBinding Name='entityId' Location='QueryString(ID)' DefaultValue='0'/>";
                    webPart.ListId = sourceList.ID;
                    webPart.ChromeType = ChromeType;
                    
                    // A null or empty SourceViewTitle means the source list's default view. Any
                    // other value is looked up by view title.
                    SPView view = string.IsNullOrEmpty(SourceViewTitle) ? sourceList.DefaultView : sourceList.Views[SourceViewTitle];
                    // Format "B" wraps the GUID in braces, and ToUpper makes its hex digits upper
                    // case.
                    webPart.ViewGuid = view.ID.ToString("B").ToUpper();
                    mngr.AddWebPart(webPart, ZoneId, ZoneIndex);
                    // ContextView is read by reflection after AddWebPart, so the view edited below
                    // is the one the added part uses, not the one looked up above.
                    PropertyInfo contextViewProperty = webPart.GetType().GetProperty("ContextView", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    var contextView = (SPView) contextViewProperty.GetValue(webPart, null);
                    SetXsltListViewCustomerView(web, contextView);
                    mngr.SaveChanges(webPart);
                }
                finally
                {
                    if (mngr.Web != null)
                        mngr.Web.Dispose();
                }
            }
        }

        /// <summary> Добавляет параметры list view web part для связанного бизнесс объекта </summary>
        private void SetXsltListViewCustomerView(SPWeb web, SPView view)
        {
            // Builds the Method element, whose Filter named MethodFilterName takes the entityId
            // value bound on the web part.
            view.Method = "<Method Name='" + MethodName + "'><Filter Name='" + MethodFilterName + "' Value='{entityId}'/></Method>";
            // Replaces the whole query. For example, OrderByField "Title" with OrderByAscending
            // true gives Ascending='TRUE'.
            view.Query = "<OrderBy><FieldRef Name='" + OrderByField + "' Ascending='" + OrderByAscending.ToString().ToUpper() + "'/></OrderBy>";
            
            // A null ViewFields keeps the view's columns. Any array, even an empty one, replaces
            // them in the given order.
            if (ViewFields != null)
            {
                view.ViewFields.DeleteAll();
                foreach (var field in ViewFields)
                    view.ViewFields.Add(field);
            }
            
            view.RowLimit = RowLimit;
            view.DefaultView = true;
            // Saves the method, query, fields, row limit and default flag in one update.
            view.Update();
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
