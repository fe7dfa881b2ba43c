// Stand-in for Microsoft.SharePoint.SPField and its kinds (text, note, number, date, choice, lookup, user, URL,
// calculated), SPFieldCollection, SPFieldType and the field enums, SPUserResource: a field is a record of the
// list or web (site column) in the content store; its properties are schema attributes, written through.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPFieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8,
        Number = 9, Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15,
        GridChoice = 16, Calculated = 17, File = 18, Attachments = 19, User = 20, Recurrence = 21, CrossProjectLink = 22,
        ModStat = 23, Error = 24, ContentTypeId = 25, PageSeparator = 26, ThreadIndex = 27, WorkflowStatus = 28,
        AllDayEvent = 29, WorkflowEventType = 30, Geolocation = 31, OutcomeChoice = 32
    }

    public enum SPRelationshipDeleteBehavior { None = 0, Cascade = 1, Restrict = 2 }
    public enum SPDateTimeFieldFormatType { DateOnly = 0, DateTime = 1 }
    public enum SPDateTimeFieldFriendlyFormatType { Unspecified = 0, Disabled = 1, Relative = 2 }
    public enum SPUrlFieldFormatType { Hyperlink = 0, Image = 1 }
    public enum SPRichTextMode { Compatible = 0, FullHtml = 1, HtmlAsXml = 2, ThemeHtml = 3 }
    public enum SPNumberFormatTypes { Automatic = -1, NoDecimal = 0, OneDecimal = 1, TwoDecimals = 2, ThreeDecimals = 3, FourDecimals = 4, FiveDecimals = 5 }
    public enum SPFieldUserSelectionMode { PeopleOnly = 0, PeopleAndGroups = 1 }

    public partial class SPField
    {
        public enum ListItemMenuState { Allowed = 0, Required = 1, Prohibited = 2 }

        internal readonly FieldData Data;

        internal SPField(SPFieldCollection fields, FieldData data)
        {
            Fields = fields;
            Data = data;
        }

        /// <summary>Opens the field of the collection by its internal or display name.</summary>
        public SPField(SPFieldCollection fields, string fieldName)
            : this(fields, fields.FindData(fieldName) ?? throw new ArgumentException("Value does not fall within the expected range."))
        {
        }

        internal SPFieldCollection Fields { get; }

        internal string Attr(string name) => Data.Attributes.TryGetValue(name, out var v) ? v : null;

        internal void Attr(string name, object value)
        {
            if (value == null) Data.Attributes.Remove(name);
            else Data.Attributes[name] = value is bool b ? (b ? "TRUE" : "FALSE") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal bool Flag(string name, bool byDefault = false) => Attr(name) == null ? byDefault : string.Equals(Attr(name), "TRUE", StringComparison.OrdinalIgnoreCase);

        internal T Enum<T>(string name, T byDefault) where T : struct => System.Enum.TryParse(Attr(name), out T v) ? v : byDefault;

        /// <summary>Called (through reflection) to change one schema attribute, as SharePoint's own method does.</summary>
        internal void SetFieldAttributeValue(string name, string value)
        {
            if (name == "DisplayName") Data.Title = value;
            else if (name == "Type") Data.Type = value;
            else Attr(name, value);
        }

        public Guid Id => Data.Id;
        public string InternalName => Data.InternalName;
        /// <summary>
        /// StaticName is always the internal name in this stub, while in SharePoint it is its own
        /// schema attribute and can differ.
        /// </summary>
        public string StaticName => Data.InternalName;
        public string Title { get { return Data.Title; } set { Data.Title = value; } }
        public string TypeAsString { get { return Data.Type; } set { Data.Type = value; } }
        /// <summary>
        /// Multi-value type names such as LookupMulti and UserMulti parse to Invalid here, while
        /// SharePoint reports Lookup and User for them.
        /// </summary>
        public SPFieldType Type => System.Enum.TryParse(Data.Type, out SPFieldType t) ? t : SPFieldType.Invalid;
        public SPList ParentList => Fields.List;
        public string Description { get { return Attr("Description"); } set { Attr("Description", value); } }
        public string Group { get { return Attr("Group"); } set { Attr("Group", value); } }
        public string DefaultValue { get { return Attr("Default"); } set { Attr("Default", value); } }
        public virtual string JSLink { get { return Attr("JSLink"); } set { Attr("JSLink", value); } }
        public string ValidationFormula { get { return Attr("Validation"); } set { Attr("Validation", value); } }
        public string ValidationMessage { get { return Attr("ValidationMessage"); } set { Attr("ValidationMessage", value); } }
        public bool Required { get { return Flag("Required"); } set { Attr("Required", value); } }
        public bool Hidden { get { return Flag("Hidden"); } set { Attr("Hidden", value); } }
        public bool Indexed { get { return Flag("Indexed"); } set { Attr("Indexed", value); } }
        public bool ReadOnlyField { get { return Flag("ReadOnly"); } set { Attr("ReadOnly", value); } }
        public bool EnforceUniqueValues { get { return Flag("EnforceUniqueValues"); } set { Attr("EnforceUniqueValues", value); } }
        public bool LinkToItem { get { return Flag("LinkToItem"); } set { Attr("LinkToItem", value); } }
        public bool ListItemMenu { get { return Flag("ListItemMenu"); } set { Attr("ListItemMenu", value); } }
        public ListItemMenuState LinkToItemAllowed { get { return Enum("LinkToItemAllowed", ListItemMenuState.Allowed); } set { Attr("LinkToItemAllowed", value); } }
        public ListItemMenuState ListItemMenuAllowed { get { return Enum("ListItemMenuAllowed", ListItemMenuState.Allowed); } set { Attr("ListItemMenuAllowed", value); } }
        public bool? ShowInNewForm { get { return Attr("ShowInNewForm") == null ? (bool?)null : Flag("ShowInNewForm"); } set { Attr("ShowInNewForm", value); } }
        public bool? ShowInEditForm { get { return Attr("ShowInEditForm") == null ? (bool?)null : Flag("ShowInEditForm"); } set { Attr("ShowInEditForm", value); } }
        public bool? ShowInDisplayForm { get { return Attr("ShowInDisplayForm") == null ? (bool?)null : Flag("ShowInDisplayForm"); } set { Attr("ShowInDisplayForm", value); } }
        public bool CanBeDisplayedInEditForm => !ReadOnlyField && !Hidden;
        public bool PushChangesToLists { get; set; }

        public SPUserResource TitleResource => new SPUserResource(this);

        /// <summary>The field's schema: a Field element with its attributes (and CHOICES for choice fields).</summary>
        public string SchemaXml
        {
            get
            {
                var element = new XElement("Field", new XAttribute("ID", Data.Id.ToString("B")), new XAttribute("Type", Data.Type),
                    new XAttribute("Name", Data.InternalName), new XAttribute("StaticName", Data.InternalName), new XAttribute("DisplayName", Data.Title ?? ""));
                foreach (var pair in Data.Attributes) element.SetAttributeValue(pair.Key, pair.Value);
                if (Data.CurrentChoices.Count > 0) element.Add(new XElement("CHOICES", Data.CurrentChoices.Select(c => new XElement("CHOICE", c))));
                return element.ToString(SaveOptions.DisableFormatting);
            }
            // Attributes missing from the new schema keep their old values here, because
            // ReadSchema only adds and overwrites, while SharePoint replaces the whole schema.
            set
            {
                SPFieldCollection.ReadSchema(Data, XElement.Parse(value));
            }
        }

        public virtual object GetFieldValue(string value) => value;

        /// <summary>Fields are written through to the content store as they are set.</summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// The flag is ignored in this stub, so nothing is pushed to lists; in SharePoint it makes
        /// a site column's change spread to the lists that use it.
        /// </summary>
        public void Update(bool pushChangesToLists)
        {
            Update();
        }

        public void Delete()
        {
            Fields.Records.Remove(Data);
        }

        internal static SPField Create(SPFieldCollection fields, FieldData data)
        {
            switch (data.Type)
            {
                case "Text": return new SPFieldText(fields, data);
                case "Note": return new SPFieldMultiLineText(fields, data);
                case "Integer":
                case "Number": return new SPFieldNumber(fields, data);
                case "Currency": return new SPFieldCurrency(fields, data);
                case "DateTime": return new SPFieldDateTime(fields, data);
                case "Boolean": return new SPFieldBoolean(fields, data);
                case "Choice": return new SPFieldChoice(fields, data);
                case "MultiChoice": return new SPFieldMultiChoice(fields, data);
                case "Lookup":
                case "LookupMulti": return new SPFieldLookup(fields, data);
                case "User":
                case "UserMulti": return new SPFieldUser(fields, data);
                case "URL": return new SPFieldUrl(fields, data);
                case "Calculated": return new SPFieldCalculated(fields, data);
                case "TaxonomyFieldType":
                case "TaxonomyFieldTypeMulti": return new Taxonomy.TaxonomyField(fields, data);
                default: return FieldTypes.Create(fields, data) ?? new SPField(fields, data);
            }
        }
    }

    public class SPFieldText : SPField
    {
        internal SPFieldText(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldText(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public int MaxLength { get { return int.TryParse(Attr("MaxLength"), out var v) ? v : 255; } set { Attr("MaxLength", value); } }
    }

    public class SPFieldMultiLineText : SPField
    {
        internal SPFieldMultiLineText(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldMultiLineText(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public int NumberOfLines { get { return int.TryParse(Attr("NumLines"), out var v) ? v : 6; } set { Attr("NumLines", value); } }
        public bool RichText { get { return Flag("RichText"); } set { Attr("RichText", value); } }
        public SPRichTextMode RichTextMode { get { return Enum("RichTextMode", SPRichTextMode.Compatible); } set { Attr("RichTextMode", value); } }
        public bool AppendOnly { get { return Flag("AppendOnly"); } set { Attr("AppendOnly", value); } }
    }

    public class SPFieldNumber : SPField
    {
        internal SPFieldNumber(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldNumber(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public double MinimumValue { get { return double.TryParse(Attr("Min"), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.MinValue; } set { Attr("Min", value); } }
        public double MaximumValue { get { return double.TryParse(Attr("Max"), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.MaxValue; } set { Attr("Max", value); } }
        public SPNumberFormatTypes DisplayFormat { get { return Enum("Decimals", SPNumberFormatTypes.Automatic); } set { Attr("Decimals", value); } }
        public bool ShowAsPercentage { get { return Flag("Percentage"); } set { Attr("Percentage", value); } }
    }

    public class SPFieldCurrency : SPFieldNumber
    {
        internal SPFieldCurrency(SPFieldCollection fields, FieldData data) : base(fields, data) { }
    }

    public class SPFieldBoolean : SPField
    {
        internal SPFieldBoolean(SPFieldCollection fields, FieldData data) : base(fields, data) { }
    }

    public class SPFieldDateTime : SPField
    {
        internal SPFieldDateTime(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldDateTime(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public SPDateTimeFieldFormatType DisplayFormat { get { return Enum("Format", SPDateTimeFieldFormatType.DateTime); } set { Attr("Format", value); } }
        public SPDateTimeFieldFriendlyFormatType FriendlyDisplayFormat { get { return Enum("FriendlyDisplayFormat", SPDateTimeFieldFriendlyFormatType.Unspecified); } set { Attr("FriendlyDisplayFormat", value); } }
    }

    public class SPFieldMultiChoice : SPField
    {
        internal SPFieldMultiChoice(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldMultiChoice(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public StringCollection Choices => Data.ChoiceCollection;
    }

    public class SPFieldChoice : SPFieldMultiChoice
    {
        internal SPFieldChoice(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldChoice(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
    }

    public partial class SPFieldLookup : SPField
    {
        internal SPFieldLookup(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldLookup(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        /// <summary>The lookup list's ID in "{guid}" form.</summary>
        public string LookupList { get { return Attr("List"); } set { Attr("List", value); } }
        public string LookupField { get { return Attr("ShowField") ?? "Title"; } set { Attr("ShowField", value); } }
        public Guid LookupWebId { get { return Guid.TryParse(Attr("WebId"), out var v) ? v : Guid.Empty; } set { Attr("WebId", value); } }
        public virtual bool AllowMultipleValues
        {
            get { return Flag("Mult"); }
            set { Attr("Mult", value); Data.Type = Data.Type.Replace("Multi", "") + (value ? "Multi" : ""); }
        }
        public SPRelationshipDeleteBehavior RelationshipDeleteBehavior { get { return Enum("RelationshipDeleteBehavior", SPRelationshipDeleteBehavior.None); } set { Attr("RelationshipDeleteBehavior", value); } }
        public bool IsDependentLookup => Attr("FieldRef") != null;
        public string PrimaryFieldId => Attr("FieldRef");
    }

    public partial class SPFieldUser : SPFieldLookup
    {
        internal SPFieldUser(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPFieldUser(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public SPFieldUserSelectionMode SelectionMode { get { return Enum("UserSelectionMode", SPFieldUserSelectionMode.PeopleOnly); } set { Attr("UserSelectionMode", value); } }
        public int SelectionGroup { get { return int.TryParse(Attr("UserSelectionScope"), out var v) ? v : 0; } set { Attr("UserSelectionScope", value); } }
    }

    public class SPFieldUrl : SPField
    {
        internal SPFieldUrl(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public SPUrlFieldFormatType DisplayFormat { get { return Enum("Format", SPUrlFieldFormatType.Hyperlink); } set { Attr("Format", value); } }
    }

    public partial class SPFieldCalculated : SPField
    {
        internal SPFieldCalculated(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public string Formula { get { return Attr("Formula"); } set { Attr("Formula", value); } }
        public SPFieldType OutputType { get { return Enum("ResultType", SPFieldType.Text); } set { Attr("ResultType", value); } }
    }

    /// <summary>A field's localized title: one value per UI culture, the field's title for the current one.</summary>
    public partial class SPUserResource
    {
        private readonly SPField field;

        internal SPUserResource(SPField field)
        {
            this.field = field;
            text = () => field.Title;
        }

        public string Value => text();

        public string GetValueForUICulture(CultureInfo cultureInfo) => field.Attr("DisplayName." + cultureInfo.Name) ?? field.Title;

        public void SetValueForUICulture(CultureInfo cultureInfo, string value) => field.Attr("DisplayName." + cultureInfo.Name, value);

        public void Update()
        {
        }
    }

    /// <summary>The fields of a list (with SharePoint's base fields) or of a web (site columns).</summary>
    public partial class SPFieldCollection : System.Collections.IEnumerable
    {
        private readonly SPWeb web;
        private readonly bool available;

        internal SPFieldCollection(SPList list)
        {
            List = list;
            web = list.ParentWeb;
            if (Records.Count == 0) AddBaseFields(list);
        }

        /// <summary>The fields a content type links to, from its list or from the web's available fields.</summary>
        internal SPFieldCollection(object source, List<Guid> links)
        {
            List = source as SPList;
            web = List?.ParentWeb ?? (SPWeb)source;
            available = List == null;
            this.links = links;
        }

        private readonly List<Guid> links;

        internal SPFieldCollection(SPWeb web, bool available)
        {
            this.web = web;
            this.available = available;
        }

        internal SPList List { get; }

        internal List<FieldData> Records => List != null ? List.Data.Fields : web.Data.Fields;

        private IEnumerable<FieldData> All
        {
            get
            {
                IEnumerable<FieldData> all = Records;
                if (available && List == null)
                {
                    var fromWebs = new List<FieldData>();
                    for (var w = web; w != null; w = w.Parent) fromWebs.AddRange(w.Data.Fields);
                    fromWebs.AddRange(BuiltInSiteColumns.Where(b => fromWebs.All(f => f.InternalName != b.InternalName)));
                    all = fromWebs;
                }
                return links == null ? all : links.Select(id => all.FirstOrDefault(f => f.Id == id)).Where(f => f != null).ToList();
            }
        }

        public int Count => All.Count();

        public SPField this[int index] => SPField.Create(this, All.ElementAt(index));

        /// <summary>
        /// This indexer also matches internal names (tried before display names), unlike
        /// SharePoint, whose string indexer looks fields up by display name.
        /// </summary>
        public SPField this[string displayName] => GetField(displayName);

        public SPField this[Guid id] => Wrap(All.FirstOrDefault(f => f.Id == id)) ?? throw new ArgumentException("Value does not fall within the expected range.");

        internal SPField Find(string name)
        {
            return Wrap(All.FirstOrDefault(f => f.InternalName == name) ?? All.FirstOrDefault(f => f.Title == name));
        }

        private SPField Wrap(FieldData data) => data == null ? null : SPField.Create(this, data);

        public SPField GetField(string strName) => Find(strName) ?? throw new ArgumentException("Value does not fall within the expected range.");

        public SPField GetFieldByInternalName(string strName) => Wrap(All.FirstOrDefault(f => f.InternalName == strName)) ?? throw new ArgumentException("Value does not fall within the expected range.");

        public SPField TryGetFieldByStaticName(string staticName) => Wrap(All.FirstOrDefault(f => f.InternalName == staticName));

        public bool ContainsField(string fieldName) => Find(fieldName) != null;

        public bool Contains(Guid id) => All.Any(f => f.Id == id);

        /// <summary>Adds a field; its internal name is the display name with the characters SharePoint escapes as _xHHHH_.</summary>
        public string Add(string strDisplayName, SPFieldType type, bool bRequired)
        {
            var data = NewField(strDisplayName, type.ToString());
            if (bRequired) data.Attributes["Required"] = "TRUE";
            return data.InternalName;
        }

        public string AddLookup(string displayName, Guid lookupListId, bool bRequired)
        {
            var data = NewField(displayName, "Lookup");
            data.Attributes["List"] = lookupListId.ToString("B");
            data.Attributes["WebId"] = web.ID.ToString();
            if (bRequired) data.Attributes["Required"] = "TRUE";
            return data.InternalName;
        }

        public string AddLookup(string displayName, Guid lookupListId, Guid lookupWebId, bool bRequired)
        {
            var name = AddLookup(displayName, lookupListId, bRequired);
            Records.First(f => f.InternalName == name).Attributes["WebId"] = lookupWebId.ToString();
            return name;
        }

        /// <summary>Adds a read-only lookup that shows another column of the primary lookup's list.</summary>
        public string AddDependentLookup(string displayName, Guid primaryLookupFieldId)
        {
            var primary = this[primaryLookupFieldId];
            var data = NewField(displayName, "Lookup");
            foreach (var key in new[] { "List", "WebId" })
                if (primary.Data.Attributes.TryGetValue(key, out var value)) data.Attributes[key] = value;
            data.Attributes["FieldRef"] = primaryLookupFieldId.ToString("B");
            data.Attributes["ReadOnly"] = "TRUE";
            return data.InternalName;
        }

        public string AddFieldAsXml(string strXml)
        {
            var data = new FieldData { Id = Guid.NewGuid() };
            ReadSchema(data, XElement.Parse(strXml));
            if (data.InternalName == null) data.InternalName = EscapeName(data.Title);
            if (data.Title == null) data.Title = data.InternalName;
            Insert(data);
            return data.InternalName;
        }

        /// <summary>Adds a copy of a field made with CreateNewField or taken from another collection.</summary>
        public string Add(SPField field)
        {
            var data = new FieldData
            {
                Id = field.Id,
                InternalName = field.InternalName, Title = field.Title, Type = field.Data.Type,
                Attributes = new Dictionary<string, string>(field.Data.Attributes), Choices = new List<string>(field.Data.CurrentChoices)
            };
            Insert(data);
            return data.InternalName;
        }

        public SPField CreateNewField(string typeName, string displayName)
        {
            var data = new FieldData { Id = Guid.NewGuid(), InternalName = EscapeName(displayName), Title = displayName, Type = typeName };
            return SPField.Create(new SPFieldCollection(web, false), data);
        }

        public void Delete(string strName)
        {
            Records.Remove(GetField(strName).Data);
        }

        private FieldData NewField(string displayName, string type)
        {
            var data = new FieldData { Id = Guid.NewGuid(), InternalName = EscapeName(displayName), Title = displayName, Type = type };
            Insert(data);
            return data;
        }

        private void Insert(FieldData data)
        {
            if (All.Any(f => f.InternalName == data.InternalName || f.Id == data.Id))
                throw new SPException("A duplicate field name \"" + data.InternalName + "\" was found.");
            Records.Add(data);
        }

        internal static string EscapeName(string name)
        {
            var sb = new StringBuilder();
            foreach (var c in name)
                if (c < 128 && (char.IsLetterOrDigit(c) || c == '_')) sb.Append(c);
                else sb.Append("_x").Append(((int)c).ToString("x4")).Append('_');
            var result = sb.ToString();
            return result.Length > 32 ? result.Substring(0, 32) : result;
        }

        internal static void ReadSchema(FieldData data, XElement element)
        {
            foreach (var attribute in element.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "ID": data.Id = Guid.Parse(attribute.Value); break;
                    case "Type": data.Type = attribute.Value; break;
                    case "Name":
                    case "StaticName": data.InternalName = attribute.Value; break;
                    case "DisplayName": data.Title = attribute.Value; break;
                    default: data.Attributes[attribute.Name.LocalName] = attribute.Value; break;
                }
            }
            var choices = element.Element("CHOICES");
            if (choices != null) data.SetChoices(choices.Elements("CHOICE").Select(c => c.Value).ToList());
        }

        private static void AddBaseFields(SPList list)
        {
            var records = list.Data.Fields;
            void Base(string name, string title, string type, bool readOnly = false, bool hidden = false)
            {
                // Base fields get a new random ID in each list here, unlike SharePoint, where each
                // built-in field such as ID or Title has one fixed ID in every list.
                var data = new FieldData { Id = Guid.NewGuid(), InternalName = name, Title = title, Type = type };
                if (readOnly) data.Attributes["ReadOnly"] = "TRUE";
                if (hidden) data.Attributes["Hidden"] = "TRUE";
                records.Add(data);
            }
            Base("ID", "ID", "Counter", readOnly: true);
            Base("ContentTypeId", "Content Type ID", "ContentTypeId", readOnly: true, hidden: true);
            Base("ContentType", "Content Type", "Computed", readOnly: true);
            Base("Title", list.Data.BaseTemplate == (int)SPListTemplateType.DocumentLibrary ? "Title" : "Title", "Text");
            Base("Created", "Created", "DateTime", readOnly: true);
            Base("Modified", "Modified", "DateTime", readOnly: true);
            Base("Author", "Created By", "User", readOnly: true);
            Base("Editor", "Modified By", "User", readOnly: true);
            Base("Attachments", "Attachments", "Attachments");
            Base("FileLeafRef", "Имя", "File");
            Base("FileRef", "URL Path", "Lookup", readOnly: true, hidden: true);
            Base("FSObjType", "Item Type", "Lookup", readOnly: true, hidden: true);
            Base("LinkTitle", "Title", "Computed", readOnly: true);
            Base("DocIcon", "Тип", "Computed", readOnly: true);
            AddTemplateFields(list);
        }

        public System.Collections.IEnumerator GetEnumerator() => All.Select(d => SPField.Create(this, d)).ToList().GetEnumerator();
    }
}
