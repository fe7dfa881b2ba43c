/*
 * Adds a web part from the web part gallery to every form page of one list whose form type matches
 * PageType. Apply resolves the list by its internal name and filters its Forms collection by type.
 * It then hands each matching form URL to AddCustomWebPartService, together with the zone, index,
 * title, chrome and width settings.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebPart = Microsoft.SharePoint.WebPartPages.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCustomWebPartToForms : IUpgardeElement
    {
        #region Properties

        public string WebPartFileNameInGallery { get; set; }
        public PartChromeType ChromeType { get; set; }
        public string WebPartTitle { get; set; }
        public string ListInternalName { get; set; }
        public string ZoneName { get; set; }
        public int IndexInZone { get; set; }
        public PAGETYPE PageType { get; set; }
        public int? Width { get; set; }

        #endregion

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);

            var newPageList = from SPForm f in list.Forms
                where f.Type == PageType
                select f;

            // If the list has no form of type PageType, the loop does not run and nothing is
            // added.
            foreach (var form in newPageList)
            {
                // A null Width yields Unit.Empty; a Width of 250 yields a 250-pixel unit.
                var width = Width.HasValue ? Unit.Pixel(Width.Value) : Unit.Empty;

                AddCustomWebPartServiceInst.Add(
                    web, form.Url, ZoneName, IndexInZone, WebPartFileNameInGallery,
                    WebPartTitle, ChromeType, width);
            }
        }

        /// <summary>
        /// By default the part goes at index 0 of the zone "Main", with a title-only frame, on
        /// new-item forms.
        /// </summary>
        public AddCustomWebPartToForms()
        {
            ZoneName = "Main";
            IndexInZone = 0;
            ChromeType = PartChromeType.TitleOnly;
            PageType = PAGETYPE.PAGE_NEWFORM;
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

        internal ListService ListServiceInst
        {
            get { return new ListService(); }
        }

        internal AddCustomWebPartService AddCustomWebPartServiceInst
        {
            get { return new AddCustomWebPartService(); }
            
        }
    }
}
