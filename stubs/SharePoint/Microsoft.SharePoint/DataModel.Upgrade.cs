// Stand-in for the members the data model's upgrade steps (DALTEDOR.SharePointDataModel.UpgradeElements) call beyond the service layer: list forms
// (SPList.Forms, SPForm), master page URLs, calculated field formats, view methods, the list view web parts'
// parameter bindings and closing, web part connections by ID, the filter transformer, ListViewWebPart,
// and the farm's feature definitions by ID. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public class SPForm
    {
        internal SPForm(SPList list, PAGETYPE type, string url)
        {
            Type = type;
            ServerRelativeUrl = url;
            Url = list.ParentWeb.ToWebRelative(url);
        }

        public PAGETYPE Type { get; }
        /// <summary>Web-relative URL of the form page.</summary>
        public string Url { get; }
        public string ServerRelativeUrl { get; }
    }

    /// <summary>The list's display, edit and new forms.</summary>
    public class SPFormCollection : IEnumerable
    {
        private readonly List<SPForm> forms;

        internal SPFormCollection(SPList list)
        {
            forms = new List<SPForm>
            {
                new SPForm(list, PAGETYPE.PAGE_DISPLAYFORM, list.DefaultDisplayFormUrl),
                new SPForm(list, PAGETYPE.PAGE_EDITFORM, list.DefaultEditFormUrl),
                new SPForm(list, PAGETYPE.PAGE_NEWFORM, list.DefaultNewFormUrl)
            };
        }

        public SPForm this[PAGETYPE type] => forms.FirstOrDefault(f => f.Type == type);

        public int Count => forms.Count;

        public IEnumerator GetEnumerator() => forms.GetEnumerator();
    }

    public partial class SPList
    {
        public SPFormCollection Forms => new SPFormCollection(this);
    }

    public partial class SPListItemCollection
    {
        public SPListItem this[int index] => new SPListItem(list, Data[index]);
    }

    public partial class SPWeb
    {
        public string MasterUrl { get { return Data.Properties.TryGetValue("vti_masterurl", out var v) ? v : Urls.Combine(ServerRelativeUrl, "_catalogs/masterpage/seattle.master"); } set { Data.Properties["vti_masterurl"] = value; } }
        public string CustomMasterUrl { get { return Data.Properties.TryGetValue("vti_custommasterurl", out var v) ? v : MasterUrl; } set { Data.Properties["vti_custommasterurl"] = value; } }
    }

    public partial class SPFieldCalculated
    {
        public SPDateTimeFieldFormatType DateFormat { get { return Enum("Format", SPDateTimeFieldFormatType.DateOnly); } set { Attr("Format", value); } }
        public SPNumberFormatTypes DisplayFormat { get { return Enum("Decimals", SPNumberFormatTypes.Automatic); } set { Attr("Decimals", value); } }
        public bool ShowAsPercentage { get { return Flag("Percentage"); } set { Attr("Percentage", value); } }
    }

    public partial class SPFieldCollection
    {
        public bool ContainsFieldWithStaticName(string staticName) => All.Any(f => f.InternalName == staticName);
    }

    public partial class SPView
    {
        /// <summary>The external list's read method (a Method element) the view calls.</summary>
        public string Method { get { return Data.Method; } set { Data.Method = value; } }
    }

    public partial class SPFeatureDefinitionCollection
    {
        /// <summary>No feature definitions are installed in the stand-in farm.</summary>
        public SPFeatureDefinition this[Guid featureId] => null;
    }
}

namespace Microsoft.SharePoint.Administration
{
    public partial class SPFarm
    {
        public SPFeatureDefinitionCollection FeatureDefinitions => new SPFeatureDefinitionCollection();
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    public partial class WebPart
    {
        /// <summary>SharePoint's web parts keep their width as text ("400px").</summary>
        public new string Width { get { return base.Width.IsEmpty ? null : base.Width.ToString(); } set { base.Width = string.IsNullOrEmpty(value) ? Unit.Empty : Unit.Parse(value); } }
    }

    public class BaseXsltListWebPart : WebPart
    {
        public string JSLink { get; set; }
        public bool ServerRender { get; set; }
        public bool DisableViewSelectorMenu { get; set; }
        public bool DisableSaveAsNewViewButton { get; set; }
        public bool InitialAsyncDataFetch { get; set; }
        public string ParameterBindings { get; set; }
    }

    public class ListViewWebPart : WebPart
    {
        public Guid ListId { get; set; }
        public string ListName { get; set; }
        public string ViewGuid { get; set; }
    }

    /// <summary>Passes a filter web part's values to a list view's parameters.</summary>
    /// <remarks>Mono's System.Web has no WebPartTransformer (deriving from it fails type loading), so it stands alone.</remarks>
    public class TransformableFilterValuesToParametersTransformer
    {
        public string[] ProviderFieldNames { get; set; }
        public string[] ConsumerFieldNames { get; set; }
    }

    public partial class SPWebPartConnection
    {
        public string ID { get; internal set; } = "c" + Guid.NewGuid().ToString("N");
    }

    public partial class SPLimitedWebPartManager
    {
        public SPWebPartConnection SPConnectWebParts(System.Web.UI.WebControls.WebParts.WebPart provider, ProviderConnectionPoint providerConnectionPoint,
            System.Web.UI.WebControls.WebParts.WebPart consumer, ConsumerConnectionPoint consumerConnectionPoint, TransformableFilterValuesToParametersTransformer transformer)
            => SPConnectWebParts(provider, providerConnectionPoint, consumer, consumerConnectionPoint, (SPRowToParametersTransformer)null);

        public void SPDisconnectWebParts(SPWebPartConnection connection)
        {
            SPWebPartConnections.Remove(connection);
            var consumer = page.WebParts.FirstOrDefault(p => SPLimitedWebPartCollection.StorageKey(p.Id) == connection.ConsumerID);
            consumer?.Properties.Remove("ConnectedTo");
        }

        /// <summary>A closed web part stays on the page but is not shown.</summary>
        public void CloseWebPart(System.Web.UI.WebControls.WebParts.WebPart webPart) => Record(webPart).Properties["IsClosed"] = "True";

        public void OpenWebPart(System.Web.UI.WebControls.WebParts.WebPart webPart) => Record(webPart).Properties.Remove("IsClosed");
    }
}

namespace SharePointStandIn
{
    internal partial class ViewDefinitionData
    {
        [System.Runtime.Serialization.DataMember] public string Method;
    }
}
