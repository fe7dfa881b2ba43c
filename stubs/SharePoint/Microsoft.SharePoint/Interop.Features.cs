// Stand-in for Microsoft.SharePoint's features (SPFeature, SPFeatureCollection, SPFeatureDefinition), sandbox
// solutions (SPUserSolution), web templates, list event receiver definitions, user custom actions and
// Microsoft.SharePoint.Workflow's associations: records kept on the site, web or list in the content store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPFeatureScope { ScopeInvalid = 0, Farm = 1, WebApplication = 2, Site = 3, Web = 4 }
    public enum SPFeatureDefinitionScope { None = 0, Farm = 1, Site = 2, Web = 3 }

    public class SPFeature
    {
        internal SPFeature(Guid id, object parent) { DefinitionId = id; Parent = parent; }
        public Guid DefinitionId { get; }
        /// <summary>The site or web the feature is activated on.</summary>
        public object Parent { get; }
        /// <summary>
        /// In this stub the definition is built anew on each call with Web scope and an empty
        /// solution ID, whatever the feature's real scope, unlike SharePoint, which returns the
        /// installed feature definition.
        /// </summary>
        public SPFeatureDefinition Definition => new SPFeatureDefinition(DefinitionId, SPFeatureScope.Web, Guid.Empty);
    }

    /// <summary>The features activated on a site or web, by definition ID.</summary>
    public class SPFeatureCollection : IEnumerable
    {
        private readonly List<Guid> ids;
        private readonly object parent;

        internal SPFeatureCollection(List<Guid> ids, object parent) { this.ids = ids; this.parent = parent; }

        public int Count => ids.Count;
        public SPFeature this[Guid featureId] => ids.Contains(featureId) ? new SPFeature(featureId, parent) : null;
        public SPFeature Add(Guid featureId) => Add(featureId, false);
        /// <summary>
        /// Any GUID is accepted here without looking for an installed definition, and no feature
        /// receivers or element files run, unlike SharePoint, which activates only installed
        /// features and provisions their elements.
        /// </summary>
        public SPFeature Add(Guid featureId, bool force)
        {
            if (ids.Contains(featureId))
            {
                if (!force) throw new InvalidOperationException("Feature '" + featureId + "' is already activated at scope.");
            }
            else ids.Add(featureId);
            return new SPFeature(featureId, parent);
        }
        /// <summary>
        /// The definition scope argument is ignored in this stub; SharePoint uses it to find the
        /// feature definition to activate.
        /// </summary>
        public SPFeature Add(Guid featureId, bool force, SPFeatureDefinitionScope featdefScope) => Add(featureId, force);
        public void Remove(Guid featureId) => Remove(featureId, false);
        public void Remove(Guid featureId, bool force)
        {
            if (!ids.Remove(featureId) && !force) throw new InvalidOperationException("Feature '" + featureId + "' is not activated at this scope.");
        }
        public IEnumerator GetEnumerator() => ids.Select(i => new SPFeature(i, parent)).ToList().GetEnumerator();
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(SPFeature feature) { Feature = feature; }
        public SPFeature Feature { get; }
        public SPFeatureDefinition Definition => Feature.Definition;
    }

    public class SPFeatureDefinition
    {
        internal SPFeatureDefinition(Guid id, SPFeatureScope scope, Guid solutionId) { Id = id; Scope = scope; SolutionId = solutionId; }
        public Guid Id { get; }
        public SPFeatureScope Scope { get; }
        public Guid SolutionId { get; }
        public string DisplayName => Id.ToString();
    }

    /// <summary>Feature definitions the stand-in farm knows: none are installed from packages here.</summary>
    public partial class SPFeatureDefinitionCollection : IEnumerable
    {
        public IEnumerator GetEnumerator() => new SPFeatureDefinition[0].GetEnumerator();
    }

    public class SPUserSolution
    {
        internal SPUserSolution(SolutionData data) { Data = data; }
        internal SolutionData Data { get; }
        public Guid SolutionId => Data.SolutionId;
        public string Name => Data.Name;
    }

    public class SPUserSolutionCollection : IEnumerable
    {
        private readonly SPSite site;

        internal SPUserSolutionCollection(SPSite site) { this.site = site; }

        /// <summary>Activates a solution of the solution gallery; its ID is the item's unique ID.</summary>
        public SPUserSolution Add(int solutionGalleryItemId)
        {
            var item = site.GetCatalog(SPListTemplateType.SolutionCatalog).GetItemById(solutionGalleryItemId);
            var data = new SolutionData { SolutionId = item.UniqueId, Name = item.Name, GalleryItemId = solutionGalleryItemId };
            site.Data.Solutions.Add(data);
            return new SPUserSolution(data);
        }

        public IEnumerator GetEnumerator() => site.Data.Solutions.Select(s => new SPUserSolution(s)).ToList().GetEnumerator();
    }

    public class SPWebTemplate
    {
        internal SPWebTemplate(string name, string title) { Name = name; Title = title; }
        public string Name { get; }
        public string Title { get; }
    }

    /// <summary>The web templates of the farm: the standard ones and those uploaded in solutions.</summary>
    public class SPWebTemplateCollection : IEnumerable
    {
        /// <summary>
        /// The same two templates are listed for every language (the lcid is ignored), unlike
        /// SharePoint, whose list depends on the language and on the templates installed.
        /// </summary>
        private readonly List<SPWebTemplate> templates = new List<SPWebTemplate> { new SPWebTemplate("STS#0", "Team Site"), new SPWebTemplate("STS#1", "Blank Site") };

        internal SPWebTemplateCollection(uint lcid) { }

        public int Count => templates.Count;
        public SPWebTemplate this[string name] => templates.First(t => t.Name == name);
        public IEnumerator GetEnumerator() => templates.GetEnumerator();
    }

    public class SPEventReceiverDefinition
    {
        private readonly List<EventReceiverData> owner;
        internal readonly EventReceiverData Data;

        internal SPEventReceiverDefinition(List<EventReceiverData> owner, EventReceiverData data) { this.owner = owner; Data = data; }

        public Guid Id => Data.Id;
        public SPEventReceiverType Type { get { return (SPEventReceiverType)Data.Type; } set { Data.Type = (int)value; } }
        public string Assembly { get { return Data.Assembly; } set { Data.Assembly = value; } }
        public string Class { get { return Data.Class; } set { Data.Class = value; } }
        public int SequenceNumber { get { return Data.SequenceNumber; } set { Data.SequenceNumber = value; } }
        /// <summary>
        /// Name is kept on this wrapper only, not in the stored record, so it is lost on the next
        /// lookup; SharePoint saves it with the definition.
        /// </summary>
        public string Name { get; set; }
        public void Update() { if (!owner.Contains(Data)) owner.Add(Data); }
        public void Delete() => owner.Remove(Data);
    }

    public class SPEventReceiverDefinitionCollection : IEnumerable
    {
        private readonly List<EventReceiverData> records;

        internal SPEventReceiverDefinitionCollection(List<EventReceiverData> records) { this.records = records; }

        public int Count => records.Count;
        public SPEventReceiverDefinition this[int index] => new SPEventReceiverDefinition(records, records[index]);
        public void Add(SPEventReceiverType receiverType, string assembly, string className)
            => records.Add(new EventReceiverData { Id = Guid.NewGuid(), Type = (int)receiverType, Assembly = assembly, Class = className, SequenceNumber = 10000 });
        public SPEventReceiverDefinition Add() => new SPEventReceiverDefinition(records, new EventReceiverData { Id = Guid.NewGuid(), SequenceNumber = 10000 });
        public IEnumerator GetEnumerator() => records.Select(r => new SPEventReceiverDefinition(records, r)).ToList().GetEnumerator();
    }

    public class SPUserCustomAction
    {
        private readonly List<CustomActionData> owner;
        internal readonly CustomActionData Data;

        internal SPUserCustomAction(List<CustomActionData> owner, CustomActionData data) { this.owner = owner; Data = data; }

        public Guid Id => Data.Id;
        public string Name { get { return Data.Name; } set { Data.Name = value; } }
        public string Location { get { return Data.Location; } set { Data.Location = value; } }
        public int Sequence { get { return Data.Sequence; } set { Data.Sequence = value; } }
        public string CommandUIExtension { get { return Data.CommandUIExtension; } set { Data.CommandUIExtension = value; } }
        public SPUserResource CommandUIExtensionResource => new SPUserResource(() => Data.CommandUIExtension);
        public void Update() { if (!owner.Contains(Data)) owner.Add(Data); }
        public void Delete() => owner.Remove(Data);
    }

    public class SPUserCustomActionCollection : IEnumerable<SPUserCustomAction>
    {
        private readonly List<CustomActionData> records;

        internal SPUserCustomActionCollection(List<CustomActionData> records) { this.records = records; }

        public int Count => records.Count;
        public SPUserCustomAction this[int index] => new SPUserCustomAction(records, records[index]);
        public SPUserCustomAction Add() => new SPUserCustomAction(records, new CustomActionData { Id = Guid.NewGuid() });
        public IEnumerator<SPUserCustomAction> GetEnumerator() => records.Select(r => new SPUserCustomAction(records, r)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class SPUserResource
    {
        private readonly Func<string> text;

        internal SPUserResource(Func<string> text) { this.text = text; }
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public class SPWorkflowTemplate
    {
        internal SPWorkflowTemplate(Guid id, string name) { Id = id; Name = name; }
        public Guid Id { get; }
        public string Name { get; }
    }

    /// <summary>Workflow templates installed in the farm: those the features' element files declare (Workflow.cs).</summary>
    public class SPWorkflowTemplateCollection : IEnumerable
    {
        public SPWorkflowTemplate GetTemplateByName(string name, CultureInfo culture) => WorkflowElements.All().FirstOrDefault(t => t.Name == name);
        public IEnumerator GetEnumerator() => WorkflowElements.All().GetEnumerator();
    }

    public class SPWorkflowAssociation
    {
        internal SPWorkflowAssociation(WorkflowAssociationData data) { Data = data; }
        internal WorkflowAssociationData Data { get; }

        /// <summary>
        /// The task and history lists are ignored in this stub; SharePoint stores them on the
        /// association.
        /// </summary>
        public static SPWorkflowAssociation CreateListAssociation(SPWorkflowTemplate template, string name, SPList taskList, SPList historyList)
            => new SPWorkflowAssociation(new WorkflowAssociationData { Id = Guid.NewGuid(), Name = name, BaseTemplate = template.Id });

        public Guid Id => Data.Id;
        public string Name => Data.Name;
        public bool AllowManual { get { return Data.AllowManual; } set { Data.AllowManual = value; } }
        public bool AutoStartCreate { get { return Data.AutoStartCreate; } set { Data.AutoStartCreate = value; } }
        public bool AutoStartChange { get { return Data.AutoStartChange; } set { Data.AutoStartChange = value; } }
    }

    public class SPWorkflowAssociationCollection : IEnumerable
    {
        private readonly List<WorkflowAssociationData> records;

        internal SPWorkflowAssociationCollection(List<WorkflowAssociationData> records) { this.records = records; }

        public int Count => records.Count;
        public SPWorkflowAssociation Add(SPWorkflowAssociation association) { records.Add(association.Data); return association; }
        public void Remove(SPWorkflowAssociation association) => records.Remove(association.Data);
        public SPWorkflowAssociation GetAssociationByName(string name, CultureInfo culture)
            => records.Where(r => r.Name == name).Select(r => new SPWorkflowAssociation(r)).FirstOrDefault();
        public IEnumerator GetEnumerator() => records.Select(r => new SPWorkflowAssociation(r)).ToList().GetEnumerator();
    }
}
