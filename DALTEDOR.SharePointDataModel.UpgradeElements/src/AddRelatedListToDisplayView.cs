/*
 * Shows a child list's items on a parent list's display page and connects that view to the parent
 * item. Apply places a list view web part through a nested AddViewToPage, then links the two
 * lists' web parts by one or two field pairs. Rollback calls the nested element's Rollback, which
 * removes the web part by the ID stored in the shared context.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddRelatedListToDisplayView : IUpgardeElement
    {
        public string ParentListInternalName { get; set; }
        public string ChildListInternalName { get; set; }
        public string ParentFieldInternalName { get; set; }
        public string ChildFieldInternalName { get; set; }

        /// <summary>
        /// The second field pair is used only when both of these are non-empty; otherwise the
        /// connection has a single pair.
        /// </summary>
        public string ParentFieldInternalName2 { get; set; }
        public string ChildFieldInternalName2 { get; set; }

        public string WebPartTitle { get; set; }

        public bool IsLibrary { get; set; }

        public bool IsRelatedLibrary { get; set; }

        #region Optionals Parameters for AddViewToPage

        /// <summary>
        /// Page file name inside the parent list's root folder. When it is empty, the parent list's
        /// default display form is used.
        /// </summary>
        public string DisplayViewPage { get; set; }

        public string ListViewTitle { get; set; }

        #endregion


        internal ListFormService ListFormServiceInst
        { get { return new ListFormService(); } }

        internal ListService ListServiceInst
        { get { return new ListService(); } }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var addViewToPage = GetAddViewToPage(web);
            addViewToPage.Apply(model, web, context);

            if (string.IsNullOrEmpty(ParentFieldInternalName2) || string.IsNullOrEmpty(ChildFieldInternalName2))
                ListFormServiceInst.CreateWebPartsConnection(web, ParentListInternalName, ChildListInternalName,
                WebPartTitle, new[] { ParentFieldInternalName }, new[] { ChildFieldInternalName }, DisplayViewPage, IsLibrary, IsRelatedLibrary);
            else
                ListFormServiceInst.CreateWebPartsConnection(web, ParentListInternalName, ChildListInternalName,
                WebPartTitle, new[] { ParentFieldInternalName, ParentFieldInternalName2 }, new[] { ChildFieldInternalName, ChildFieldInternalName2 }, DisplayViewPage, IsLibrary, IsRelatedLibrary);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The nested element is rebuilt from the current properties, so DisplayViewPage and
            // ParentListInternalName must still point at the page that Apply used.
            var addViewToPage = GetAddViewToPage(web);
            addViewToPage.Rollback(model, web, context);
        }

        private AddViewToPage GetAddViewToPage(SPWeb web)
        {
            var sourceList = ListServiceInst.GetByInternalName(web, ParentListInternalName);
            // For example, web "/sites/a", root folder "Lists/Orders" and DisplayViewPage
            // "Details.aspx" give "/sites/a/Lists/Orders/Details.aspx".
            var destPageRelativeUrl = !string.IsNullOrEmpty(DisplayViewPage) ?SPUtility.ConcatUrls( SPUtility.ConcatUrls(web.ServerRelativeUrl, sourceList.RootFolder.Url) , DisplayViewPage) : sourceList.DefaultDisplayFormUrl;
            // The web part shows the child list and goes to zone "Main" at index 2. Its library
            // flag comes from IsRelatedLibrary because the source is the child list.
            var addViewToPage = new AddViewToPage
            {
                ListViewTitle = ListViewTitle,
                SourceListInternalName = ChildListInternalName,
                DestPageRelativeUrl = destPageRelativeUrl,
                DestZoneName = "Main",
                DestZoneIndex = 2,
                WebPartTitle = WebPartTitle,
                IsLibrary = IsRelatedLibrary,
            };
            return addViewToPage;
        }
    }
}
