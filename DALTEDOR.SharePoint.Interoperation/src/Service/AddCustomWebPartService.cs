/*
 * Places a web part taken from the site's web part gallery onto a page. The first Add packs loose
 * arguments into WebPartProperties. The second hands the page and properties to a
 * WebPartProcessService with Add passed as the callback. The manager-based Add fetches the part by
 * name, copies title, chrome, width, icon and any custom properties onto it, then adds it to the
 * given zone and index and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class AddCustomWebPartService
    {
        public virtual void Add(SPWeb web, string pageUrl, string zone, int index,  string webPartName, string webPartTitle, PartChromeType chromeType,       Unit width)
        {
            var webPartProperties = new WebPartProperties
            {
                ZoneId = zone,
                OrderIndex = index,
                Title = webPartTitle,
                Name = webPartName,
                ChromeType = chromeType,
                Width = width,
            };
            Add(web, pageUrl, webPartProperties);
        }

        public virtual void Add(SPWeb web, string pageUrl, WebPartProperties properties)
        {
            WebPartProcessServiceInst.Process(web, pageUrl, properties, Add);
        }

        public virtual void Add(SPLimitedWebPartManager webPartManager, WebPartProperties properties)
        {
            // The using block disposes the gallery instance once it has been added and saved; a
            // null result means no gallery part has that name, and the method throws with a
            // message naming it.
            using (WebPart webPart = WebPartServiceInst.GetFromGallery(webPartManager.Web, properties.Name))
            {
                if (webPart == null)
                {
                    String exceptionMessage = String.Format("Веб-часть {0} не найдена в галерее веб-частей", properties.Name);
                    throw new Exception(exceptionMessage);
                }

                webPart.Title = properties.Title;
                webPart.ChromeType = properties.ChromeType;
                webPart.Width = properties.Width;
                webPart.TitleIconImageUrl = properties.TitleIconImageUrl;
                // CustomProperties is null by default, and null skips the reflection step
                // entirely.
                if (properties.CustomProperties != null)
                    SetProperties(webPart, properties.CustomProperties);
                webPartManager.AddWebPart(webPart, properties.ZoneId, properties.OrderIndex);
                webPartManager.SaveChanges(webPart);
            }
        }

        /// <summary>
        /// Sets public properties by name through reflection; keys with no matching property are
        /// ignored, and a value of the wrong type makes SetValue throw.
        /// </summary>
        private void SetProperties(WebPart webPart, Dictionary<string, object> customProperties)
        {
            var type = webPart.GetType();
            Dictionary<string, PropertyInfo> props = type.GetProperties().ToDictionary(pi => pi.Name);
            foreach (var customProp in customProperties)
            {
                if (props.ContainsKey(customProp.Key))
                {
                    props[customProp.Key].SetValue(webPart, customProp.Value, null);
                }
            }
        }

        /// <summary>
        /// Each access builds a new instance; nothing is cached between calls.
        /// </summary>
        public WebPartProcessService WebPartProcessServiceInst { get { return new WebPartProcessService(); } }
        public WebPartService WebPartServiceInst { get { return new WebPartService(); } }
    }
}
