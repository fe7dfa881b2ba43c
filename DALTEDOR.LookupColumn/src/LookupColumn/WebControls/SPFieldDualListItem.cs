/*
 * Defines a lookup field type that stores its picker settings as attributes in the field schema
 * and keeps a twin field on the lookup list in step with itself. The regular properties (search
 * and show fields, limit, default rows) apply to this field; the Target* properties hold the same
 * settings for the twin. When the field is added to the list recorded in
 * ListIdOnWhichFieldIsAdded, OnAdded runs Added with elevated rights. Added creates the twin under
 * ReverseFieldName with both sets swapped and registers DualCrossSiteLookupEventReceiver for item
 * adds and updates on both lists. OnUpdated pushes changed settings to the twin the same way, and
 * OnDeleting removes the twin and, once no other field of this class remains, the receivers.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace DALTEDOR.LookupColumn.WebControls
{
    public class SPFieldDualListItem : SPFieldLookup
    {
        /// <summary>
        /// Used when SearchLimit or TargetSearchLimit is unset or not an integer.
        /// </summary>
        public const int DEFAULT_SEARCH_LIMIT = 200;
        /// <summary>
        /// Fallbacks for DefaultRows and TargetDefaultRows, picked by whether multiple values are
        /// allowed.
        /// </summary>
        public const int DEFAULT_DEFAULT_ROWS_SINGLE = 1;
        public const int DEFAULT_DEFAULT_ROWS_MULTI = 3;
        public const string FIELD_TYPE = "SPFieldDualListItem";
        /// <summary>
        /// Set as soon as a callback starts its work, so any later callback on the same instance
        /// returns at once.
        /// </summary>
        private bool _callbackDone;
        /// <summary>
        /// Held only in memory, never written to the schema; when empty, LookupSiteURL falls back
        /// to the parent list's site URL.
        /// </summary>
        private string _LookupSiteURL;
        /// <summary>
        /// Script that JSLink returns only for the Invalid form mode.
        /// </summary>
        private const string JSLinkUrl = "/_layouts/15/DALTEDOR.LookupColumn/lookup.js";

        #region Constructors
        /// <summary>
        /// Used when an existing field is loaded from a collection by name; Added uses the
        /// three-argument constructor to create the twin.
        /// </summary>
        public SPFieldDualListItem(SPFieldCollection fields, string fieldName)
            : base(fields, fieldName)
        {
        }

        public SPFieldDualListItem(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
            _callbackDone = false;
        }
        #endregion

        #region Properties
        public override bool AllowMultipleValues
        {
            get
            {
                return base.AllowMultipleValues;
            }
            set
            {
                // Acts only on a real change. The base setter may rewrite the schema Type
                // attribute, so Type is set back to FIELD_TYPE to keep the field of this class.
                if (base.AllowMultipleValues != value)
                {
                    base.AllowMultipleValues = value;
                    this.SetFieldAttribute("Type", FIELD_TYPE);
                }
            }
        }

        public override BaseFieldControl FieldRenderingControl
        {
            get
            {
                // A new DualListItemsControl is created on every read, bound to this field by
                // internal name.
                BaseFieldControl fieldControl = new DualListItemsControl();
                fieldControl.FieldName = this.InternalName;
                return fieldControl;
            }
        }

        /// <summary>
        /// Gets or sets the default number or rows for dual list items box
        /// Defaults: 1 for single-valued, 3 for multi-valued
        /// </summary>
        public int DefaultRows
        {
            get
            {
                // A missing or non-integer value falls back to 3 for multi-value fields and 1 for
                // single-value fields; any stored integer is returned as is, so "4" gives 4.
                string value = this.GetFieldAttribute("DefaultRows");
                if (string.IsNullOrEmpty(value))
                {
                    if (AllowMultipleValues)
                    {
                        return DEFAULT_DEFAULT_ROWS_MULTI;
                    }
                    else
                    {
                        return DEFAULT_DEFAULT_ROWS_SINGLE;
                    }
                }
                else
                {
                    int defaultRows = 0;

                    if (!int.TryParse(value, out defaultRows))
                    {
                        if (AllowMultipleValues)
                        {
                            defaultRows = DEFAULT_DEFAULT_ROWS_MULTI;
                        }
                        else
                        {
                            defaultRows = DEFAULT_DEFAULT_ROWS_SINGLE;
                        }
                    }

                    return defaultRows;
                }
            }
            set
            {
                // Only 1 to 5 is stored; 0 or 6 throws and leaves the attribute unchanged.
                if (value < 1 || value > 5)
                {
                    throw new ArgumentOutOfRangeException(
                        "value",
                        value,
                        "DefaultRows must be greater or equal 1 and lower or equal 5");
                }
                this.SetFieldAttribute("DefaultRows", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the default search limit for the dual list items box control
        /// Default: 200
        /// </summary>
        public int SearchLimit
        {
            get
            {
                // Unset or non-integer text gives 200; for example, "abc" returns
                // DEFAULT_SEARCH_LIMIT.
                string value = this.GetFieldAttribute("SearchLimit");
                if (string.IsNullOrEmpty(value))
                {
                    return DEFAULT_SEARCH_LIMIT;
                }
                else
                {
                    int searchLimit = 0;

                    if (!int.TryParse(value, out searchLimit))
                    {
                        searchLimit = DEFAULT_SEARCH_LIMIT;
                    }

                    return searchLimit;
                }
            }
            set
            {
                // Values below 1 throw, and the stored attribute stays as it was.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(
                        "value",
                        value,
                        "SearchLimit must be greater or equal 1");
                }

                this.SetFieldAttribute("SearchLimit", value.ToString());
            }
        }

        public List<string> SearchFields
        {
            get
            {
                List<string> unparsedLookupNames = new List<string>();

                // Stored as one comma-joined string; an unset attribute gives an empty list. Split
                // does not trim, so "Title, Code" gives "Title" and " Code".
                string unParsedValue = this.GetFieldAttribute("SearchFields");

                if (!string.IsNullOrEmpty(unParsedValue))
                {
                    unparsedLookupNames = new List<string>(unParsedValue.Split(new char[] { ',' }));
                }

                return unparsedLookupNames;
            }
            set
            {
                // An empty list throws; otherwise the names are joined with commas, so [Title,
                // Code] becomes "Title,Code". A name that contains a comma would come back as two
                // names.
                if (value.Count == 0)
                {
                    throw new ArgumentNullException("value", "Minimum one search field is required.");
                }

                StringBuilder sb = new StringBuilder();

                foreach (string s in value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }

                    sb.Append(s);
                }

                this.SetFieldAttribute("SearchFields", sb.ToString());
            }
        }

        public List<string> ShowFields
        {
            get
            {
                List<string> unparsedLookupNames = new List<string>();

                // Same comma-joined format as SearchFields, under its own attribute.
                string unParsedValue = this.GetFieldAttribute("ShowFields");

                if (!string.IsNullOrEmpty(unParsedValue))
                {
                    unparsedLookupNames = new List<string>(unParsedValue.Split(new char[] { ',' }));
                }

                return unparsedLookupNames;
            }
            set
            {
                // Same rules as the SearchFields setter.
                if (value.Count == 0)
                {
                    throw new ArgumentNullException("value", "Minimum one show field is required.");
                }

                StringBuilder sb = new StringBuilder();

                foreach (string s in value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }

                    sb.Append(s);
                }

                this.SetFieldAttribute("ShowFields", sb.ToString());
            }
        }

        public string ReverseFieldName
        {
            get
            {
                // Display name of the twin field. Added uses it as the new field's title, and an
                // empty value turns off creating, updating and deleting the twin.
                string value = this.GetFieldAttribute("ReverseFieldName");

                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                return value;
            }
            set
            {
                this.SetFieldAttribute("ReverseFieldName", value);
            }
        }

        public string InternalReverseFieldName
        {
            get
            {
                // Internal name of the twin, set by Added from what the lookup list's Fields.Add
                // returned; Updated and Deleting find the twin by it.
                string value = this.GetFieldAttribute("InternalReverseFieldName");

                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                return value;
            }
            set
            {
                this.SetFieldAttribute("InternalReverseFieldName", value);
            }
        }

        public string TargetLookupList
        {
            get
            {
                // This field's own list as a string; Added gives it to the twin as LookupList, so
                // the twin looks back at this list.
                return this.ParentList.ID.ToString();
            }
        }

        public Guid TargetLookupWebId
        {
            get
            {
                // Web of this field's list; it becomes the twin's LookupWebId.
                return this.ParentList.ParentWeb.ID;
            }
        }

        public string TargetLookupField
        {
            get
            {
                // Field of this list that the twin displays; it becomes the twin's LookupField,
                // while this field's LookupField becomes the twin's TargetLookupField.
                string value = this.GetFieldAttribute("TargetLookupField");

                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                return value;
            }
            set
            {
                this.SetFieldAttribute("TargetLookupField", value);
            }
        }

        public List<string> TargetSearchFields
        {
            get
            {
                List<string> unparsedLookupNames = new List<string>();

                // Search fields for the twin, in the same comma-joined format and under the same
                // setter rules as SearchFields.
                string unParsedValue = this.GetFieldAttribute("TargetSearchFields");

                if (!string.IsNullOrEmpty(unParsedValue))
                {
                    unparsedLookupNames = new List<string>(unParsedValue.Split(new char[] { ',' }));
                }

                return unparsedLookupNames;
            }
            set
            {
                if (value.Count == 0)
                {
                    throw new ArgumentNullException("value", "Minimum one search field is required.");
                }

                StringBuilder sb = new StringBuilder();

                foreach (string s in value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }

                    sb.Append(s);
                }

                this.SetFieldAttribute("TargetSearchFields", sb.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the default search limit for the dual list items box control
        /// Default: 200
        /// </summary>
        public int TargetSearchLimit
        {
            get
            {
                // Same default and lower bound as SearchLimit, stored separately for the twin.
                string value = this.GetFieldAttribute("TargetSearchLimit");
                if (string.IsNullOrEmpty(value))
                {
                    return DEFAULT_SEARCH_LIMIT;
                }
                else
                {
                    int searchLimit = 0;

                    if (!int.TryParse(value, out searchLimit))
                    {
                        searchLimit = DEFAULT_SEARCH_LIMIT;
                    }

                    return searchLimit;
                }
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(
                        "value",
                        value,
                        "TargetSearchLimit must be greater or equal 1");
                }

                this.SetFieldAttribute("TargetSearchLimit", value.ToString());
            }
        }

        public List<string> TargetShowFields
        {
            get
            {
                List<string> unparsedLookupNames = new List<string>();

                string unParsedValue = this.GetFieldAttribute("TargetShowFields");

                if (!string.IsNullOrEmpty(unParsedValue))
                {
                    unparsedLookupNames = new List<string>(unParsedValue.Split(new char[] { ',' }));
                }

                return unparsedLookupNames;
            }
            set
            {
                if (value.Count == 0)
                {
                    throw new ArgumentNullException("value", "Minimum one show field is required.");
                }

                StringBuilder sb = new StringBuilder();

                foreach (string s in value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }

                    sb.Append(s);
                }

                this.SetFieldAttribute("TargetShowFields", sb.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the default number or rows for dual list items box
        /// </summary>
        public int TargetDefaultRows
        {
            get
            {
                string value = this.GetFieldAttribute("TargetDefaultRows");
                if (string.IsNullOrEmpty(value))
                {
                    // The fallback depends on TargetAllowMultipleValues, not on this field's
                    // AllowMultipleValues.
                    if (this.TargetAllowMultipleValues)
                    {
                        return DEFAULT_DEFAULT_ROWS_MULTI;
                    }
                    else
                    {
                        return DEFAULT_DEFAULT_ROWS_SINGLE;
                    }
                }
                else
                {
                    int defaultRows = 0;

                    if (!int.TryParse(value, out defaultRows))
                    {
                        if (this.TargetAllowMultipleValues)
                        {
                            defaultRows = DEFAULT_DEFAULT_ROWS_MULTI;
                        }
                        else
                        {
                            defaultRows = DEFAULT_DEFAULT_ROWS_SINGLE;
                        }
                    }

                    return defaultRows;
                }
            }
            set
            {
                // Same 1 to 5 range as DefaultRows.
                if (value < 1 || value > 5)
                {
                    throw new ArgumentOutOfRangeException(
                        "value",
                        value,
                        "DefaultRows must be greater or equal 1 and lower or equal 5");
                }
                this.SetFieldAttribute("TargetDefaultRows", value.ToString());
            }
        }

        public bool TargetAllowMultipleValues
        {
            get
            {
                string value = this.GetFieldAttribute("TargetAllowMultipleValues");
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                else
                {
                    // Convert.ToBoolean accepts only "True" or "False", ignoring case and
                    // surrounding spaces; any other text throws FormatException. The setter writes
                    // one of those two words.
                    return System.Convert.ToBoolean(value);
                }
            }
            set
            {
                this.SetFieldAttribute("TargetAllowMultipleValues", value.ToString());
            }
        }

        public string LookupSiteURL
        {
            get
            {
                // An explicitly set URL wins; otherwise the site of this field's list is used to
                // open the lookup web.
                if (string.IsNullOrEmpty(_LookupSiteURL))
                    return this.ParentList.ParentWeb.Site.Url;
                else
                    return _LookupSiteURL;
            }
            set
            {
                _LookupSiteURL = value;
            }
        }

        public bool IsNew
        {
            get
            {
                // When true, OnUpdated does nothing.
                string value = this.GetFieldAttribute("IsNew");
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                else
                {
                    return System.Convert.ToBoolean(value);
                }
            }
            set
            {
                this.SetFieldAttribute("IsNew", value.ToString());
            }
        }

        public bool TargetUnlimitedLengthInDocumentLibrary
        {
            get
            {
                // Given to the twin as its UnlimitedLengthInDocumentLibrary in Added, while the
                // twin's own copy of this flag gets this field's value.
                string value = this.GetFieldAttribute("TargetUnlimitedLengthInDocumentLibrary");
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                else
                {
                    return System.Convert.ToBoolean(value);
                }
            }
            set
            {
                this.SetFieldAttribute("TargetUnlimitedLengthInDocumentLibrary", value.ToString());
            }
        }

        public Guid ListIdOnWhichFieldIsAdded
        {
            get
            {
                // Home list of the field; unset gives Guid.Empty, and malformed text makes the
                // Guid constructor throw. Added never sets it on the twin, so the twin's own
                // OnAdded and OnUpdated stop at the list check and do not echo changes back.
                string value = this.GetFieldAttribute("ListIdOnWhichFieldIsAdded");
                if (string.IsNullOrEmpty(value))
                {
                    return Guid.Empty;
                }
                else
                {
                    return new Guid(value);
                }
            }
            set
            {
                this.SetFieldAttribute("ListIdOnWhichFieldIsAdded", value.ToString());
            }
        }
        #endregion

        #region Event callbacks
        public override void OnAdded(SPAddFieldOptions op)
        {
            // Work happens only once per instance, only when the field sits on a list, and only on
            // its home list. _callbackDone is set before elevation, so a callback that the final
            // Update in Added raises on this instance returns at once.
            if (this._callbackDone)
            {
                return;
            }

            if (this.ParentList == null)
            {
                return;
            }
            if (this.ParentList.ID != this.ListIdOnWhichFieldIsAdded)
            {
                return;
            }

            this._callbackDone = true;

            // Added opens its own SPSite inside the elevated block, so the lookup web it writes to
            // is opened with elevated rights.
            SPSecurity.CodeToRunElevated elevatedMethod = new SPSecurity.CodeToRunElevated(this.Added);
            SPSecurity.RunWithElevatedPrivileges(elevatedMethod);
        }

        public override void OnUpdated()
        {
            if (this._callbackDone)
            {
                return;
            }

            if (this.ParentList == null)
            {
                return;
            }
            // Skips fields marked new, fields without a twin name and fields outside their home
            // list, so the twin is never the side that pushes settings.
            if (this.IsNew || string.IsNullOrEmpty(this.ReverseFieldName) || this.ParentList.ID != this.ListIdOnWhichFieldIsAdded)
            {
                return;
            }

            this._callbackDone = true;

            SPSecurity.CodeToRunElevated elevatedMethod = new SPSecurity.CodeToRunElevated(this.Updated);
            SPSecurity.RunWithElevatedPrivileges(elevatedMethod);
        }

        public override void OnDeleting()
        {
            // There is no home-list check here, so deleting either field of a pair removes the
            // other.
            if (this._callbackDone || string.IsNullOrEmpty(this.ReverseFieldName))
            {
                return;
            }

            if (this.ParentList == null)
            {
                return;
            }

            this._callbackDone = true;

            SPSecurity.CodeToRunElevated elevatedMethod = new SPSecurity.CodeToRunElevated(this.Deleting);
            SPSecurity.RunWithElevatedPrivileges(elevatedMethod);
        }
        #endregion

        #region helpers
        private void SetFieldAttribute(string attribute, string value)
        {
            // Writes a schema attribute through the non-public SetFieldAttributeValue method,
            // looked up by reflection on every call; the value is saved by a later Update, as in
            // Added and Updated.
            Type type = typeof(SPFieldDualListItem);
            MethodInfo method = type.GetMethod("SetFieldAttributeValue", BindingFlags.NonPublic | BindingFlags.Instance);
            method.Invoke(this, new object[] { attribute, value });
        }

        private string GetFieldAttribute(string attribute)
        {
            Type type = typeof(SPFieldDualListItem);
            // The type array selects the GetFieldAttributeValue overload that takes one string; a
            // null result comes back as an empty string, which every getter treats as unset.
            MethodInfo method = type.GetMethod(
                "GetFieldAttributeValue",
                BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                new Type[] { typeof(string) },
                null);
            object value = method.Invoke(this, new object[] { attribute });
            if (value == null)
                return string.Empty;
            else
                return value.ToString();
        }

        private void InitializeEventsReceivers(SPList parentList, SPList targetList)
        {
            // Ensures both lists carry this receiver for ItemAdded and ItemUpdated. Definitions
            // are matched by class name only. Exactly four across both lists are left alone, while
            // any other count, such as 2 or 5, makes the method delete them all and add the four
            // afresh.
            Type eventReceiverType = typeof(DualCrossSiteLookupEventReceiver);
            string receiverName = eventReceiverType.FullName;
            string receiverAssembly = eventReceiverType.Assembly.FullName;

            // Definitions are collected into a separate list first, so the receiver collections
            // are not changed while they are being enumerated.
            List<SPEventReceiverDefinition> receivers = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition receiver in parentList.EventReceivers)
            {
                if (receiver.Class == receiverName)
                {
                    receivers.Add(receiver);
                }
            }
            foreach (SPEventReceiverDefinition receiver in targetList.EventReceivers)
            {
                if (receiver.Class == receiverName)
                {
                    receivers.Add(receiver);
                }
            }

            if (receivers.Count == 4)
                return;

            foreach (SPEventReceiverDefinition receiver in receivers)
            {
                receiver.Delete();
            }

            // Saves the deletions on both lists before the new definitions are added.
            parentList.Update();
            targetList.Update();

            parentList.EventReceivers.Add(SPEventReceiverType.ItemUpdated, receiverAssembly, receiverName);
            parentList.EventReceivers.Add(SPEventReceiverType.ItemAdded, receiverAssembly, receiverName);
            parentList.Update();
            targetList.EventReceivers.Add(SPEventReceiverType.ItemUpdated, receiverAssembly, receiverName);
            targetList.EventReceivers.Add(SPEventReceiverType.ItemAdded, receiverAssembly, receiverName);
            targetList.Update();
        }

        private void DisableEventsReceivers(SPList parentList, SPList targetList)
        {
            // The receivers stay while the pair is not the last user: any other field of this
            // class on the parent list (other than this one) or on the target list (other than the
            // twin) keeps them. Names are compared without regard to case.
            int otherDualFieldsInParent = 0;
            int otherDualFieldsInTarget = 0;

            foreach (SPField field in parentList.Fields)
            {
                if (field is SPFieldDualListItem)
                {
                    if (string.Compare(field.InternalName, this.InternalName, true) != 0)
                        otherDualFieldsInParent++;
                }
            }
            foreach (SPField field in targetList.Fields)
            {
                if (field is SPFieldDualListItem)
                {
                    if (string.Compare(field.InternalName, this.InternalReverseFieldName, true) != 0)
                        otherDualFieldsInTarget++;
                }
            }

            if ((otherDualFieldsInParent > 0) || (otherDualFieldsInTarget > 0))
                return;

            Type eventReceiverType = typeof(DualCrossSiteLookupEventReceiver);
            string receiverName = eventReceiverType.FullName;
            string receiverAssembly = eventReceiverType.Assembly.FullName;

            List<SPEventReceiverDefinition> receivers = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition receiver in parentList.EventReceivers)
            {
                if (receiver.Class == receiverName)
                {
                    receivers.Add(receiver);
                }
            }
            foreach (SPEventReceiverDefinition receiver in targetList.EventReceivers)
            {
                if (receiver.Class == receiverName)
                {
                    receivers.Add(receiver);
                }
            }
            // Removes every definition of the receiver class from both lists, whatever its event
            // type.
            foreach (SPEventReceiverDefinition receiver in receivers)
            {
                receiver.Delete();
            }

            parentList.Update();
            targetList.Update();
        }

        /// <summary>
        /// Copies this field's settings onto the twin, crossed over so that each side's regular and
        /// Target* values face each other. For example, SearchLimit 50 and TargetSearchLimit 100
        /// here give the twin SearchLimit 100 and TargetSearchLimit 50.
        /// </summary>
        private void Updated()
        {
            using (SPSite site = new SPSite(LookupSiteURL))
            {
                SPList parentList = this.ParentList;
                using (SPWeb web = site.OpenWeb(this.LookupWebId))
                {
                    try
                    {
                        // Enabled for the writes below and turned off again in finally, whatever
                        // the outcome.
                        web.AllowUnsafeUpdates = true;

                        // Select the reverse list.
                        SPList reverseList = web.Lists[new Guid(this.LookupList)];

                        // Select the reverse cross control.
                        if (!string.IsNullOrEmpty(this.InternalReverseFieldName))
                        {
                            SPFieldDualListItem reverseControl = reverseList.Fields.GetFieldByInternalName(this.InternalReverseFieldName) as SPFieldDualListItem;

                            reverseControl.LookupField = this.TargetLookupField;

                            // Set the AllowMultipleValues and TargetAllowMultipleValues property
                            reverseControl.AllowMultipleValues = this.TargetAllowMultipleValues;
                            reverseControl.TargetAllowMultipleValues = this.AllowMultipleValues;

                            reverseControl.SearchFields = this.TargetSearchFields;
                            reverseControl.TargetSearchFields = this.SearchFields;

                            reverseControl.TargetSearchLimit = this.SearchLimit;
                            reverseControl.TargetDefaultRows = this.DefaultRows;

                            reverseControl.SearchLimit = this.TargetSearchLimit;
                            reverseControl.DefaultRows = this.TargetDefaultRows;


                            reverseControl.TargetLookupField = this.LookupField;
                            // Keeps the twin pointing back at this field by both title and
                            // internal name.
                            reverseControl.ReverseFieldName = this.Title;
                            reverseControl.InternalReverseFieldName = this.InternalName;

                            reverseControl.Update();

                            // Receivers are checked after every settings push, so a missing or
                            // extra definition is corrected here.
                            InitializeEventsReceivers(parentList, reverseList);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        web.AllowUnsafeUpdates = false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the twin on the lookup list and links the two fields. The twin is added first,
        /// then fetched again by the internal name the list assigned, and only that saved instance
        /// is configured.
        /// </summary>
        private void Added()
        {
            using (SPSite site = new SPSite(LookupSiteURL))
            {
                SPList parentList = this.ParentList;
                using (SPWeb web = site.OpenWeb(this.LookupWebId))
                {
                    try
                    {
                        web.AllowUnsafeUpdates = true;

                        // Select the reverse list we are creating.
                        SPList reverseList = web.Lists[new Guid(this.LookupList)];

                        if (!string.IsNullOrEmpty(this.ReverseFieldName))
                        {
                            // Create the reverse cross list item control.
                            SPFieldDualListItem reverseControl = new SPFieldDualListItem(reverseList.Fields, FIELD_TYPE, this.ReverseFieldName);
                            // The returned internal name can differ from ReverseFieldName, so it
                            // is stored on this field and used for every later lookup of the twin.
                            string reverseInternalName = reverseList.Fields.Add(reverseControl);

                            // Select the reverse cross control we are creating.
                            this.InternalReverseFieldName = reverseInternalName;
                            SPFieldDualListItem reverseControl2 = reverseList.Fields.GetFieldByInternalName(reverseInternalName) as SPFieldDualListItem;

                            // The twin looks up this field's web and list and shows
                            // TargetLookupField, while this field's LookupField becomes the twin's
                            // target.
                            reverseControl2.LookupWebId = this.TargetLookupWebId;
                            reverseControl2.LookupList = this.TargetLookupList;
                            reverseControl2.LookupField = this.TargetLookupField;

                            reverseControl2.TargetLookupField = this.LookupField;

                            // Set the AllowMultipleValues and TargetAllowMultipleValues property
                            reverseControl2.AllowMultipleValues = this.TargetAllowMultipleValues;
                            reverseControl2.TargetAllowMultipleValues = this.AllowMultipleValues;

                            reverseControl2.TargetSearchFields = this.SearchFields;
                            reverseControl2.TargetSearchLimit = this.SearchLimit;
                            reverseControl2.TargetDefaultRows = this.DefaultRows;

                            // Set the search parameters from the Target* properties, not the regular ones.
                            reverseControl2.SearchFields = this.TargetSearchFields;
                            reverseControl2.SearchLimit = this.TargetSearchLimit;
                            reverseControl2.DefaultRows = this.TargetDefaultRows;

                            // The document-library length setting is swapped the same way as the
                            // others.
                            reverseControl2.UnlimitedLengthInDocumentLibrary = this.TargetUnlimitedLengthInDocumentLibrary;
                            reverseControl2.TargetUnlimitedLengthInDocumentLibrary = this.UnlimitedLengthInDocumentLibrary;

                            reverseControl2.ReverseFieldName = this.Title;
                            reverseControl2.InternalReverseFieldName = this.InternalName;

                            // Saving the twin raises its own callbacks, which stop at the
                            // home-list check because its ListIdOnWhichFieldIsAdded was never set.
                            reverseControl2.Update();

                            InitializeEventsReceivers(parentList, reverseList);

                            // Saves the twin's internal name on this field.
                            this.Update();
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        web.AllowUnsafeUpdates = false;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the twin from the lookup list, then drops the receivers when no other field of
        /// this class uses them.
        /// </summary>
        private void Deleting()
        {
            using (SPSite site = new SPSite(LookupSiteURL))
            {
                using (SPWeb web = site.OpenWeb(this.LookupWebId))
                {
                    try
                    {
                        web.AllowUnsafeUpdates = true;

                        if (!string.IsNullOrEmpty(this.InternalReverseFieldName))
                        {
                            // Select the reverse list.
                            SPList reverseList = web.Lists[new Guid(this.LookupList)];

                            // Select the reverse cross control.
                            SPFieldDualListItem reverseControl = reverseList.Fields.GetFieldByInternalName(this.InternalReverseFieldName) as SPFieldDualListItem;
                            // Cleared and saved before the delete, so the twin's own OnDeleting
                            // finds no ReverseFieldName and does not try to delete this field in
                            // turn.
                            reverseControl.ReverseFieldName = string.Empty;
                            reverseControl.InternalReverseFieldName = string.Empty;
                            reverseControl.Update();
                            reverseList.Fields.Delete(this.InternalReverseFieldName);
                            reverseList.Update();

                            DisableEventsReceivers(this.ParentList, reverseList);
                        }

                    }
                    catch
                    {
                    }
                    finally
                    {
                        web.AllowUnsafeUpdates = false;
                    }
                }
            }
        }
        #endregion

        #region Override base properties
        public override string JSLink
        {
            get
            {
                // lookup.js is returned only when a form context reports SPControlMode.Invalid.
                // With no SPContext or form context, and in every other mode, the base value
                // applies. The setter writes to base, which that Invalid branch does not read.
                if (SPContext.Current == null || SPContext.Current.FormContext == null)
                {
                    return base.JSLink;
                }
                switch (SPContext.Current.FormContext.FormMode)
                {
                    case SPControlMode.Invalid:
                        return JSLinkUrl;
                    default:
                        return base.JSLink;
                }
            }
            set
            {
                base.JSLink = value;
            }
        }
        #endregion
    }
}
