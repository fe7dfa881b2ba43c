// Stand-in for what custom field types (DALTEDOR.LookupColumn's lookup with a picker) rest on: SPField's overridable members and the
// "new field" constructors, SPAddFieldOptions, SPContext's list and form context, SPSecurity's access-denied switch,
// SPResource, and the farm's field type registrations: fldtypes_*.xml files in TEMPLATE/XML beside the program,
// as SharePoint reads them from its TEMPLATE\XML folder. A field whose type one of them names is made as that class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.WebControls;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    [Flags]
    public enum SPAddFieldOptions { Default = 0, AddToDefaultContentType = 1, AddToNoContentType = 2, AddToAllContentTypes = 4, AddFieldInternalNameHint = 8, AddFieldToDefaultView = 16, AddFieldCheckDisplayName = 32 }

    public partial class SPField
    {
        /// <summary>A new field of a collection, not yet added to it (SPFieldCollection.Add(SPField) adds it).</summary>
        public SPField(SPFieldCollection fields, string typeName, string displayName)
            : this(fields, new FieldData { Id = Guid.NewGuid(), Type = typeName, Title = displayName, InternalName = SPFieldCollection.EscapeName(displayName) })
        {
        }

        public virtual BaseFieldControl FieldRenderingControl => null;

        public virtual void OnAdded(SPAddFieldOptions op)
        {
        }

        public virtual void OnUpdated()
        {
        }

        public virtual void OnDeleting()
        {
        }

        internal string GetFieldAttributeValue(string name) => Attr(name);
    }

    public partial class SPFieldLookup
    {
        public SPFieldLookup(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { }
        public bool UnlimitedLengthInDocumentLibrary { get { return Flag("UnlimitedLengthInDocumentLibrary"); } set { Attr("UnlimitedLengthInDocumentLibrary", value); } }
    }

    public partial class SPFieldCollection
    {
        internal FieldData FindData(string name) => All.FirstOrDefault(f => f.InternalName == name) ?? All.FirstOrDefault(f => f.Title == name);
    }

    public partial class SPContext
    {
        public SPList List { get; set; }
        public SPFormContext FormContext { get; } = new SPFormContext();
    }

    public class SPFormContext
    {
        public SPControlMode FormMode { get; set; } = SPControlMode.Invalid;
    }

    public static partial class SPSecurity
    {
        public static bool CatchAccessDeniedException { get; set; } = true;
    }

    public static class SPResource
    {
        /// <summary>SharePoint's own message texts: the stand-in answers with the resource name and its arguments.</summary>
        public static string GetString(string strName, params object[] values) => values.Length == 0 ? strName : strName + ": " + string.Join(", ", values);
    }
}

namespace SharePointStandIn
{
    /// <summary>Custom field types registered by fldtypes_*.xml (FieldType elements: TypeName, FieldTypeClass).</summary>
    internal static class FieldTypes
    {
        private static Dictionary<string, Type> types;

        internal static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "XML");

        internal static Microsoft.SharePoint.SPField Create(Microsoft.SharePoint.SPFieldCollection fields, FieldData data)
        {
            if (types == null) types = Load();
            return types.TryGetValue(data.Type ?? "", out var type)
                ? (Microsoft.SharePoint.SPField)Activator.CreateInstance(type, fields, data.InternalName)
                : null;
        }

        private static Dictionary<string, Type> Load()
        {
            var result = new Dictionary<string, Type>();
            if (!Directory.Exists(Folder)) return result;
            foreach (var file in Directory.GetFiles(Folder, "fldtypes_*.xml"))
                foreach (var fieldType in XDocument.Load(file).Descendants("FieldType"))
                {
                    string Field(string name) => fieldType.Elements("Field").FirstOrDefault(f => (string)f.Attribute("Name") == name)?.Value.Trim();
                    var type = Type.GetType(Field("FieldTypeClass"), false)
                        ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(Field("FieldTypeClass").Split(',')[0].Trim())).FirstOrDefault(t => t != null);
                    if (type != null) result[Field("TypeName")] = type;
                }
            return result;
        }
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPField
    {
        /// <summary>The line the field settings pages show beside the field's name: its type and where it comes from.</summary>
        public string AuthoringInfo => Fields.List == null ? "(" + TypeAsString + ")" : "";

        public virtual string GetFieldValueAsText(object value) => value == null ? string.Empty : value.ToString();
    }

    public partial class SPFieldLookup
    {
        public bool CountRelated { get { return Flag("CountRelated"); } set { Attr("CountRelated", value); } }
    }

    public partial class SPListCollection
    {
        public SPList GetList(Guid uniqueID, bool fetchMetadata) => this[uniqueID];
    }

    public partial class SPWeb
    {
        public SPList SiteUserInfoList => Site.GetCatalog(SPListTemplateType.UserInformation);

        public void Close()
        {
        }
    }

    public partial class SPSite
    {
        public bool CatchAccessDeniedException { get; set; } = true;
    }

    public partial class SPItemEventProperties
    {
        public Guid SiteId => Site.ID;

        /// <summary>The web's URL below the server, without the leading slash.</summary>
        public string RelativeWebUrl => Web.ServerRelativeUrl.TrimStart('/');
    }

    public partial class SPItemEventReceiver
    {
        protected void DisableEventFiring() => EventFiringEnabled = false;

        protected void EnableEventFiring() => EventFiringEnabled = true;
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static partial class SPUtility
    {
        /// <summary>SharePoint sends the user to its access-denied page; the stand-in has no pages, so it throws.</summary>
        public static void HandleAccessDenied(Exception ex) => throw new UnauthorizedAccessException("Access denied.", ex);
    }
}

namespace Microsoft.SharePoint.ApplicationPages
{
    using System.Web.UI.WebControls;

    /// <summary>The lookup field settings page: only the helper that lists the columns a lookup can show.</summary>
    public class LookupFieldEditor
    {
        private static readonly string[] ShowableTypes = { "Text", "Number", "Counter", "DateTime", "Calculated", "Computed", "Currency", "Integer" };

        internal static void PopulateShowFieldDropDown(DropDownList ddl, SPList list, Guid ownerListId, string selectedField, string[] additionalFields)
        {
            ddl.Items.Clear();
            foreach (SPField field in list.Fields)
                if (!field.Hidden && ShowableTypes.Contains(field.TypeAsString) && (field.TypeAsString != "Computed" || field.InternalName == "LinkTitle"))
                    ddl.Items.Add(new ListItem(field.Title, field.InternalName) { Selected = field.InternalName == selectedField });
        }
    }
}
