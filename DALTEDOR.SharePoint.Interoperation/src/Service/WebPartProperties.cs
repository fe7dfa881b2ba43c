/*
 * Carries the settings that AddCustomWebPartService applies when placing a gallery web part on a
 * page. The constructor gives strings empty values, order 0, TitleOnly chrome and
 * IsShowTimelineIfAvailable true, while Width keeps its default Unit and CustomProperties stays
 * null, which that service treats as having no extra properties.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPartProperties
    {
        public WebPartProperties()
        {
            Title = String.Empty;
            Name = String.Empty;
            OrderIndex = 0;
            ChromeType = PartChromeType.TitleOnly;
            ZoneId = String.Empty;
            IsShowTimelineIfAvailable = true;
            TitleIconImageUrl = String.Empty;
        }

        public String Title { get; set; }
        public String Name { get; set; }

        public String ZoneId { get; set; }
        public Int32 OrderIndex { get; set; }
        public Boolean IsShowTimelineIfAvailable { get; set; }
        public Unit Width { get; set; }
        public PartChromeType ChromeType { get; set; }
        public String TitleIconImageUrl { get; set; }

        public Dictionary<String, Object> CustomProperties { get; set; }
    }
}
