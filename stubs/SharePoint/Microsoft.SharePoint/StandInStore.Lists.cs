// Stand-in for the rest of the SharePoint content database that lists and webs keep: fields, views, content
// types, property bags, features, event receivers, custom actions, file contents and web parts. Members read
// from an older farm.xml come back null, so each is reached through a property that creates it.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SharePointStandIn
{
    internal partial class SiteData
    {
        [DataMember] private List<Guid> features;
        [DataMember] private List<SolutionData> solutions;

        internal List<Guid> Features => features ?? (features = new List<Guid>());
        internal List<SolutionData> Solutions => solutions ?? (solutions = new List<SolutionData>());
    }

    internal partial class WebData
    {
        [DataMember] private Dictionary<string, string> properties;
        [DataMember] private List<FieldData> fields;
        [DataMember] private List<ContentTypeData> contentTypes;
        [DataMember] private List<Guid> features;
        [DataMember] private List<NavigationNodeData> quickLaunch;
        [DataMember] private List<NavigationNodeData> topNavigationBar;
        [DataMember] public string WelcomePage;
        /// <summary>Files of the web outside document libraries (pages at the root, list forms), by web-relative path in Name.</summary>
        [DataMember] private List<ItemData> files;

        internal List<ItemData> Files => files ?? (files = new List<ItemData>());

        internal Dictionary<string, string> Properties => properties ?? (properties = new Dictionary<string, string>());
        internal List<FieldData> Fields => fields ?? (fields = new List<FieldData>());
        internal List<ContentTypeData> ContentTypes => contentTypes ?? (contentTypes = new List<ContentTypeData>());
        internal List<Guid> Features => features ?? (features = new List<Guid>());
        internal List<NavigationNodeData> QuickLaunch => quickLaunch ?? (quickLaunch = new List<NavigationNodeData>());
        internal List<NavigationNodeData> TopNavigationBar => topNavigationBar ?? (topNavigationBar = new List<NavigationNodeData>());
    }

    internal partial class ListData
    {
        /// <summary>The list's simple settings (versioning, moderation, security, hidden...) by property name.</summary>
        [DataMember] private Dictionary<string, object> settings;
        [DataMember] private List<FieldData> fields;
        [DataMember] private List<ViewDefinitionData> views;
        [DataMember] private List<ContentTypeData> contentTypes;
        [DataMember] private List<EventReceiverData> eventReceivers;
        [DataMember] private List<CustomActionData> customActions;
        [DataMember] private List<WorkflowAssociationData> workflows;

        internal Dictionary<string, object> Settings => settings ?? (settings = new Dictionary<string, object>());
        internal List<FieldData> Fields => fields ?? (fields = new List<FieldData>());
        internal List<ViewDefinitionData> Views => views ?? (views = new List<ViewDefinitionData>());
        internal List<ContentTypeData> ContentTypes => contentTypes ?? (contentTypes = new List<ContentTypeData>());
        internal List<EventReceiverData> EventReceivers => eventReceivers ?? (eventReceivers = new List<EventReceiverData>());
        internal List<CustomActionData> CustomActions => customActions ?? (customActions = new List<CustomActionData>());
        internal List<WorkflowAssociationData> Workflows => workflows ?? (workflows = new List<WorkflowAssociationData>());
    }

    internal partial class ItemData
    {
        [DataMember] public byte[] Content;
        [DataMember] private Dictionary<string, string> properties;
        [DataMember] private List<WebPartData> webParts;
        [DataMember] private List<Dictionary<string, object>> versions;
        [DataMember] private Dictionary<string, byte[]> attachments;

        internal Dictionary<string, string> Properties => properties ?? (properties = new Dictionary<string, string>());
        internal List<WebPartData> WebParts => webParts ?? (webParts = new List<WebPartData>());
        internal List<Dictionary<string, object>> Versions => versions ?? (versions = new List<Dictionary<string, object>>());
        internal Dictionary<string, byte[]> Attachments => attachments ?? (attachments = new Dictionary<string, byte[]>());
    }

    [DataContract(Namespace = "")]
    internal class FieldData
    {
        [DataMember] public Guid Id;
        [DataMember] public string InternalName;
        [DataMember] public string Title;
        [DataMember] public string Type;
        /// <summary>The field's schema attributes (Required, Hidden, LookupList, Format...) by name.</summary>
        [DataMember] public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        [DataMember] public List<string> Choices = new List<string>();

        /// <summary>The choices as the field hands them out: one StringCollection that callers change in place.</summary>
        private System.Collections.Specialized.StringCollection choices;

        internal System.Collections.Specialized.StringCollection ChoiceCollection
        {
            get
            {
                if (choices == null)
                {
                    choices = new System.Collections.Specialized.StringCollection();
                    choices.AddRange(Choices.ToArray());
                }
                return choices;
            }
        }

        internal List<string> CurrentChoices => choices == null ? Choices : new List<string>(System.Linq.Enumerable.Cast<string>(choices));

        [OnSerializing]
        private void KeepChoices(StreamingContext context) => Choices = CurrentChoices;

        internal void SetChoices(List<string> values)
        {
            Choices = values;
            choices = null;
        }
    }

    [DataContract(Namespace = "")]
    internal partial class ViewDefinitionData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Title;
        [DataMember] public string Query = "";
        [DataMember] public List<string> ViewFields = new List<string>();
        [DataMember] public uint RowLimit;
        [DataMember] public bool Paged;
        [DataMember] public bool DefaultView;
        [DataMember] public int Type;
        [DataMember] public string Scope;
        [DataMember] public string ViewData;
        [DataMember] public string CalendarSettings;
        [DataMember] public bool TabularView = true;
    }

    [DataContract(Namespace = "")]
    internal class ContentTypeData
    {
        [DataMember] public string Id;
        [DataMember] public string Name;
        [DataMember] public string Group;
        [DataMember] public string Description;
        [DataMember] public List<Guid> FieldLinks = new List<Guid>();
        [DataMember] public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        [DataMember] public List<EventReceiverData> EventReceivers = new List<EventReceiverData>();
    }

    [DataContract(Namespace = "")]
    internal class EventReceiverData
    {
        [DataMember] public Guid Id;
        [DataMember] public int Type;
        [DataMember] public string Assembly;
        [DataMember] public string Class;
        [DataMember] public int SequenceNumber;
    }

    [DataContract(Namespace = "")]
    internal class CustomActionData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Name;
        [DataMember] public string Location;
        [DataMember] public string CommandUIExtension;
        [DataMember] public int Sequence;
    }

    [DataContract(Namespace = "")]
    internal partial class WorkflowAssociationData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Name;
        [DataMember] public Guid BaseTemplate;
        [DataMember] public bool AllowManual;
        [DataMember] public bool AutoStartCreate;
        [DataMember] public bool AutoStartChange;
    }

    [DataContract(Namespace = "")]
    internal class WebPartData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Type;
        [DataMember] public string ZoneId;
        [DataMember] public int ZoneIndex;
        [DataMember] public Dictionary<string, string> Properties = new Dictionary<string, string>();
    }

    [DataContract(Namespace = "")]
    internal class NavigationNodeData
    {
        [DataMember] public int Id;
        [DataMember] public string Title;
        [DataMember] public string Url;
        [DataMember] public List<NavigationNodeData> Children = new List<NavigationNodeData>();
    }

    [DataContract(Namespace = "")]
    internal class SolutionData
    {
        [DataMember] public Guid SolutionId;
        [DataMember] public string Name;
        [DataMember] public int GalleryItemId;
    }
}
