/*
 * Adds one content editor web part to every form of a list whose page type matches PageType. Apply
 * builds an AddContentEditorWebPartToPage child for each such form, copying over the web part
 * settings and a web-relative page URL. It stores the child list in the shared context and then
 * applies each child in turn. Rollback reads the same list back and rolls each child back with the
 * same context, so the children's own context entries stay reachable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddContentEditorWebPartToListForm: IUpgardeElement
    {
        private const String WebPartAddersKey = "WebPartAdders";

        #region property
        public string Content { get; set; }

        public string ContentFilePath { get; set; }

        public string TitleIconImageUrl { get; set; }

        public string DestZoneName { get; set; }

        public string WebPartTitle { get; set; }

        public PartChromeType WebPartChromeType { get; set; }

        public int DestZoneIndex { get; set; }

        public string ListInternalName { get; set; }

        public PAGETYPE PageType { get; set; }

        public bool IsLibrary { get; set; }
        #endregion 

        #region constructor
        public AddContentEditorWebPartToListForm()
        {
            // Children default to an empty zone name, but Apply always passes this value on, so
            // "Main" is the zone unless it is set otherwise.
            DestZoneName = "Main";
        }
        #endregion

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var addContentEditorWebPartToPageActionList = new List<IUpgardeElement>();
            var list = ListServiceInst.GetList(web, ListInternalName);
            // Keeps only the forms of the requested type. If none match, no child is created and
            // Apply stores an empty list.
            var selectedForms = from SPForm f
                                in list.Forms
                                where f.Type == PageType
                                select f;

            foreach (var selectedForm in selectedForms) {
                // On a root web the form URL is used unchanged. Otherwise the first occurrence of
                // the web's URL is cut out, because the child joins PageUrl back onto
                // web.ServerRelativeUrl. For example, web "/sites/a" and form
                // "/sites/a/Lists/T/NewForm.aspx" give "/Lists/T/NewForm.aspx".
                var addWPToForm = new AddContentEditorWebPartToPage {
                    Content = Content,
                    ContentFilePath = ContentFilePath,
                    DestZoneName = DestZoneName,
                    TitleIconImageUrl = TitleIconImageUrl,
                    WebPartChromeType = WebPartChromeType,
                    WebPartTitle = WebPartTitle,
                    PageUrl = (web.IsRootWeb? selectedForm.ServerRelativeUrl: ReplaceFirst(selectedForm.ServerRelativeUrl, web.ServerRelativeUrl, String.Empty)),
                    DestZoneIndex = DestZoneIndex
                };
                addContentEditorWebPartToPageActionList.Add(addWPToForm);
            }

            // The list is stored before any child runs, so Rollback sees every child even if a
            // later Apply throws. Add throws if the key is already present in this context.
            context.Add(WebPartAddersKey, addContentEditorWebPartToPageActionList);
            foreach (var actionItem in addContentEditorWebPartToPageActionList) {
                actionItem.Apply(model, web, context);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // A missing key throws KeyNotFoundException. A value of another type turns into null
            // through "as", and the foreach then throws.
            List<IUpgardeElement> addContentEditorWebPartToPageActionList = context[WebPartAddersKey] as List<IUpgardeElement>;
            foreach(var actionItem in addContentEditorWebPartToPageActionList){
                actionItem.Rollback(model, web, context);
            }
        }

        /// <summary>
        /// Each read creates a new ListService carrying the current IsLibrary value.
        /// </summary>
        private ListService ListServiceInst
        {
            get {
                return new ListService {
                    IsLibrary = IsLibrary
                };
            }
        }

        /// <summary>
        /// Replaces only the first match and returns the text unchanged when there is no match. For
        /// example, ("/a/x/a", "/a", "") gives "/x/a".
        /// </summary>
        private String ReplaceFirst(String text, String search, String replace)
        {
            var index = text.IndexOf(search);
            if (index < 0)
                return text;
            else {
                return text.Substring(0, index) +replace + text.Substring(index + search.Length);
            }
        }
    }
}
