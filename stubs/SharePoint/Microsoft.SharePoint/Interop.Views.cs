// Stand-in for Microsoft.SharePoint.SPView, SPViewCollection, SPViewFieldCollection and SPViewScope, and for
// SPContentType, SPContentTypeId, SPContentTypeCollection, SPFieldLink(Collection): views and content types kept
// as records of the list (or web) in the content store, written through.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPViewScope { Default = 0, Recursive = 1, RecursiveAll = 2, FilesOnly = 3 }

    public partial class SPView
    {
        internal readonly ViewDefinitionData Data;

        internal SPView(SPList list, ViewDefinitionData data)
        {
            ParentList = list;
            Data = data;
        }

        public SPList ParentList { get; }
        public Guid ID => Data.Id;
        public string Title { get { return Data.Title; } set { Data.Title = value; } }
        public string Query { get { return Data.Query; } set { Data.Query = value ?? ""; } }
        public uint RowLimit { get { return Data.RowLimit; } set { Data.RowLimit = value; } }
        public bool Paged { get { return Data.Paged; } set { Data.Paged = value; } }
        public bool TabularView { get { return Data.TabularView; } set { Data.TabularView = value; } }
        public bool DefaultView
        {
            get { return Data.DefaultView; }
            set
            {
                if (value) foreach (var other in ParentList.Data.Views) other.DefaultView = false;
                Data.DefaultView = value;
            }
        }
        public string ViewData { get { return Data.ViewData; } set { Data.ViewData = value; } }
        public string CalendarSettings { get { return Data.CalendarSettings; } set { Data.CalendarSettings = value; } }
        public SPViewScope Scope { get { return Enum.TryParse(Data.Scope, out SPViewScope s) ? s : SPViewScope.Default; } set { Data.Scope = value.ToString(); } }
        public SPViewFieldCollection ViewFields => new SPViewFieldCollection(this);
        /// <summary>The view's page: AllItems.aspx for the view made with the list, else named after the view.</summary>
        public string Url => Urls.Combine(ParentList.BaseType == SPBaseType.DocumentLibrary ? Urls.Combine(ParentList.Data.Url, "Forms") : ParentList.Data.Url, (ParentList.Data.Views.IndexOf(Data) == 0 ? "AllItems" : (Data.PageName ?? Data.Title).Replace(" ", "")) + ".aspx");
        public string ServerRelativeUrl => Urls.Combine(ParentList.ParentWeb.ServerRelativeUrl, Url);
        public string JSLink { get; set; }

        /// <summary>
        /// Does nothing in this stub, because the setters above write straight into the view's
        /// record. In SharePoint, changes to a view are saved only when Update is called.
        /// </summary>
        public void Update()
        {
        }
    }

    public class SPViewFieldCollection : IEnumerable
    {
        private readonly SPView view;

        internal SPViewFieldCollection(SPView view)
        {
            this.view = view;
        }

        public int Count => view.Data.ViewFields.Count;
        public string this[int index] => view.Data.ViewFields[index];
        public void Add(string strField) { if (!Exists(strField)) view.Data.ViewFields.Add(strField); }
        public void Add(SPField field) => Add(field.InternalName);
        public void Delete(string strField) => view.Data.ViewFields.Remove(strField);
        public void Delete(SPField field) => Delete(field.InternalName);
        public void DeleteAll() => view.Data.ViewFields.Clear();
        public bool Exists(string strField) => view.Data.ViewFields.Contains(strField);
        public void MoveFieldTo(string strField, int index) { Delete(strField); view.Data.ViewFields.Insert(index, strField); }
        public StringCollection ToStringCollection()
        {
            var result = new StringCollection();
            result.AddRange(view.Data.ViewFields.ToArray());
            return result;
        }
        public string SchemaXml => "<ViewFields>" + string.Concat(view.Data.ViewFields.Select(f => "<FieldRef Name=\"" + f + "\" />")) + "</ViewFields>";
        public IEnumerator GetEnumerator() => view.Data.ViewFields.ToList().GetEnumerator();
    }

    public class SPViewCollection : IEnumerable
    {
        public enum SPViewType { Html = 1, Grid = 2048, Calendar = 524288, Recurrence = 8193, Chart = 131072, Gantt = 67108864 }

        private readonly SPList list;

        internal SPViewCollection(SPList list)
        {
            this.list = list;
            if (list.Data.Views.Count == 0)
            {
                list.Data.Views.Add(new ViewDefinitionData { Id = Guid.NewGuid(), Title = "Все элементы", DefaultView = true, RowLimit = 30, Paged = true,
                    ViewFields = { "Attachments", "LinkTitle" }, Type = (int)SPViewType.Html });
                list.Data.Views.AddRange(ViewDefinitionData.TemplateViews(list.Data.BaseTemplate));
            }
        }

        public int Count => list.Data.Views.Count;
        public SPView this[int index] => new SPView(list, list.Data.Views[index]);
        public SPView this[Guid guid] => new SPView(list, list.Data.Views.FirstOrDefault(v => v.Id == guid) ?? throw new ArgumentException("View does not exist."));
        public SPView this[string strDisplayName] => new SPView(list, list.Data.Views.FirstOrDefault(v => v.Title == strDisplayName) ?? throw new ArgumentException("View " + strDisplayName + " does not exist."));

        public SPView Add(string strViewName, StringCollection strCollViewFields, string strQuery, uint iRowLimit, bool bPaged, bool bMakeViewDefault)
            => Add(strViewName, strCollViewFields, strQuery, iRowLimit, bPaged, bMakeViewDefault, SPViewType.Html, false);

        public SPView Add(string strViewName, StringCollection strCollViewFields, string strQuery, uint iRowLimit, bool bPaged, bool bMakeViewDefault, SPViewType type, bool bPersonalView)
        {
            var data = new ViewDefinitionData { Id = Guid.NewGuid(), Title = strViewName, PageName = strViewName, Query = strQuery ?? "", RowLimit = iRowLimit, Paged = bPaged, Type = (int)type };
            if (strCollViewFields != null) data.ViewFields.AddRange(strCollViewFields.Cast<string>());
            list.Data.Views.Add(data);
            var view = new SPView(list, data);
            if (bMakeViewDefault) view.DefaultView = true;
            return view;
        }

        public void Delete(Guid viewId) => list.Data.Views.RemoveAll(v => v.Id == viewId);

        public IEnumerator GetEnumerator() => list.Data.Views.Select(v => new SPView(list, v)).ToList().GetEnumerator();
    }

    public class SPContentTypeId
    {
        private readonly string id;

        public SPContentTypeId(string id)
        {
            this.id = id;
        }

        public static readonly SPContentTypeId Empty = new SPContentTypeId("0x");

        /// <summary>The id less its last part, read from the start: two hex digits, or "00" and a GUID's 32 (a GUID may end in "00" too).</summary>
        public SPContentTypeId Parent
        {
            get
            {
                var last = 2;
                for (var i = 2; i < id.Length; i += id.Substring(i, 2) == "00" ? 34 : 2) last = i;
                return new SPContentTypeId(id.Substring(0, last));
            }
        }

        public bool IsChildOf(SPContentTypeId parent) => id.StartsWith(parent.id, StringComparison.OrdinalIgnoreCase);

        public override string ToString() => id;
        public override bool Equals(object obj) => obj is SPContentTypeId other && string.Equals(id, other.id, StringComparison.OrdinalIgnoreCase);
        public override int GetHashCode() => id.ToUpperInvariant().GetHashCode();
        public static bool operator ==(SPContentTypeId a, SPContentTypeId b) => Equals(a, b);
        public static bool operator !=(SPContentTypeId a, SPContentTypeId b) => !Equals(a, b);
    }

    public class SPContentType
    {
        internal ContentTypeData Data;
        private SPContentTypeCollection collection;

        internal SPContentType(SPContentTypeCollection collection, ContentTypeData data)
        {
            this.collection = collection;
            Data = data;
        }

        /// <summary>A new content type below a parent, added with SPContentTypeCollection.Add.</summary>
        public SPContentType(SPContentType parentContentType, SPContentTypeCollection collection, string name)
            : this(collection, new ContentTypeData { Id = parentContentType.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant(), Name = name, FieldLinks = parentContentType.Data.FieldLinks.ToList() })
        {
        }

        public SPContentType(SPContentTypeId contentTypeId, SPContentTypeCollection collection, string name)
            : this(collection, new ContentTypeData { Id = contentTypeId.ToString(), Name = name })
        {
            var parent = collection.Find(contentTypeId.Parent);
            if (parent != null) Data.FieldLinks = parent.Data.FieldLinks.ToList();
        }

        public SPContentTypeId Id => new SPContentTypeId(Data.Id);
        public string Name { get { return Data.Name; } set { Data.Name = value; } }
        public string Group { get { return Data.Group; } set { Data.Group = value; } }
        public string Description { get { return Data.Description; } set { Data.Description = value; } }
        public bool Hidden { get { return Attr("Hidden") == "TRUE"; } set { Data.Attributes["Hidden"] = value ? "TRUE" : "FALSE"; } }
        public bool ReadOnly { get { return Attr("ReadOnly") == "TRUE"; } set { Data.Attributes["ReadOnly"] = value ? "TRUE" : "FALSE"; } }
        public string NewFormUrl { get { return Attr("NewFormUrl"); } set { Data.Attributes["NewFormUrl"] = value; } }
        public string EditFormUrl { get { return Attr("EditFormUrl"); } set { Data.Attributes["EditFormUrl"] = value; } }
        public string DisplayFormUrl { get { return Attr("DisplayFormUrl"); } set { Data.Attributes["DisplayFormUrl"] = value; } }
        public string NewFormTemplateName { get { return Attr("NewFormTemplateName"); } set { Data.Attributes["NewFormTemplateName"] = value; } }
        public string EditFormTemplateName { get { return Attr("EditFormTemplateName"); } set { Data.Attributes["EditFormTemplateName"] = value; } }
        public string DisplayFormTemplateName { get { return Attr("DisplayFormTemplateName"); } set { Data.Attributes["DisplayFormTemplateName"] = value; } }
        public SPContentType Parent => collection.Find(Id.Parent) ?? new SPContentType(collection, new ContentTypeData { Id = Id.Parent.ToString(), Name = Id.Parent.ToString() });
        public SPFieldLinkCollection FieldLinks => new SPFieldLinkCollection(this);
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Data.EventReceivers);
        internal SPContentTypeCollection Collection { get { return collection; } set { collection = value; } }

        /// <summary>The fields the content type's links point at, from the web's available fields or the list's fields.</summary>
        public SPFieldCollection Fields => new SPFieldCollection(collection.FieldSource, Data.FieldLinks);

        private string Attr(string name) => Data.Attributes.TryGetValue(name, out var v) ? v : null;

        /// <summary>
        /// Does nothing in this stub, because the setters above write into the record at once. In
        /// SharePoint, a content type's changes reach the database only through Update.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// The flag is ignored here, and nothing is pushed to child content types. In SharePoint,
        /// passing true also copies the changes down to the content types derived from this one.
        /// </summary>
        public void Update(bool updateChildren)
        {
        }

        /// <summary>
        /// Removes the record without checking whether items or derived content types still use it.
        /// SharePoint refuses to delete a content type that is in use.
        /// </summary>
        public void Delete()
        {
            collection.Records.Remove(Data);
        }
    }

    public class SPContentTypeCollection : IEnumerable
    {
        private readonly SPWeb web;
        private readonly SPList list;
        private readonly bool available;

        internal SPContentTypeCollection(SPWeb web, bool available)
        {
            this.web = web;
            this.available = available;
            EnsureBase(web.Site.RootWeb.Data);
        }

        internal SPContentTypeCollection(SPList list)
        {
            this.list = list;
            web = list.ParentWeb;
            if (list.Data.ContentTypes.Count == 0)
            {
                var itemType = new SPContentTypeCollection(web, true).Find(new SPContentTypeId(list.BaseType == SPBaseType.DocumentLibrary ? "0x0101" : "0x01"));
                list.Data.ContentTypes.Add(new ContentTypeData { Id = itemType.Data.Id + "00" + list.ID.ToString("N").ToUpperInvariant(), Name = itemType.Name, FieldLinks = itemType.Data.FieldLinks.ToList() });
            }
        }

        private static void EnsureBase(WebData root)
        {
            if (root.ContentTypes.Count > 0) return;
            root.ContentTypes.Add(new ContentTypeData { Id = "0x01", Name = "Элемент", Group = "List Content Types" });
            root.ContentTypes.Add(new ContentTypeData { Id = "0x0101", Name = "Document", Group = "Document Content Types" });
            root.ContentTypes.Add(new ContentTypeData { Id = "0x0120", Name = "Папка", Group = "Folder Content Types" });
            root.ContentTypes.Add(new ContentTypeData { Id = "0x0108", Name = "Задача", Group = "List Content Types" });
            root.ContentTypes.Add(new ContentTypeData { Id = "0x010801", Name = "Задача рабочего процесса", Group = "_Hidden" });
        }

        internal System.Collections.Generic.List<ContentTypeData> Records => list != null ? list.Data.ContentTypes : web.Data.ContentTypes;

        internal object FieldSource => (object)list ?? web;

        private System.Collections.Generic.IEnumerable<ContentTypeData> All
        {
            get
            {
                if (list != null || !available) return available ? Records : Records.Concat(web.IsRootWeb ? new ContentTypeData[0] : new ContentTypeData[0]);
                var all = new System.Collections.Generic.List<ContentTypeData>();
                for (var w = web; w != null; w = w.Parent) all.AddRange(w.Data.ContentTypes);
                return all;
            }
        }

        internal SPContentType Find(SPContentTypeId id)
        {
            var data = All.FirstOrDefault(c => string.Equals(c.Id, id.ToString(), StringComparison.OrdinalIgnoreCase));
            if (data == null && list == null && !available) return new SPContentTypeCollection(web, true).Find(id);
            return data == null ? null : new SPContentType(this, data);
        }

        public int Count => All.Count();
        public SPContentType this[int index] => new SPContentType(this, All.ElementAt(index));
        public SPContentType this[string name] => All.Where(c => c.Name == name).Select(c => new SPContentType(this, c)).FirstOrDefault();
        public SPContentType this[SPContentTypeId id] => Find(id);

        /// <summary>Adds a content type; on a list it becomes the list's copy of a site content type.</summary>
        public SPContentType Add(SPContentType contentType)
        {
            var data = contentType.Data;
            if (list != null)
                data = new ContentTypeData { Id = data.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant(), Name = data.Name, Group = data.Group, FieldLinks = data.FieldLinks.ToList() };
            if (All.Any(c => c.Name == data.Name && (list == null || true) && c != data && list == null))
                throw new SPException("A duplicate content type \"" + data.Name + "\" was found.");
            Records.Add(data);
            if (list != null)
                foreach (var link in data.FieldLinks)
                {
                    if (list.Data.Fields.Any(f => f.Id == link)) continue;
                    var field = web.AvailableFields.Cast<SPField>().FirstOrDefault(f => f.Id == link);
                    if (field != null) list.Fields.Add(field);
                }
            var added = new SPContentType(this, data);
            contentType.Data = data;
            contentType.Collection = this;
            return added;
        }

        public void Delete(SPContentTypeId id) => Records.RemoveAll(c => string.Equals(c.Id, id.ToString(), StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => All.Select(c => new SPContentType(this, c)).ToList().GetEnumerator();
    }

    public class SPFieldLink
    {
        public SPFieldLink(SPField field)
        {
            Id = field.Id;
            Name = field.InternalName;
            DisplayName = field.Title;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Required and Hidden live only on this object, because SPFieldLinkCollection.Add keeps
        /// just the field's id. Both flags are therefore lost, unlike SharePoint, which stores them
        /// with the link.
        /// </summary>
        public bool Required { get; set; }
        public bool Hidden { get; set; }
    }

    public class SPFieldLinkCollection : IEnumerable
    {
        private readonly SPContentType contentType;

        internal SPFieldLinkCollection(SPContentType contentType)
        {
            this.contentType = contentType;
        }

        private System.Collections.Generic.List<SPField> Linked => contentType.Fields.Cast<SPField>().ToList();

        public int Count => contentType.Data.FieldLinks.Count;
        public SPFieldLink this[Guid id] => Linked.Where(f => f.Id == id).Select(f => new SPFieldLink(f)).FirstOrDefault();
        public SPFieldLink this[string name] => Linked.Where(f => f.InternalName == name || f.Title == name).Select(f => new SPFieldLink(f)).FirstOrDefault();
        public void Add(SPFieldLink fieldLink) { if (!contentType.Data.FieldLinks.Contains(fieldLink.Id)) contentType.Data.FieldLinks.Add(fieldLink.Id); }
        public void Delete(Guid id) => contentType.Data.FieldLinks.Remove(id);
        public void Delete(string fieldName) { var link = this[fieldName]; if (link != null) Delete(link.Id); }
        public void Reorder(string[] internalNames)
        {
            var byName = Linked.ToDictionary(f => f.InternalName, f => f.Id);
            var ordered = internalNames.Where(byName.ContainsKey).Select(n => byName[n]).ToList();
            ordered.AddRange(contentType.Data.FieldLinks.Where(id => !ordered.Contains(id)));
            contentType.Data.FieldLinks = ordered;
        }
        public IEnumerator GetEnumerator() => Linked.Select(f => new SPFieldLink(f)).ToList().GetEnumerator();
    }
}
