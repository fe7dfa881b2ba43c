/*
 * Sets the toolbar type of the view behind a web part by calling non-public members through
 * reflection. The SetWebPartProperty base class finds the web part by title.
 */
using System;
using System.Reflection;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetXsltListViewWebPartToolbarType : SetWebPartProperty
    {
        /// <summary>
        /// Defaults the toolbar type to "None".
        /// </summary>
        public SetXsltListViewWebPartToolbarType()
        {
            ToolbarType = "None";
        }
        public string ToolbarType { get; set; }

        /// <summary>
        /// Alias for the base class's WebPartTitle.
        /// </summary>
        public string XsltListViewWebPartTitle
        {
            get { return WebPartTitle; }
            set { WebPartTitle = value; }
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            // EnsureView is called first so that the web part's private view field is filled
            // before it is read.
            MethodInfo mEnsureViewInfo = webPart.GetType().GetMethod("EnsureView", BindingFlags.Instance | BindingFlags.NonPublic);
            Object[] parametersArray = new Object[] { };
            mEnsureViewInfo.Invoke(webPart, parametersArray);

            FieldInfo fiViewField = webPart.GetType().GetField("view", BindingFlags.Instance | BindingFlags.NonPublic);
            SPView spView = fiViewField.GetValue(webPart) as SPView;

            // The parameter types make GetMethod select the SetToolbarType overload that takes a
            // single string.
            Type[] parametersType = new Type[] { Type.GetType("System.String") };

            MethodInfo mGetView = spView.GetType().GetMethod("SetToolbarType", BindingFlags.NonPublic | BindingFlags.Instance, null, parametersType, null);
            Object[] mGetViewParamArray = new Object[] { ToolbarType};
            mGetView.Invoke(spView, mGetViewParamArray);
            // SPView.Update saves the toolbar change to the view.
            spView.Update();
        }
    }
}
