/*
 * Adds a gallery web part to a page addressed relative to the web. It packs the title, chrome,
 * icon, zone, order, width and any custom properties into one WebPartProperties object for the
 * custom web part service. Rollback does nothing, so the added part remains on the page.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCustomWebPartToPage : IUpgardeElement
    {
        /// <summary>
        /// There is no constructor, so ZoneName and PageUrl stay null and IndexInZone stays 0
        /// unless they are set.
        /// </summary>
        public string WebPartFileNameInGallery { get; set; }
        public PartChromeType ChromeType { get; set; }
        public string WebPartTitle { get; set; }
        public string ZoneName { get; set; }
        public int IndexInZone { get; set; }
        public string PageUrl { get; set; }
        public int? Width { get; set; }

        public string TitleIconImageUrl { get; set; }

        /// <summary>
        /// Пользовательские свойства вебчасти (здесь нельзя передавать ChromeType и TitleIconImageUrl)
        /// </summary>
        public Dictionary<string, object> Properties { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // A null Width gives an empty unit, and a Width of 250 gives a 250-pixel unit.
            var width = Width.HasValue ? Unit.Pixel(Width.Value) : Unit.Empty;

            var webpartProperties = new WebPartProperties
            {
                ChromeType = ChromeType,
                TitleIconImageUrl = TitleIconImageUrl,
                ZoneId = ZoneName,
                OrderIndex = IndexInZone,
                Width = width,
                Name = WebPartFileNameInGallery,
                Title = WebPartTitle,
                CustomProperties = Properties
            };

            // PageUrl is joined to the web's server-relative URL, so "/sites/a" and
            // "Pages/home.aspx" give "/sites/a/Pages/home.aspx".
            string relativeUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageUrl);

            AddCustomWebPartServiceInst.Add(web, relativeUrl, webpartProperties);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {

        }

        internal AddCustomWebPartService AddCustomWebPartServiceInst
        {
            get { return new AddCustomWebPartService(); }
        }
    }
}
