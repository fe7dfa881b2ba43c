// Stand-in for what SharePoint keeps private in a list view web part and a view and that the data model reaches by
// reflection (DALTEDOR.SharePointDataModel.UpgradeElements SetXsltListViewWebPartToolbarType): XsltListViewWebPart.EnsureView fills its field "view" with the
// view it shows (ViewGuid, else the list's default view, of the list ListName on the context's web), and
// SPView.SetToolbarType keeps the toolbar type the view's page shows ("None", "Standard", "FreeForm").
using System;
using SharePointStandIn;

namespace SharePointStandIn
{
    internal partial class ViewDefinitionData
    {
        [System.Runtime.Serialization.DataMember] public string ToolbarType;
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPView
    {
        private void SetToolbarType(string toolbarType) => Data.ToolbarType = toolbarType;
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    public partial class XsltListViewWebPart
    {
        private SPView view;

        private void EnsureView()
        {
            var web = SPContext.Current.Web;
            var list = web.Lists[ListId != Guid.Empty ? ListId : new Guid(ListName)];
            view = string.IsNullOrEmpty(ViewGuid) ? list.DefaultView : list.Views[new Guid(ViewGuid)];
        }
    }
}
