using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// скрыть кнопку "Сохранить как новое представление" у вебпарта
    /// </summary>
    public class SetXsltListViewWebPartSaveAsNewViewButton : SetWebPartProperty
    {
        /// <summary>
        /// Отключить кнопку "Сохранить как новое представление"
        /// </summary>
        public Boolean DisableSaveAsNewViewButton
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            XsltListViewWebPart wp = webPart as XsltListViewWebPart;
            wp.DisableSaveAsNewViewButton = DisableSaveAsNewViewButton;
        }
    }
}
