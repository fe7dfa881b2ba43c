/*
 * Edits a SharePoint lookup field through a picker editor and a hidden input that both come from a
 * rendering template. CreateChildControls finds the two controls by id, configures the editor from
 * the field's settings and hands it the lookup web, list and field ids. The Value setter accepts a
 * lookup value, a lookup collection or their serialized string, stores the serialized form in the
 * hidden input and loads the item ids into the editor as resolved entities. The Value getter
 * rebuilds the serialized lookup string from the editor's resolved entities, and Validate reports
 * empty or unresolved input. Both Value accessors call EnsureChildControls first because they
 * depend on the controls it finds.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.LookupColumn.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebControl = System.Web.UI.WebControls.WebControl;

namespace DALTEDOR.LookupColumn
{
    public class DualListItemsControl : BaseFieldControl
    {
        // Default CSS styles.
        public const string DEFAULT_CSS_CLASS = "ms-usereditor";
        public const string DEFAULT_TEMPLATE_NAME = "DualListItemField";
        /// <summary>
        /// CreateChildControls looks up the editor and the hidden input by these ids, so the
        /// template must declare controls with exactly these ids.
        /// </summary>
        public const string EDITOR_CONTROL_ID = "DualListItemField";
        public const string HIDDEN_CONTROL_ID = "HiddenListItemFieldValue";
        // Field level controls


        protected DualListItemsEntityEditor _listItemsEditor;
        protected HtmlInputHidden _hiddenFieldValue;

        /// <summary>
        /// Backing field for CssClass; the getter replaces a null or empty value with
        /// DEFAULT_CSS_CLASS and stores it.
        /// </summary>
        private string _cssClass;
        #region Public Properties

        // This sets the default template for this field type.
        protected override string DefaultTemplateName
        {
            get
            {
                return DEFAULT_TEMPLATE_NAME;
            }
        }

        /// <summary>
        /// Decides whether the Value accessors go through the entity editor or use only the hidden
        /// input; as written it returns true.
        /// </summary>
        private bool DoesUserHavePermissionToUseListItemsEntityEditor
        {
            get
            {
                return true;
            }
        }

        public override string CssClass
        {
            get
            {
                if (string.IsNullOrEmpty(this._cssClass))
                    // If it is null or empty, set it to the default CSS Class.
                    this._cssClass = DEFAULT_CSS_CLASS;
                return this._cssClass;
            }
            set
            {
                this._cssClass = value;
            }
        }

        // This should handle both set and get of the field value.
        public override object Value
        {
            get
            {
                this.EnsureChildControls();


                if (!this.DoesUserHavePermissionToUseListItemsEntityEditor)
                    // In this senario, we don't have an entity editor control, so just return the hidden field value.
                    return this._hiddenFieldValue.Value;

                if (this.Page.IsPostBack)
                    // If we are in post back, force a validation on the editor.
                    this._listItemsEditor.Validate();


                string fieldValue = string.Empty;
                // Only resolved entities count here, so text the editor could not resolve yields
                // an empty string, which Validate then reports.
                ArrayList entities = this._listItemsEditor.ResolvedEntities;
                if (entities.Count == 0)
                    // If we have no entities, it is what it is...
                    return fieldValue;

                // The cast throws if the control is bound to a field of any other type.
                SPFieldDualListItem dualListItemField = (SPFieldDualListItem)this.Field;

                // In multi-value mode the result is the collection's serialized form, e.g.
                // entities with keys 3 and 7 and texts Foo and Bar give "3;#Foo;#7;#Bar".
                if (dualListItemField.AllowMultipleValues)
                {
                    var lookupValueCollection = new SPFieldLookupValueCollection();
                    foreach (PickerEntity pickerEntity in entities)
                    {
                        // Picker keys must be integer item ids; Int32.Parse throws on any other
                        // key.
                        lookupValueCollection.Add(new SPFieldLookupValue(Int32.Parse(pickerEntity.Key), pickerEntity.DisplayText));
                    }
                    return lookupValueCollection.ToString();
                }
                else
                {
                    // In single-value mode only the first resolved entity is used, e.g. key 3 and
                    // text Foo give "3;#Foo", and any further entities are ignored.
                    PickerEntity pickerEntity = (PickerEntity)entities[0];
                    var lookupValue = new SPFieldLookupValue(Int32.Parse(pickerEntity.Key), pickerEntity.DisplayText);
                    return lookupValue.ToString();
                }
            }
            set
            {
                this.EnsureChildControls();

                SPFieldDualListItem dualListItemField = (SPFieldDualListItem)this.Field;

                var ids = new List<int>();

                if (dualListItemField.AllowMultipleValues)
                {
                    // A value of any other type leaves the id list empty and the hidden input
                    // unchanged.
                    SPFieldLookupValueCollection lookupValueCollection = value as SPFieldLookupValueCollection;
                    if (lookupValueCollection == null)
                    {
                        //SP возникли какиетипы проблемы при двойной сериализации. Поэтому вынужден обрабатывать и строки
                        string serializedValue = value as string;
                        if (!string.IsNullOrEmpty(serializedValue))
                        {
                            // A serialized string such as "3;#Foo;#7;#Bar" is parsed back into a
                            // collection.
                            lookupValueCollection = new SPFieldLookupValueCollection(serializedValue);
                        }
                    }
                    if (lookupValueCollection != null)
                    {
                        foreach (SPFieldLookupValue fieldLookupValue in lookupValueCollection)
                        {
                            ids.Add(fieldLookupValue.LookupId);
                        }
                        // The hidden input keeps the serialized value so it is available without
                        // the editor.
                        this._hiddenFieldValue.Value = lookupValueCollection.ToString();
                    }
                }
                else
                {
                    // Single-value mode expects one SPFieldLookupValue or its serialized string,
                    // such as "3;#Foo".
                    SPFieldLookupValue lookupValue = value as SPFieldLookupValue;
                    if (lookupValue == null)
                    {
                        //SP возникли какиетипы проблемы при двойной сериализации. Поэтому вынужден обрабатывать и строки
                        string serializedValue = value as string;
                        if (!string.IsNullOrEmpty(serializedValue))
                        {
                            lookupValue = new SPFieldLookupValue(serializedValue);
                        }
                    }
                    if (lookupValue != null)
                    {
                        ids.Add(lookupValue.LookupId);
                        this._hiddenFieldValue.Value = lookupValue.ToString();
                    }
                }


                // The ids are gathered before this return so the hidden input is filled either
                // way.
                if (!this.DoesUserHavePermissionToUseListItemsEntityEditor)
                    //If we have the List Items Entity Editor, set the array values. Otherwise, there is nothing to do as the editor isn't selectable.
                    return;

                //We need to use Pickerentities so that the picker can update its list of options.
                var pickerEntities = new ArrayList();

                //Get a collection of picker entities for the item ids.
                foreach (int id in ids)
                {
                    // Each id is converted by the editor itself, and marking the entity resolved
                    // keeps it from being treated as unresolved text.
                    PickerEntity pickerEntity = this._listItemsEditor.ConvertListItemIdToPickerEntity(id);
                    pickerEntity.IsResolved = true;
                    pickerEntities.Add(pickerEntity);
                }

                // With no ids, such as for a null, empty or unrecognised value, the editor keeps
                // whatever entities it already had.
                if (pickerEntities.Count > 0)
                    //If the result isn't empty, let the picker update its entities.
                    this._listItemsEditor.UpdateEntities(pickerEntities);
            }
        }

        #endregion

        // All Overrides here.
        #region Overrides

        // When the control gets focus
        public override void Focus()
        {
            // At design time there are no real child controls to focus.
            if (this.InDesign)
                return;

            // Always ensure child controls
            this.EnsureChildControls();

            // Get the editor
            this._listItemsEditor.Focus();
        }

        protected override void CreateChildControls()
        {
            // When the field value is cached, only the base controls are built and the editor and
            // hidden input stay unset.
            if (!this.IsFieldValueCached)
            {
                if (this.Field == null) return;
                base.CreateChildControls();
                // Display mode needs no editor, so the fields stay null; Validate checks for that.
                if (base.ControlMode == SPControlMode.Display)
                    return;

                //Grab the hidden control.
                this._hiddenFieldValue = (HtmlInputHidden)this.TemplateContainer.FindControl(HIDDEN_CONTROL_ID);

                //Grab the main control.
                this._listItemsEditor = (DualListItemsEntityEditor)this.TemplateContainer.FindControl(EDITOR_CONTROL_ID);
                // A missing editor means the template does not match EDITOR_CONTROL_ID; the hidden
                // input is not checked.
                if (this._listItemsEditor == null)
                    throw new ArgumentException(SPResource.GetString("InvalidControlTemplate", EDITOR_CONTROL_ID));

                SPFieldDualListItem dualListItemField = (SPFieldDualListItem)this.Field;

                this._listItemsEditor.TabIndex = this.TabIndex;
                this._listItemsEditor.CssClass = this.CssClass;
                this._listItemsEditor.ValidatorEnabled = true;
                this._listItemsEditor.Rows = dualListItemField.DefaultRows;
                this._listItemsEditor.MultiSelect = dualListItemField.AllowMultipleValues;
                // A field that is not required lets the editor accept no entries.
                this._listItemsEditor.AllowEmpty = !this.Field.Required;
                this._listItemsEditor.ValidateResolvedEntity = false;

                //Get the web, lists and item information.
                String listTitle = string.Empty;
                // OpenWeb returns a new SPWeb that this control owns, so it is disposed when the
                // block ends; LookupList must be a Guid string or the Guid constructor throws.
                using (SPWeb hostWeb = this.Web.Site.OpenWeb(dualListItemField.LookupWebId))
                {
                    SPList lookupList = hostWeb.Lists[new Guid(dualListItemField.LookupList)];
                    SPField lookupField = lookupList.Fields.GetFieldByInternalName(dualListItemField.LookupField);
                    listTitle = lookupField.Title;

                    // The bag carries the lookup web, list and field ids plus the search settings
                    // to the editor as a single string in CustomProperty.
                    DualListItemsPropertyBag bag = new DualListItemsPropertyBag();
                    bag.WebId = hostWeb.ID;
                    bag.ListId = lookupList.ID;
                    bag.FieldId = lookupField.Id;
                    bag.SearchLimit = dualListItemField.SearchLimit;
                    bag.SearchFields = dualListItemField.SearchFields;
                    bag.DefaultRows = dualListItemField.DefaultRows;
                    _listItemsEditor.CustomProperty = bag.ToString();
                }

                // A default prompt is used only for multi-value fields with no description; it
                // names the lookup field's title, or "values" if that title is empty.
                if (string.IsNullOrEmpty(this.Field.Description) && dualListItemField.AllowMultipleValues)
                {
                    this._listItemsEditor.InputDescription = string.Format("Введите {0} разделенное точкой с запятой.", (string.IsNullOrEmpty(listTitle) ? "values" : listTitle));
                }
                else
                {
                    this._listItemsEditor.InputDescription = this.Field.Description;
                }
            }
            else
            {
                base.CreateChildControls();
            }
        }

        /// <summary>
        /// Runs only outside Display mode, when nothing has already marked the control invalid and
        /// the editor exists.
        /// </summary>
        public override void Validate()
        {
            if (ControlMode != SPControlMode.Display && this.IsValid && this._listItemsEditor != null)
            {
                // Reading Value on postback validates the editor first, so this reflects what the
                // user just entered.
                if (string.IsNullOrEmpty(Value.ToString()))
                {
                    // Empty value with no entries at all fails only for required fields; an
                    // optional field left blank stays valid.
                    if (Field.Required && this._listItemsEditor.Entities.Count == 0)
                    {
                        IsValid = false;
                        ErrorMessage = SPResource.GetString("MissingRequiredField");
                    }
                    else if (this._listItemsEditor.Entities.Count > 0)
                    {
                        IsValid = false;
                        ErrorMessage = SPResource.GetString("InvalidLookupChoice");
                    }
                }
            }
        }

        #endregion
    }
}
