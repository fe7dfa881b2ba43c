/*
 * Provides the field-editor control for SPFieldDualListItem columns, with one set of controls for
 * the forward lookup and a second "Target" set for an optional reverse lookup column.
 * InitializeWithField runs first on every request and stores the field in _currentLookupField;
 * only on the first load does it fill the drop-downs and checklists, either from an existing
 * field's stored settings or from the webs and lists of the current site for a new field. The
 * postback handlers refill the dependent controls as the user changes the web, list or display
 * field. OnSaveChange then copies the control values back into the field object, reading
 * _currentLookupField for existing fields. The static helpers fill drop-downs and checklists and
 * are shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Reflection;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;

using WebControlsCustom = DALTEDOR.LookupColumn.WebControls;

namespace DALTEDOR.LookupColumn.WebControls
{
    public class DualListItemsEditor : UserControl, Microsoft.SharePoint.WebControls.IFieldEditor
    {
        /// <summary>
        /// Controls without the Target suffix describe the forward lookup; they are declared here
        /// so the markup's controls bind to them by ID.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox cbxAllowMultiValue;
        protected System.Web.UI.WebControls.CheckBox cbxUnlimitedLengthInDocLib;
        protected System.Web.UI.WebControls.CheckBoxList chkSearchFields;
        protected System.Web.UI.WebControls.DropDownList ddlSearchLimit;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultRows;
        protected System.Web.UI.WebControls.DropDownList ddlCrossSiteLookupFieldTargetWeb;
        protected System.Web.UI.WebControls.DropDownList ddlCrossSiteLookupFieldTargetField;
        protected System.Web.UI.WebControls.DropDownList ddlCrossSiteLookupFieldTargetList;
        protected System.Web.UI.WebControls.Label lblCrossSiteLookupFieldTargetField;
        protected System.Web.UI.WebControls.Label lblCrossSiteLookupFieldTargetListTitle;
        protected System.Web.UI.WebControls.Label lblCrossSiteLookupFieldTargetWeb;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanDocLibWarning;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanLengthWarning;
        /// <summary>
        /// Controls with the Target suffix hold the settings of the reverse lookup column created
        /// on the lookup list, and are used only while chkCreateReverseField is checked.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox cbxAllowMultiValueTarget;
        protected System.Web.UI.WebControls.CheckBox cbxUnlimitedLengthInDocLibTarget;
        protected System.Web.UI.WebControls.CheckBoxList chkSearchFieldsTarget;
        protected System.Web.UI.WebControls.DropDownList ddlSearchLimitTarget;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultRowsTarget;
        protected System.Web.UI.WebControls.DropDownList ddlCrossSiteLookupFieldTargetFieldTarget;
        protected System.Web.UI.WebControls.Label lblCrossSiteLookupFieldTargetFieldTarget;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanDocLibWarningTarget;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanLengthWarningTarget;
        protected System.Web.UI.WebControls.CheckBox chkCreateReverseField;
        protected System.Web.UI.WebControls.TextBox txtTargetLookupColumnName;
        /// <summary>
        /// Set on every call to InitializeWithField, including postbacks, so handlers and
        /// OnSaveChange can read the stored settings; it is null when a new field is being created
        /// or the field is not an SPFieldDualListItem.
        /// </summary>
        private SPFieldDualListItem _currentLookupField;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral5;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral6;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral1;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral2;
        protected Microsoft.SharePoint.WebControls.InputFormCheckBoxListValidator validatechkSearchFields;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral7;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral8;
        protected Microsoft.SharePoint.WebControls.InputFormRequiredFieldValidator validatetxtTargetLookupColumnName;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral3;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral4;
        protected Microsoft.SharePoint.WebControls.InputFormCheckBoxListValidator validatechkSearchFieldsTarget;

        /// <summary>
        /// Reopens the chosen web from the current site collection, refills the list drop-down with
        /// every list of that web, then calls the list handler directly so that the field
        /// drop-down, search checklist and target warnings follow the list that is now selected.
        /// </summary>
        protected void ddlCrossSiteLookupFieldTargetWeb_Changed(object sender, EventArgs e)
        {
            // Values are braced GUID strings written by AddListToDropDown or InitializeWithField;
            // an empty selection makes this constructor throw FormatException.
            Guid targetWeb = new Guid(ddlCrossSiteLookupFieldTargetWeb.SelectedValue);
            using (SPWeb oWeb = SPContext.Current.Site.AllWebs[targetWeb])
            {
                PopulateShowListDropDown(ddlCrossSiteLookupFieldTargetList, oWeb);
            }

            // The list handler ignores its EventArgs, so null can be passed.
            ddlCrossSiteLookupFieldTargetList_Changed(ddlCrossSiteLookupFieldTargetList, null);
        }

        /// <summary>
        /// Reads both the web and list drop-downs, so it depends on the web handler or the initial
        /// fill having populated them first.
        /// </summary>
        protected void ddlCrossSiteLookupFieldTargetList_Changed(object sender, EventArgs e)
        {
            Guid targetWeb = new Guid(ddlCrossSiteLookupFieldTargetWeb.SelectedValue);
            using (SPWeb oWeb = SPContext.Current.Site.AllWebs[targetWeb])
            {
                SPList targetWebList = oWeb.Lists[new Guid(ddlCrossSiteLookupFieldTargetList.SelectedValue)];
                // The owner id comes from the List query-string parameter through OwnerListId; no
                // field is preselected.
                PopulateShowFieldDropDown(ddlCrossSiteLookupFieldTargetField, targetWebList, this.OwnerListId, null);
                WebControlsCustom.DualListItemsEditor.PopulateShowSearchFieldCheckList(chkSearchFields, ddlCrossSiteLookupFieldTargetField, targetWebList);
                // The three target-side warnings appear only when the chosen lookup list is a
                // document library.
                spanDocLibWarningTarget.Visible = (targetWebList.BaseType == SPBaseType.DocumentLibrary);
                spanLengthWarningTarget.Visible = (targetWebList.BaseType == SPBaseType.DocumentLibrary);
                cbxUnlimitedLengthInDocLibTarget.Visible = (targetWebList.BaseType == SPBaseType.DocumentLibrary);
                Page.SetFocus(ddlCrossSiteLookupFieldTargetList);
            }
        }

        /// <summary>
        /// Enables the multi-value and unlimited-length checkboxes only when the chosen display
        /// field is not itself an SPFieldLookup, and disables them when no lookup list can be
        /// resolved.
        /// </summary>
        protected void ddlCrossSiteLookupFieldTargetField_Changed(object sender, EventArgs e)
        {
            // Set DLC check boxes status.

            // variables to store Lookup Site URL , Lookup List , Lookup Field,
            // and Lookup Web ID.
            Guid lookupWebId = Guid.Empty;

            // When the web drop-down is hidden or empty, as it is for an existing field, the
            // stored LookupWebId is used instead, which requires _currentLookupField to be set.
            if (!string.IsNullOrEmpty(ddlCrossSiteLookupFieldTargetWeb.SelectedValue))
            {
                //Get Web
                lookupWebId = new Guid(ddlCrossSiteLookupFieldTargetWeb.SelectedValue);
            }
            else
            {
                lookupWebId = _currentLookupField.LookupWebId;
            }

            using (SPWeb lookupWeb = SPContext.Current.Site.AllWebs[lookupWebId])
            {
                string sLookupList = null;
                if (!string.IsNullOrEmpty(ddlCrossSiteLookupFieldTargetList.SelectedValue))
                {
                    sLookupList = ddlCrossSiteLookupFieldTargetList.SelectedValue;
                }
                else
                {
                    sLookupList = _currentLookupField.LookupList;
                }

                Guid lookupListId = Guid.Empty;
                SPList lookupList = null;
                // An empty list id falls back to the LookupList property, which can return null
                // for "Docs" lists or when the stored list cannot be opened.
                if (!string.IsNullOrEmpty(sLookupList))
                {
                    lookupList = lookupWeb.Lists[new Guid(sLookupList)];
                }
                else
                {
                    lookupList = this.LookupList;
                }

                if (lookupList == null)
                {
                    cbxAllowMultiValue.Enabled = false;
                    cbxUnlimitedLengthInDocLib.Enabled = false;
                }
                else
                {
                    // The drop-down values are internal field names, so the selected field is
                    // looked up by internal name.
                    SPFieldLookup curLookupField = (lookupList.Fields.GetFieldByInternalName(
                                                            ddlCrossSiteLookupFieldTargetField.SelectedValue)) as SPFieldLookup;
                    if (curLookupField == null)
                    {
                        cbxAllowMultiValue.Enabled = true;
                        cbxUnlimitedLengthInDocLib.Enabled = true;
                    }
                    else
                    {
                        cbxAllowMultiValue.Enabled = false;
                        cbxUnlimitedLengthInDocLib.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches all reverse-field controls together; turning CausesValidation off stops the
        /// name box from triggering validation while no reverse column is wanted.
        /// </summary>
        protected void chkCreateReverseField_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCreateReverseField.Checked)
            {
                txtTargetLookupColumnName.CausesValidation = true;
                txtTargetLookupColumnName.Enabled = true;
                ddlCrossSiteLookupFieldTargetFieldTarget.Enabled = true;
                ddlDefaultRowsTarget.Enabled = true;
                ddlSearchLimitTarget.Enabled = true;
                cbxAllowMultiValueTarget.Enabled = true;
                cbxUnlimitedLengthInDocLibTarget.Enabled = true;
                chkSearchFieldsTarget.Enabled = true;
            }
            else
            {
                txtTargetLookupColumnName.CausesValidation = false;
                txtTargetLookupColumnName.Enabled = false;
                ddlCrossSiteLookupFieldTargetFieldTarget.Enabled = false;
                ddlDefaultRowsTarget.Enabled = false;
                ddlSearchLimitTarget.Enabled = false;
                cbxAllowMultiValueTarget.Enabled = false;
                cbxUnlimitedLengthInDocLibTarget.Enabled = false;
                chkSearchFieldsTarget.Enabled = false;
            }
        }

        #region MethodReplacement  PopulateShowSearchFieldCheckList

        /// <summary>
        /// Copies every drop-down item's text and value into fresh checklist items, all unchecked;
        /// for example, a drop-down with three fields yields three unchecked boxes.
        /// </summary>
        internal static void PopulateShowSearchFieldCheckList(System.Web.UI.WebControls.CheckBoxList chk, System.Web.UI.WebControls.DropDownList ddl)
        {
            chk.Items.Clear();
            foreach (ListItem item in ddl.Items)
            {
                ListItem addItem = new ListItem();
                addItem.Text = item.Text;
                addItem.Value = item.Value;
                chk.Items.Add(addItem);
            }
        }

        /// <summary>
        /// Builds the checklist from the list's own fields filtered by IsFieldSearchable, not from
        /// the items of a drop-down.
        /// </summary>
        internal static void PopulateShowSearchFieldCheckList(System.Web.UI.WebControls.CheckBoxList chk, System.Web.UI.WebControls.DropDownList ddl, SPList list)
        {
            chk.Items.Clear();
            foreach (SPField field in list.Fields)
            {
                if (IsFieldSearchable(field))
                {
                    ListItem addItem2 = new ListItem();
                    // The caption is the title followed by a space and the field's AuthoringInfo.
                    addItem2.Text = field.Title + " " + field.AuthoringInfo;
                    // Internal names are what OnSaveChange stores in SearchFields and what
                    // InitializeWithField matches with FindByValue.
                    addItem2.Value = field.InternalName;
                    chk.Items.Add(addItem2);
                }
            }
        }
	
    	/// <summary>
    	/// Hidden fields are rejected first; among visible fields only the simple value types below
    	/// and Lookup qualify, plus Calculated fields whose output type is Text.
    	/// </summary>
    	internal static bool IsFieldSearchable(SPField field)
        {
            if (field.Hidden)
            {
                return false;
            }
            if ( (field.Id != SPBuiltInFieldId.FileLeafRef)
                 && (field.Hidden)
                )
            {
                return false;
            }

            // Any other type, such as Note or Computed, falls through to false.
            if (
                field.Type == SPFieldType.Counter ||
                field.Type == SPFieldType.Boolean ||
                field.Type == SPFieldType.Integer ||
                field.Type == SPFieldType.Currency ||
                field.Type == SPFieldType.DateTime ||
                field.Type == SPFieldType.Number ||
                field.Type == SPFieldType.Text ||
                field.Type == SPFieldType.URL ||
                field.Type == SPFieldType.User ||
                field.Type == SPFieldType.Choice ||
                field.Type == SPFieldType.MultiChoice
                ||
                field.Type == SPFieldType.Lookup
                )
            {
                return true;
            }
            else if (field.Type == SPFieldType.Calculated)
            {
                // A Type of Calculated is taken to mean the object is an SPFieldCalculated; if it
                // were not, this cast would throw InvalidCastException.
                SPFieldCalculated calc = (SPFieldCalculated) field;
                // For example, a visible calculated field with Number output is rejected, while
                // one with Text output is accepted.
                if (calc.OutputType == SPFieldType.Text)
                {
                    return true;
                }
            }

            return false;
        }
	
        /// <summary>
        /// Clears and then adds every list of the web, hidden ones included, unlike the first fill
        /// in InitializeWithField, which skips hidden and untitled lists.
        /// </summary>
        internal static void PopulateShowListDropDown(System.Web.UI.WebControls.DropDownList ddl, SPWeb web)
        {
            ddl.Items.Clear();
            foreach (SPList list in web.Lists)
            {
                AddListToDropDown(ddl, list);
            }
        }

        /// <summary>
        /// Calls the non-public static PopulateShowFieldDropDown of SharePoint's LookupFieldEditor
        /// through reflection, passing null for its trailing string array argument.
        /// </summary>
        internal static void PopulateShowFieldDropDown(System.Web.UI.WebControls.DropDownList ddl, SPList list, Guid ownerListId, string selectedField)
        {
            Type t = typeof(Microsoft.SharePoint.ApplicationPages.LookupFieldEditor);
            // GetMethod returns null when no method with exactly this name, binding and parameter
            // list exists, in which case the following Invoke throws NullReferenceException.
            MethodInfo mi = t.GetMethod("PopulateShowFieldDropDown", BindingFlags.Static | BindingFlags.NonPublic, null, new Type[] {typeof(DropDownList), typeof(SPList), typeof(Guid), typeof(string), typeof(string[])}, null);
            object result = mi.Invoke(null, new object[] {ddl, list, ownerListId, selectedField, null});
        }

        internal static void AddListToDropDown(DropDownList ddl, SPList list)
        {
            ListItem addItem = new ListItem();
            addItem.Text = list.Title;
            // The "B" format yields a GUID wrapped in braces, which new Guid parses back in the
            // handlers and in OnSaveChange.
            addItem.Value = list.ID.ToString("B");
            ddl.Items.Add(addItem);
        }

        #endregion

        /// <summary>
        /// Writes the control values into the field: existing fields keep their web and list and
        /// can only change the display field, while new fields take web and list from the
        /// drop-downs; shared settings, search fields and reverse-field settings follow.
        /// </summary>
        public void OnSaveChange(SPField field, bool bNewField)
        {
            SPFieldDualListItem lookupField = field as SPFieldDualListItem;
            // Declared outside the try so the finally block can close whichever web either branch
            // opened.
            SPWeb web = null;
            try
            {
            if (!bNewField)
            {
                // Uses the web stored on the field, so InitializeWithField must have run earlier
                // in the request to set _currentLookupField.
                web = SPContext.Current.Site.AllWebs[_currentLookupField.LookupWebId];
                if (!string.IsNullOrEmpty(ddlCrossSiteLookupFieldTargetField.SelectedValue))
                {
                    // An empty selection leaves the stored display field unchanged.
                    lookupField.LookupField = ddlCrossSiteLookupFieldTargetField.SelectedValue;
                }
                lookupField.IsNew = false;
            }
            else
            {
                Guid lookupWebId = new Guid(ddlCrossSiteLookupFieldTargetWeb.SelectedValue);
                // The web drop-down must hold a value here; an empty one makes the Guid
                // constructor throw FormatException.
                web = SPContext.Current.Site.AllWebs[lookupWebId]; 
                
                // The list id is stored as the braced GUID string taken from the drop-down.
                lookupField.LookupList = this.ddlCrossSiteLookupFieldTargetList.SelectedValue;
                lookupField.LookupWebId = lookupWebId;

                if (!string.IsNullOrEmpty(ddlCrossSiteLookupFieldTargetField.SelectedValue))
                {
                    lookupField.LookupField = ddlCrossSiteLookupFieldTargetField.SelectedValue;
                }
                else
                {
                    lookupField.LookupWebId = web.ID;
                }

                lookupField.IsNew = true;
            }

            lookupField.AllowMultipleValues = this.cbxAllowMultiValue.Checked;
            lookupField.UnlimitedLengthInDocumentLibrary = this.cbxUnlimitedLengthInDocLib.Checked;

            // Stays Guid.Empty when LookupList is null (ArgumentNullException) or not a GUID, such
            // as "Self" or "UserInfo" (FormatException); either case then turns CountRelated off
            // below.
            Guid guidLkSelectedList = Guid.Empty;
            try
            {
                guidLkSelectedList = new Guid(lookupField.LookupList);
            }
            catch (FormatException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            // if the list is empty or the field is empty, disable count relations

            if (!string.IsNullOrEmpty(lookupField.LookupList) &&
                !string.IsNullOrEmpty(lookupField.LookupField) &&
                lookupField.LookupWebId == web.ID &&
                guidLkSelectedList != Guid.Empty)
            {
                // check that the lookup list still exists.
                SPList testList = web.Lists.GetList(guidLkSelectedList, false);
                // GetList with throwError false returns null for a missing list, which is then
                // reported with the localized LookupListDeleted message.
                if (testList == null)
                {
                    throw new SPException(SPResource.GetString("LookupListDeleted"));
                }
            }
            else
            {
                // For example, a LookupList of "Self" fails the GUID parse, so CountRelated is
                // cleared even for an existing field.
                lookupField.CountRelated = false;
            }

            // grab all the check boxes selected and insert them into our list.
            List<string> searchFields = new List<string>();
            // Only checked boxes are kept, stored as internal field names in checklist order.
            foreach (ListItem item in this.chkSearchFields.Items)
            {
                if (item.Selected)
                {
                    searchFields.Add(item.Value);
                }
            }

            lookupField.SearchFields = searchFields;

            // int.Parse throws FormatException if a drop-down's selected value is not numeric.
            lookupField.SearchLimit = int.Parse(this.ddlSearchLimit.SelectedValue);
            lookupField.DefaultRows = int.Parse(this.ddlDefaultRows.SelectedValue);

            // Records the id of the list that owns the field being edited.
            lookupField.ListIdOnWhichFieldIsAdded = field.ParentList.ID;

            // When the reverse checkbox is unchecked, the Target properties on the field object
            // are left as they were.
            if (chkCreateReverseField.Checked)
            {
                // for the target field

                List<string> targetSearchFields = new List<string>();

                foreach (ListItem item in this.chkSearchFieldsTarget.Items)
                {
                    if (item.Selected)
                    {
                        targetSearchFields.Add(item.Value);
                    }
                }

                lookupField.ReverseFieldName = this.txtTargetLookupColumnName.Text;
                lookupField.TargetLookupField = this.ddlCrossSiteLookupFieldTargetFieldTarget.SelectedValue;
                lookupField.TargetAllowMultipleValues = this.cbxAllowMultiValueTarget.Checked;
                lookupField.TargetUnlimitedLengthInDocumentLibrary = this.cbxUnlimitedLengthInDocLibTarget.Checked;
                lookupField.TargetSearchFields = targetSearchFields;
                lookupField.TargetSearchLimit = int.Parse(this.ddlSearchLimitTarget.SelectedValue);
                lookupField.TargetDefaultRows = int.Parse(this.ddlDefaultRowsTarget.SelectedValue);
            }

            }
            finally
            {
                // Runs even when the deleted-list SPException or a parse error leaves the method
                // early.
                if (web != null)
                {
                    web.Close();
                }
            }
        }

        /// <summary>
        /// On the first load, an existing field shows its web and list as read-only labels and
        /// restores its stored settings; a new field gets web and list drop-downs filled from the
        /// current site collection. Both paths then set the document-library warnings.
        /// </summary>
        public void InitializeWithField(SPField field)
        {
            SPWeb rootWeb = null;
            SPList lookupList = null;
            SPWeb web = SPContext.Current.Web;

            // Save the field locally
            _currentLookupField = field as SPFieldDualListItem;

            // Returning before filling keeps the posted selections; refilling here would reset
            // what the user chose.
            if ( this.Page.IsPostBack )
            {
                return;
            }

            if (field != null)
            {
                // Opens the stored site URL as a separate SPSite; the stored LookupList must parse
                // as a GUID for the list lookup to succeed.
                using (SPSite site = new SPSite( _currentLookupField.LookupSiteURL))
                {
                    using (rootWeb = site.AllWebs[_currentLookupField.LookupWebId])
                    {
                        lookupList = rootWeb.Lists[new Guid(_currentLookupField.LookupList)];

                        lblCrossSiteLookupFieldTargetListTitle.Visible = true;
                        lblCrossSiteLookupFieldTargetWeb.Visible = true;
                        // Hiding the web drop-down leaves its SelectedValue empty on later
                        // postbacks, which makes WebId and the field handler fall back to the
                        // stored LookupWebId.
                        ddlCrossSiteLookupFieldTargetWeb.Visible = false;

                        string sListId = _currentLookupField.LookupList;
                        string sFieldName = _currentLookupField.LookupField;

                        if (lookupList != null)
                        {
                            lblCrossSiteLookupFieldTargetListTitle.Text = SPHttpUtility.HtmlEncode(lookupList.Title);
                            lblCrossSiteLookupFieldTargetWeb.Text = SPHttpUtility.HtmlEncode(rootWeb.Title);
                            // Preselects the stored display field by its internal name.
                            PopulateShowFieldDropDown(ddlCrossSiteLookupFieldTargetField, lookupList, this.OwnerListId, sFieldName);
                            WebControlsCustom.DualListItemsEditor.PopulateShowSearchFieldCheckList(chkSearchFields, ddlCrossSiteLookupFieldTargetField, lookupList);
                        }
                        else
                        {
                            // Without a list, the field name is shown as a label instead of the
                            // drop-down, and the checklist is filled from that drop-down's items.
                            lblCrossSiteLookupFieldTargetListTitle.Text = SPHttpUtility.HtmlEncode(sListId);
                            lblCrossSiteLookupFieldTargetListTitle.Visible = false;
                            lblCrossSiteLookupFieldTargetField.Text = SPHttpUtility.HtmlEncode(sFieldName);
                            lblCrossSiteLookupFieldTargetField.Visible = true;
                            ddlCrossSiteLookupFieldTargetField.Visible = false;
                            WebControlsCustom.DualListItemsEditor.PopulateShowSearchFieldCheckList(chkSearchFields, ddlCrossSiteLookupFieldTargetField);
                        }
                    }
                }

                List<string> searchFields = _currentLookupField.SearchFields;
                // Stored names that no longer appear in the checklist are skipped.
                foreach (string searchFieldId in searchFields)
                {
                    ListItem li = chkSearchFields.Items.FindByValue(searchFieldId);
                    if (li != null)
                    {
                        li.Selected = true;
                    }
                }

                // Setting SelectedValue to a value not in the drop-down throws
                // ArgumentOutOfRangeException, so stored limits must match the markup's options.
                ddlSearchLimit.SelectedValue = _currentLookupField.SearchLimit.ToString();
                ddlDefaultRows.SelectedValue = _currentLookupField.DefaultRows.ToString();

                cbxAllowMultiValue.Checked = _currentLookupField.AllowMultipleValues;
                cbxUnlimitedLengthInDocLib.Checked = _currentLookupField.UnlimitedLengthInDocumentLibrary;

                // disable the allow multi-values checkbox if it's already been 
                // multiplexed , since we can't change that status after the lookup has
                // multiplexed.
                cbxAllowMultiValue.Enabled = !_currentLookupField.CountRelated;

                // The reverse side offers fields of the current list, with the stored lookup list
                // id passed as the owner id.
                PopulateShowFieldDropDown(this.ddlCrossSiteLookupFieldTargetFieldTarget, SPContext.Current.List, new Guid(this._currentLookupField.LookupList), null);
                WebControlsCustom.DualListItemsEditor.PopulateShowSearchFieldCheckList(chkSearchFieldsTarget, ddlCrossSiteLookupFieldTargetFieldTarget, SPContext.Current.List);

                // A stored reverse name means the reverse column already exists, so the checkbox
                // and name are locked and its settings are restored.
                if (!string.IsNullOrEmpty(_currentLookupField.ReverseFieldName))
                {
                    chkCreateReverseField.Checked = true;
                    chkCreateReverseField.Enabled = false;
                    txtTargetLookupColumnName.Text = _currentLookupField.ReverseFieldName;
                    txtTargetLookupColumnName.Enabled = false;

                    ListItem targetFieldItem = this.ddlCrossSiteLookupFieldTargetFieldTarget.Items.FindByValue(_currentLookupField.TargetLookupField);
                    if (targetFieldItem != null)
                    {
                        targetFieldItem.Selected = true;
                    }

                    List<string> targetSearchFields = _currentLookupField.TargetSearchFields;
                    foreach (string searchFieldId in targetSearchFields)
                    {
                        ListItem li = this.chkSearchFieldsTarget.Items.FindByValue(searchFieldId);
                        if (li != null)
                        {
                            li.Selected = true;
                        }
                    }

                    ddlSearchLimitTarget.SelectedValue = _currentLookupField.TargetSearchLimit.ToString();
                    ddlDefaultRowsTarget.SelectedValue = _currentLookupField.TargetDefaultRows.ToString();

                    this.cbxAllowMultiValueTarget.Checked = _currentLookupField.TargetAllowMultipleValues;
                    this.cbxUnlimitedLengthInDocLibTarget.Checked = _currentLookupField.TargetUnlimitedLengthInDocumentLibrary;

                    // WebId resolves to the stored LookupWebId here because the web drop-down is
                    // hidden for existing fields.
                    using (SPWeb rootWebTarget = SPContext.Current.Site.OpenWeb(WebId))
                    {
                        SPList lookupListTarget = rootWebTarget.Lists[new Guid(_currentLookupField.LookupList)];
                        // The reverse column is found by its internal name on the lookup list; if
                        // it is missing or not a lookup field, the as-cast yields null and the
                        // next line throws NullReferenceException.
                        SPFieldLookup reverseLookupField = lookupListTarget.Fields.GetFieldByInternalName(this._currentLookupField.InternalReverseFieldName) as SPFieldLookup;
                        this.cbxAllowMultiValueTarget.Enabled =
                            !reverseLookupField.CountRelated;
                    }
                }
                else
                {
                    // Same disabled state that chkCreateReverseField_CheckedChanged sets when the
                    // box is unchecked.
                    txtTargetLookupColumnName.CausesValidation = false;
                    txtTargetLookupColumnName.Enabled = false;
                    this.ddlCrossSiteLookupFieldTargetFieldTarget.Enabled = false;
                    this.ddlDefaultRowsTarget.Enabled = false;
                    this.ddlSearchLimitTarget.Enabled = false;
                    this.cbxAllowMultiValueTarget.Enabled = false;
                    this.cbxUnlimitedLengthInDocLibTarget.Enabled = false;
                    this.chkSearchFieldsTarget.Enabled = false;
                }
            }
            else // new field edit
            {
                // Turning the site's CatchAccessDeniedException off makes access errors while
                // enumerating webs surface as exceptions instead of SharePoint's access-denied
                // handling.
                this.lblCrossSiteLookupFieldTargetWeb.Visible = true;
                // turn Catch Access Denied off
                SPContext.Current.Site.CatchAccessDeniedException = false;

                // Each web opened by this enumeration is disposed once its title and braced id
                // have been copied into the drop-down.
                foreach (SPWeb parentWeb in SPContext.Current.Site.AllWebs)
                {
                    ListItem item = new ListItem(parentWeb.Title, parentWeb.ID.ToString("B"));
                    this.ddlCrossSiteLookupFieldTargetWeb.Items.Add(item);
                    parentWeb.Dispose();
                }

                this.ddlCrossSiteLookupFieldTargetList.Visible = true;

                // A DropDownList reports its first item as selected when none is chosen, so the
                // first enumerated web becomes the default.
                rootWeb = SPContext.Current.Site.AllWebs[new Guid(ddlCrossSiteLookupFieldTargetWeb.SelectedValue)];
                foreach (SPList list in rootWeb.Lists)
                {
                    // Hidden and untitled lists are not offered.
                    if (!list.Hidden && !string.IsNullOrEmpty(list.Title))
                    {
                        ListItem item = new ListItem();
                        item.Value = list.ID.ToString("B");
                        item.Text = list.Title;
                        this.ddlCrossSiteLookupFieldTargetList.Items.Add(item);
                    }
                }

                // SelectedIndex is negative only when no list was added; the method then sets the
                // forward warnings, closes the web and returns, skipping the field, reverse-field
                // and final warning setup.
                if (this.ddlCrossSiteLookupFieldTargetList.SelectedIndex < 0)
                {
                    if (SPContext.Current.List != null)
                    {
                        spanDocLibWarning.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
                        spanLengthWarning.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
                        cbxUnlimitedLengthInDocLib.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
                    }

                    if (rootWeb != null)
                    {
                        rootWeb.Close();
                    }
                    return;
                }

                // The value UserInfo selects the site user information list; any other value is
                // parsed as a list GUID.
                if (this.ddlCrossSiteLookupFieldTargetList.SelectedValue == "UserInfo")
                {
                    lookupList = web.SiteUserInfoList;
                }
                else
                {
                    lookupList = rootWeb.Lists[new Guid(this.ddlCrossSiteLookupFieldTargetList.SelectedValue)];
                }

                // Preselects the Title field of the lookup list.
                PopulateShowFieldDropDown(ddlCrossSiteLookupFieldTargetField, lookupList, OwnerListId, "Title");

                cbxAllowMultiValue.Checked = false;
                // The checkbox click calls the client-side UpdateDocLibWarning function.
                cbxAllowMultiValue.Attributes["onClick"] = "UpdateDocLibWarning();";
                cbxUnlimitedLengthInDocLib.Checked = false;
                // The search checklist mirrors the field drop-down filled just above.
                PopulateShowSearchFieldCheckList(chkSearchFields, ddlCrossSiteLookupFieldTargetField); 
                // The reverse side lists fields of the current list, with the chosen lookup list's
                // id as owner.
                PopulateShowFieldDropDown(ddlCrossSiteLookupFieldTargetFieldTarget, SPContext.Current.List, lookupList.ID, null);
                PopulateShowSearchFieldCheckList(chkSearchFieldsTarget, ddlCrossSiteLookupFieldTargetFieldTarget, SPContext.Current.List);

                // New fields default to creating a reverse column, with an empty name for the user
                // to fill in.
                chkCreateReverseField.Checked = true;
                txtTargetLookupColumnName.Text = string.Empty;
                this.cbxAllowMultiValueTarget.Checked = false;
                this.cbxAllowMultiValueTarget.Attributes["onClick"] = "UpdateDocLibWarningTarget();";
                this.cbxUnlimitedLengthInDocLibTarget.Checked = false;
            }

            // Reached by both branches except the early return; the forward warnings show only
            // when the current list is a document library.
            if (SPContext.Current.List != null)
            {
                spanDocLibWarning.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
                spanLengthWarning.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
                cbxUnlimitedLengthInDocLib.Visible = (SPContext.Current.List.BaseType == SPBaseType.DocumentLibrary);
            }

            // For a new field _currentLookupField is null, so WebId is empty and the target
            // warnings are hidden.
            if ((this.WebId != Guid.Empty) && (LookupList != null))
            {
                using (SPWeb currentWeb = SPContext.Current.Site.OpenWeb(this.WebId))
                {
                    SPList targetLookupedItemList = LookupList;
                    spanDocLibWarningTarget.Visible = (targetLookupedItemList.BaseType == SPBaseType.DocumentLibrary);
                    spanLengthWarningTarget.Visible = (targetLookupedItemList.BaseType == SPBaseType.DocumentLibrary);
                    cbxUnlimitedLengthInDocLibTarget.Visible = (targetLookupedItemList.BaseType == SPBaseType.DocumentLibrary);
                }
            }
            else
            {
                spanDocLibWarningTarget.Visible = false;
                spanLengthWarningTarget.Visible = false;
                cbxUnlimitedLengthInDocLibTarget.Visible = false;
            }

            // Closes the web taken from AllWebs in the new-field branch.
            if (rootWeb != null)
            {
                rootWeb.Close();
            }
        }

        /// <summary>
        /// Reads the List query-string parameter: it returns Guid.Empty when the parameter is
        /// absent and throws FormatException when it is not a GUID.
        /// </summary>
        protected Guid OwnerListId
        {
            get
            {
                string sId = Request.QueryString.Get("List");
                if (string.IsNullOrEmpty(sId))
                    return Guid.Empty;
                return new Guid(sId);
            }
        }

        /// <summary>
        /// Gets a value that specifies whether the user-defined type of <see cref="T:Microsoft.SharePoint.WebControls.IFieldEditor" /> 
        /// forms a new section on the Web page.
        /// </summary>
        /// <returns>true if the user-defined type of <see cref="T:Microsoft.SharePoint.WebControls.IFieldEditor" /> 
        /// forms a new section on the Web page; otherwise, false.
        /// The default is true.</returns>
        public bool DisplayAsNewSection
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns Guid.Empty when no field is stored. Otherwise both branches yield the stored
        /// LookupWebId: if the drop-down selects web A while the field stores B, B is returned. The
        /// selected web is still opened, so an invalid selection throws.
        /// </summary>
        private Guid WebId
        {
            get
            {
                if (_currentLookupField == null)
                {
                    return System.Guid.Empty;
                }
                else
                {
                    Guid lookupWebId = Guid.Empty;

                    if (string.IsNullOrEmpty(this.ddlCrossSiteLookupFieldTargetWeb.SelectedValue))
                    {
                        lookupWebId = this._currentLookupField.LookupWebId;
                    }
                    else
                    {
                        lookupWebId = new Guid(this.ddlCrossSiteLookupFieldTargetWeb.SelectedValue);

                        using (SPWeb lookupWeb = SPContext.Current.Site.OpenWeb(lookupWebId))
                        {
                            if (lookupWeb.ID == _currentLookupField.LookupWebId)
                            {
                                lookupWebId = lookupWeb.ID;
                            }
                            else
                            {
                                lookupWebId = _currentLookupField.LookupWebId;
                            }
                        }
                    }

                    return lookupWebId;
                }
            }
        }

        /// <summary>
        /// Resolves the stored list by its special values: "UserInfo" gives the lookup web's user
        /// information list, "Docs" gives null, "Self" gives the current list, and any other value
        /// is opened as a GUID in the WebId web.
        /// </summary>
        private SPList LookupList
        {
            get
            {
                if (this._currentLookupField == null)
                {
                    return null;
                }

                SPList lookupList = null;
                bool old = false;

                if (this._currentLookupField.LookupList != "UserInfo")
                {
                    if (this._currentLookupField.LookupList != "Docs")
                    {
                        if (this._currentLookupField.LookupList == "Self")
                        {
                            return SPContext.Current.List;
                        }

                        try
                        {
                            // The static access-denied flag is saved and restored in finally, so
                            // it returns to its old value even when the lookup fails.
                            old = SPSecurity.CatchAccessDeniedException;
                            SPSecurity.CatchAccessDeniedException = false;
                            using (SPWeb lookupWeb = SPContext.Current.Site.OpenWeb(this.WebId))
                            {
                                lookupList = lookupWeb.Lists[new Guid(this._currentLookupField.LookupList)];
                            }
                        }
                        catch (FormatException)
                        {
                        }
                        catch (SPException)
                        {
                        }
                        finally
                        {
                            SPSecurity.CatchAccessDeniedException = old;
                        }
                    }
                    else    // otherwise, there's no list to check relationships against!
                    {
                        return null;
                    }
                }
                else
                {
                    // if the list is userinfo ,  use the userinfo list
                    using (SPWeb lookupWeb = SPContext.Current.Site.AllWebs[this.WebId])
                    {
                        lookupList = lookupWeb.SiteUserInfoList;
                    }
                    return lookupList;
                }

                return lookupList;
            }
        }
    }
}
