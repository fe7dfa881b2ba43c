// Stand-in for Microsoft.SharePoint.WebPartPages: SPLimitedWebPartManager and the SharePoint web parts (WebPart,
// ListFormWebPart, XsltListViewWebPart, ContentEditorWebPart), SPRowToParametersTransformer. A page keeps its
// web parts in the content store (type, zone, order and simple public properties); the manager re-creates them.
// Mono's System.Web has no WebPartTransformer nor connection point collections: the stand-in's own types take
// their place where the callers only index or pass them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using SharePointStandIn;

namespace Microsoft.SharePoint.WebPartPages
{
    public partial class WebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
    }

    public class ListFormWebPart : WebPart
    {
        public Guid ListId { get; set; }
        public string ListName { get; set; }
        public PAGETYPE PageType { get; set; }
        public string TemplateName { get; set; }
    }

    public partial class XsltListViewWebPart : BaseXsltListWebPart
    {
        public string ListName { get; set; }
        public Guid ListId { get; set; }
        public Guid WebId { get; set; }
        public string ViewGuid { get; set; }
        public string XmlDefinition { get; set; }
        public bool AsyncRefresh { get; set; }
        public bool ShowTimelineIfAvailable { get; set; }
        public bool InplaceSearchEnabled { get; set; }
        public string ListUrl { get; set; }
    }

    public class ContentEditorWebPart : WebPart
    {
        public XmlElement Content { get; set; }
        public string ContentLink { get; set; }
    }

    public class SPRowToParametersTransformer
    {
        public string[] ProviderFieldNames { get; set; }
        public string[] ConsumerFieldNames { get; set; }
    }

    /// <summary>A web part's connection points by ID.</summary>
    public class SPConnectionPointCollection<T> where T : ConnectionPoint
    {
        private readonly T[] points;

        internal SPConnectionPointCollection(params T[] points) { this.points = points; }

        public int Count => points.Length;
        public T this[string id] => points.FirstOrDefault(p => p.ID == id);
    }

    public partial class SPWebPartConnection
    {
        public string ProviderID { get; internal set; }
        public string ConsumerID { get; internal set; }
    }

    public class SPLimitedWebPartCollection : ReadOnlyCollectionBase
    {
        private readonly List<System.Web.UI.WebControls.WebParts.WebPart> parts;

        internal SPLimitedWebPartCollection(List<System.Web.UI.WebControls.WebParts.WebPart> parts) { this.parts = parts; InnerList.AddRange(parts); }

        public System.Web.UI.WebControls.WebParts.WebPart this[int index] => parts[index];
        public System.Web.UI.WebControls.WebParts.WebPart this[string storageKey] => parts.FirstOrDefault(p => p.ID == storageKey);
        public System.Web.UI.WebControls.WebParts.WebPart this[Guid storageKey] => this[StorageKey(storageKey)];
        internal static string StorageKey(Guid id) => "g_" + id.ToString().Replace('-', '_');
    }

    public partial class SPLimitedWebPartManager : IDisposable
    {
        private readonly ItemData page;
        private readonly List<System.Web.UI.WebControls.WebParts.WebPart> parts;

        internal SPLimitedWebPartManager(SPWeb web, ItemData page)
        {
            Web = web;
            this.page = page;
            parts = page.WebParts.OrderBy(p => p.ZoneId).ThenBy(p => p.ZoneIndex).Select(Create).ToList();
        }

        public SPWeb Web { get; }
        public SPLimitedWebPartCollection WebParts => new SPLimitedWebPartCollection(parts);
        public List<SPWebPartConnection> SPWebPartConnections { get; } = new List<SPWebPartConnection>();

        private static IEnumerable<PropertyInfo> Persisted(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                && typeof(System.Web.UI.WebControls.WebParts.WebPart).IsAssignableFrom(p.DeclaringType)
                && (p.PropertyType == typeof(string) || p.PropertyType.IsEnum || p.PropertyType.IsPrimitive || p.PropertyType == typeof(Guid)));

        private static System.Web.UI.WebControls.WebParts.WebPart Create(WebPartData data)
        {
            var part = (System.Web.UI.WebControls.WebParts.WebPart)Activator.CreateInstance(Type.GetType(data.Type, true));
            foreach (var property in Persisted(part.GetType()))
                if (data.Properties.TryGetValue(property.Name, out var text))
                {
                    var type = property.PropertyType;
                    property.SetValue(part, type.IsEnum ? Enum.Parse(type, text) : type == typeof(Guid) ? (object)Guid.Parse(text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
                }
            part.ID = SPLimitedWebPartCollection.StorageKey(data.Id);
            if (part is ContentEditorWebPart editor && data.Properties.TryGetValue("Content", out var content))
            {
                var document = new XmlDocument();
                document.LoadXml(content);
                editor.Content = document.DocumentElement;
            }
            return part;
        }

        private readonly Dictionary<System.Web.UI.WebControls.WebParts.WebPart, WebPartData> records = new Dictionary<System.Web.UI.WebControls.WebParts.WebPart, WebPartData>();

        /// <summary>The part's record by the part itself (its ID may be changed after it is added), else by its ID.</summary>
        private WebPartData Record(System.Web.UI.WebControls.WebParts.WebPart part)
            => records.TryGetValue(part, out var data) ? data : records[part] = page.WebParts.First(p => SPLimitedWebPartCollection.StorageKey(p.Id) == part.ID);

        private static void Write(WebPartData data, System.Web.UI.WebControls.WebParts.WebPart part)
        {
            data.Type = part.GetType().AssemblyQualifiedName;
            data.Properties.Clear();
            foreach (var property in Persisted(part.GetType()))
            {
                object value;
                try { value = property.GetValue(part); }
                catch (TargetInvocationException e) when (e.InnerException is NotImplementedException) { continue; } // Mono leaves some (Direction) unwritten
                if (value != null && property.Name != "ID") data.Properties[property.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (part is ContentEditorWebPart editor && editor.Content != null) data.Properties["Content"] = editor.Content.OuterXml;
        }

        public void AddWebPart(System.Web.UI.WebControls.WebParts.WebPart webPart, string zoneId, int zoneIndex)
        {
            var data = new WebPartData { Id = Guid.NewGuid(), ZoneId = zoneId, ZoneIndex = zoneIndex };
            webPart.ID = SPLimitedWebPartCollection.StorageKey(data.Id);
            Write(data, webPart);
            page.WebParts.Add(data);
            parts.Add(webPart);
            records[webPart] = data;
        }

        public void SaveChanges(System.Web.UI.WebControls.WebParts.WebPart webPart) => Write(Record(webPart), webPart);

        public void DeleteWebPart(System.Web.UI.WebControls.WebParts.WebPart webPart)
        {
            page.WebParts.Remove(Record(webPart));
            parts.Remove(webPart);
        }

        public void MoveWebPart(System.Web.UI.WebControls.WebParts.WebPart webPart, string zoneId, int zoneIndex)
        {
            var data = Record(webPart);
            data.ZoneId = zoneId;
            data.ZoneIndex = zoneIndex;
        }

        public string GetZoneID(System.Web.UI.WebControls.WebParts.WebPart webPart) => Record(webPart).ZoneId;

        /// <summary>Reads a .webpart/.dwp definition: the part's type and its simple properties.</summary>
        public System.Web.UI.WebControls.WebParts.WebPart ImportWebPart(XmlReader reader, out string errorMessage)
        {
            errorMessage = null;
            var document = new XmlDocument();
            document.Load(reader);
            var typeNode = document.SelectSingleNode("//*[local-name()='type']/@name") ?? document.SelectSingleNode("//*[local-name()='TypeName']");
            var assemblyNode = document.SelectSingleNode("//*[local-name()='Assembly']");
            var typeName = typeNode is XmlAttribute a ? a.Value : typeNode.InnerText + (assemblyNode != null ? ", " + assemblyNode.InnerText : "");
            var data = new WebPartData { Type = typeName };
            foreach (XmlNode property in document.SelectNodes("//*[local-name()='property']"))
                data.Properties[property.Attributes["name"].Value] = property.InnerText;
            foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                if (!element.HasChildNodes || element.ChildNodes.Count == 1 && element.FirstChild is XmlText)
                    data.Properties[element.LocalName] = element.InnerText;
            var part = Create(data);
            part.ID = null;
            return part;
        }

        /// <summary>
        /// The points are fixed in this stub: a single "Row" provider point for a ListFormWebPart
        /// and none for any other part. SharePoint reports the provider points the part itself
        /// declares.
        /// </summary>
        public SPConnectionPointCollection<ProviderConnectionPoint> GetProviderConnectionPoints(System.Web.UI.WebControls.WebParts.WebPart webPart)
            => webPart is ListFormWebPart
                ? new SPConnectionPointCollection<ProviderConnectionPoint>(new ProviderConnectionPoint(typeof(ListFormWebPart).GetMethod("ToString", Type.EmptyTypes), typeof(object), typeof(ProviderConnectionPoint), "Row", "ListFormRowProvider_WPQ_", false))
                : new SPConnectionPointCollection<ProviderConnectionPoint>();

        /// <summary>
        /// Every part gets the same single "Filter" consumer point here, whatever its type.
        /// SharePoint returns the consumer points the part declares.
        /// </summary>
        public SPConnectionPointCollection<ConsumerConnectionPoint> GetConsumerConnectionPoints(System.Web.UI.WebControls.WebParts.WebPart webPart)
            => new SPConnectionPointCollection<ConsumerConnectionPoint>(new ConsumerConnectionPoint(typeof(object).GetMethod("Equals", new[] { typeof(object) }), typeof(object), typeof(ConsumerConnectionPoint), "Filter", "DFWP Filter Consumer ID", false));

        /// <summary>
        /// The transformer and both connection points are ignored. The connection is kept only in
        /// this manager's list, and the consumer's record gets a ConnectedTo property; SharePoint
        /// saves the connection with the page.
        /// </summary>
        public SPWebPartConnection SPConnectWebParts(System.Web.UI.WebControls.WebParts.WebPart provider, ProviderConnectionPoint providerConnectionPoint,
            System.Web.UI.WebControls.WebParts.WebPart consumer, ConsumerConnectionPoint consumerConnectionPoint, object transformer)
        {
            var connection = new SPWebPartConnection { ProviderID = provider.ID, ConsumerID = consumer.ID };
            Record(consumer).Properties["ConnectedTo"] = provider.ID;
            SPWebPartConnections.Add(connection);
            return connection;
        }

        public void Dispose()
        {
        }
    }
}
