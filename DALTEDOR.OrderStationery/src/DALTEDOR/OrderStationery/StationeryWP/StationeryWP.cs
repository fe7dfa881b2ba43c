/*
 * Web part that hosts StationeryWPUserControl by loading its .ascx from the CONTROLTEMPLATES path
 * and adding it as a child control.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.OrderStationery.StationeryWP
{
    [ToolboxItemAttribute(false)]
    public class StationeryWP : WebPart
    {
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/15/DALTEDOR.OrderStationery/StationeryWP/StationeryWPUserControl.ascx";

        protected override void CreateChildControls()
        {
            Control control = Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
