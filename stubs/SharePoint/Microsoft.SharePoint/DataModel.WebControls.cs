// Stand-in for the parts of Microsoft.SharePoint.WebControls that a custom field type with a picker builds on
// (BaseFieldControl's template and value, EntityEditorWithPicker, PickerDialog, SimpleQueryControl, TableResultControl,
// PickerEntity, IFieldEditor, EncodedLiteral, the InputForm validators, SPControlMode), and for the Publishing
// ContentByQueryWebPart, on the real System.Web controls. Called members only.
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Linq;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    public enum SPControlMode { Invalid = 0, Display = 1, Edit = 2, New = 3 }

    /// <summary>A field control: reads or writes the current item's field value; the list form puts its
    /// rendering template's controls into TemplateContainer.</summary>
    public abstract partial class BaseFieldControl
    {
        public string FieldName { get; set; }
        public SPControlMode ControlMode { get; set; } = SPControlMode.Edit;
        public SPListItem ListItem { get; set; }
        public SPField Field => ListItem?.Fields.GetFieldByInternalName(FieldName);
        public SPWeb Web => ListItem?.ParentList.ParentWeb;
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Fixed to false here, unlike SharePoint, where it reports whether the control is being
        /// shown in a page designer.
        /// </summary>
        public bool InDesign => false;
        public bool IsFieldValueCached { get; set; }
        public short TabIndex { get; set; }
        public Control TemplateContainer { get; set; }
        public virtual string CssClass { get; set; }
        protected virtual string DefaultTemplateName => null;

        public virtual object Value
        {
            get { return ListItem?[FieldName]; }
            set { }
        }

        public virtual void Validate()
        {
        }

        public virtual void Focus()
        {
        }
    }

    public partial class LayoutsPageBase
    {
        /// <summary>The web the _layouts page is opened under.</summary>
        public SPWeb Web => SPContext.Current.Web;
    }

    public interface IFieldEditor
    {
        bool DisplayAsNewSection { get; }
        void InitializeWithField(SPField field);
        void OnSaveChange(SPField field, bool isNewField);
    }

    public class EncodedLiteral : Literal
    {
    }

    public class InputFormRequiredFieldValidator : RequiredFieldValidator
    {
    }

    public class InputFormCheckBoxListValidator : BaseValidator
    {
        protected override bool EvaluateIsValid()
        {
            var list = NamingContainer.FindControl(ControlToValidate) as CheckBoxList;
            if (list == null) return true;
            foreach (ListItem item in list.Items)
                if (item.Selected) return true;
            return false;
        }

        protected override bool ControlPropertiesValid() => true;
    }

    public class PickerEntity
    {
        public string Key { get; set; }
        public string DisplayText { get; set; }
        public string Description { get; set; }
        public bool IsResolved { get; set; }
        public Hashtable EntityData { get; } = new Hashtable();
    }

    /// <summary>An entity box with a browse button: the text typed is resolved to PickerEntity objects.</summary>
    public class EntityEditorWithPicker : WebControl
    {
        private readonly ArrayList entities = new ArrayList();

        public string CustomProperty { get; set; }
        public bool MultiSelect { get; set; }
        public bool AllowEmpty { get; set; }
        public bool ValidatorEnabled { get; set; }
        public bool ValidateResolvedEntity { get; set; }
        public int Rows { get; set; }
        public string InputDescription { get; set; }
        public Type PickerDialogType { get; set; }
        public PickerDialog PickerDialog { get; set; }
        public ArrayList Entities => entities;
        public ArrayList ResolvedEntities => new ArrayList(entities.Cast<PickerEntity>().Where(e => e.IsResolved).ToList());
        public virtual string BrowseButtonImageName { get; set; }
        public virtual string DisabledBrowseButtonImageName { get; set; }
        public virtual string BrowseButtonToolTip { get; set; }
        public virtual string CheckItemToolTip { get; set; }
        public virtual string DialogImage { get; set; }
        protected virtual bool DefaultPlaceButtonsUnderEntityEditor => false;
        protected virtual int DefaultRows => 1;
        protected virtual string DefaultCheckButtonImageName => "/_layouts/15/images/checknames.png";
        protected virtual int DefaultMaximumEntities => MultiSelect ? 0 : 1;

        public void UpdateEntities(ArrayList newEntities)
        {
            entities.Clear();
            entities.AddRange(newEntities);
        }

        /// <summary>Resolves each unresolved entity through ValidateEntity.</summary>
        public void Validate()
        {
            for (var i = 0; i < entities.Count; i++)
            {
                var entity = (PickerEntity)entities[i];
                if (!entity.IsResolved) entities[i] = ValidateEntity(entity);
            }
        }

        public virtual PickerEntity ValidateEntity(PickerEntity needsValidation) => needsValidation;

        protected virtual PickerEntity[] ResolveErrorBySearch(string unresolvedText) => new PickerEntity[0];
    }

    public class PickerResultControlBase : Control
    {
        public int PageSize { get; set; }
    }

    public class TableResultControl : PickerResultControlBase
    {
        public ArrayList ColumnDisplayNames { get; } = new ArrayList();
        public ArrayList ColumnNames { get; } = new ArrayList();
        public ArrayList ColumnWidths { get; } = new ArrayList();
    }

    public class PickerQueryControlBase : Control
    {
        public PickerDialog PickerDialog { get; internal set; }
    }

    public class SimpleQueryControl : PickerQueryControlBase
    {
        protected DropDownList mColumnList = new DropDownList();

        protected virtual int IssueQuery(string search, string groupName, int pageIndex, int pageSize) => 0;

        public virtual PickerEntity GetEntity(DataRow row) => null;
    }

    public class PickerDialog : Page
    {
        public PickerDialog(PickerQueryControlBase queryControl, PickerResultControlBase resultControl, EntityEditorWithPicker editor)
        {
            QueryControl = queryControl;
            ResultControl = resultControl;
            EditorControl = editor;
            queryControl.PickerDialog = this;
        }

        public PickerQueryControlBase QueryControl { get; }
        public PickerResultControlBase ResultControl { get; }
        public EntityEditorWithPicker EditorControl { get; }
        public string CustomProperty { get; set; }
        public string DialogTitle { get; set; }
        public string Description { get; set; }
        public string ErrorMessage { get; set; }
        public DataTable Results { get; set; }
    }
}

namespace Microsoft.SharePoint.Publishing.WebControls
{
    /// <summary>The content query web part: its settings are kept with the page like any web part's.</summary>
    public class ContentByQueryWebPart : Microsoft.SharePoint.WebPartPages.WebPart
    {
        /// <summary>
        /// The content query web part only stores its settings here: no query runs and nothing
        /// renders, unlike SharePoint, where it queries the chosen lists and renders the results
        /// through its XSL.
        /// </summary>
        public enum FilterChainingOperator { And = 0, Or = 1 }
        public enum FilterFieldQueryOperator { Eq = 0, Neq = 1, Gt = 2, Geq = 3, Lt = 4, Leq = 5, BeginsWith = 6, Contains = 7 }
        public enum SortDirection { Asc = 0, Desc = 1 }

        public string MainXslLink { get; set; }
        public FilterChainingOperator Filter1ChainingOperator { get; set; }
        public FilterChainingOperator Filter2ChainingOperator { get; set; }
        public string ServerTemplate { get; set; }
        public int DisplayColumns { get; set; }
        public string FilterType1 { get; set; }
        public string FilterType2 { get; set; }
        public string FilterType3 { get; set; }
        public FilterFieldQueryOperator FilterOperator1 { get; set; }
        public FilterFieldQueryOperator FilterOperator2 { get; set; }
        public FilterFieldQueryOperator FilterOperator3 { get; set; }
        public string FilterDisplayValue1 { get; set; }
        public string FilterDisplayValue2 { get; set; }
        public string FilterDisplayValue3 { get; set; }
        public string FilterValue1 { get; set; }
        public string FilterValue2 { get; set; }
        public string FilterValue3 { get; set; }
        public bool Filter1IsCustomValue { get; set; }
        public bool Filter2IsCustomValue { get; set; }
        public bool Filter3IsCustomValue { get; set; }
        public bool FilterIncludeChildren1 { get; set; }
        public bool FilterIncludeChildren2 { get; set; }
        public bool FilterIncludeChildren3 { get; set; }
        public SortDirection GroupByDirection { get; set; }
        public SortDirection SortByDirection { get; set; }
        public bool UseCopyUtil { get; set; }
        public bool ShowUntargetedItems { get; set; }
        public string GroupStyle { get; set; }
        public string ItemStyle { get; set; }
        public string WebUrl { get; set; }
        public string ContentTypeBeginsWithId { get; set; }
        public string DataMappings { get; set; }
        public string DataMappingViewFields { get; set; }
        public string FilterField1 { get; set; }
        public string FilterField2 { get; set; }
        public string FilterField3 { get; set; }
    }
}
