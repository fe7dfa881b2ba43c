/*
 * Drives the search pane of a picker dialog over one list. On the first load it fills the column
 * drop-down with the list fields named in the property bag's search fields, using each field's Id
 * as the item value. A search runs IssueQuery, which passes the chosen column's Id to
 * GetListTable. GetListTable builds a CAML query, or takes every item when the text is empty,
 * copies field values as text into a DataTable and hands the table to the dialog. GetEntity then
 * turns the dialog's rows into picker entities. Web, list and field ids come from the property bag
 * that OnLoad parses, so OnLoad must run before any query.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DALTEDOR.LookupColumn.WebControls
{
    public class DualListItemsQueryControl : SimpleQueryControl
    {
        /// <summary>
        /// Settings parsed from PickerDialog.CustomProperty; rebuilt on every load, postbacks
        /// included, because IssueQuery and GetEntity both read it.
        /// </summary>
        private DualListItemsPropertyBag _properties;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Ensure controls have been created
            EnsureChildControls();

            // Get property bag based on custom property string
            _properties = new DualListItemsPropertyBag(PickerDialog.CustomProperty);

            // Fill the column list on the first request only
            if (!Page.IsPostBack)
            {
                using (SPWeb web = SPContext.Current.Site.OpenWeb(_properties.WebId))
                {
                    SPList list = web.Lists[_properties.ListId];

                    // Add the search fields to the column list
                    List<string> ShowFields = _properties.SearchFields;
                    // Keeps the list's field order; a configured name that matches no field's
                    // internal name adds nothing.
                    foreach (SPField f in list.Fields)
                    {
                        if (ShowFields.Contains(f.InternalName))
                        {
                            // The item value is the field Id, which later reaches GetListTable as
                            // the column to search.
                            mColumnList.Items.Add(new ListItem(f.Title, f.Id.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts every match on one page by setting the page size to the row count, so pageIndex and
        /// pageSize are not used. groupName carries the value chosen in the column list, which is a
        /// field Id.
        /// </summary>
        protected override int IssueQuery(string search, string groupName, int pageIndex, int pageSize)
        {
            DataTable data = GetListTable(search, groupName);
            PickerDialog.Results = data;

            // Override paging properties of control
            PickerDialog.ResultControl.PageSize = data.Rows.Count;
            return data.Rows.Count;
        }


        /// <summary>
        /// Columns are named by field Id strings, so the display text comes from the configured
        /// lookup field's column and the key from the built-in ID column; GetListTable always adds
        /// both.
        /// </summary>
        public override PickerEntity GetEntity(DataRow row)
        {
            if (row == null)
                return null;

            PickerEntity entity = new PickerEntity();
            entity.DisplayText = row[_properties.FieldId.ToString()].ToString();
            entity.Key = row[SPBuiltInFieldId.ID.ToString()].ToString();

            // Add any other selected columns as claims
            entity.Description = entity.DisplayText;
            entity.IsResolved = true;

            // A DataColumn caption defaults to its name, so EntityData ends up keyed by field Id
            // strings holding the row's text values.
            entity.EntityData.Clear();
            foreach (DataColumn col in row.Table.Columns)
            {
                entity.EntityData.Add(col.Caption, row[col]);
            }

            return entity;
        }

        /// <summary>
        /// Builds a table with one column per field Id and one row per matching item, with every
        /// cell holding text; failures leave a message on the dialog rather than throwing.
        /// </summary>
        private DataTable GetListTable(string searchText, string fieldId)
        {
            DataTable result = new DataTable();

            try
            {
                using (SPWeb web = SPContext.Current.Site.OpenWeb(_properties.WebId))
                {
                    SPList list = web.Lists[_properties.ListId];
                    
                    // An empty or malformed fieldId makes the Guid constructor throw, which ends
                    // in the catch below with a table that has no columns.
                    SPField fld = list.Fields[new Guid(fieldId)];
                    SPListItemCollection items = null;

                    // Dynamically add columns to query based on control selection setting
                    foreach (SPField f in list.Fields)
                    {
                        // Column set: every configured search field, plus the lookup field and the
                        // item ID that GetEntity reads; each field is visited once, so none is
                        // added twice.
                        if (_properties.SearchFields.Contains(f.InternalName.ToString()) || _properties.FieldId == f.Id || f.Id == SPBuiltInFieldId.ID)
                            result.Columns.Add(f.Id.ToString());
                    }
                    if (!String.IsNullOrEmpty(searchText))
                    {
                        SPQuery query = new SPQuery();

                        // Date text is parsed with the current culture and rewritten in ISO 8601
                        // form for the CAML value; text that does not parse throws and is caught
                        // below.
                        if (fld.Type == SPFieldType.DateTime)
                            searchText = SPUtility.CreateISO8601DateTimeFromSystemDateTime(DateTime.Parse(searchText));


                        string fieldIdType = fld.TypeAsString;
                        // Calculated fields are compared with a Text value type.
                        if (fld.Type == SPFieldType.Calculated)
                        {
                            fieldIdType = "Text";
                        }

                        string eqType = "Eq";
                        // Counters, numbers, currency, dates and yes/no values need an exact
                        // match; every other type, text included, matches on a substring.
                        if (fld.Type == SPFieldType.Counter
                            || fld.Type == SPFieldType.Integer
                            || fld.Type == SPFieldType.Number
                            || fld.Type == SPFieldType.Currency
                            || fld.Type == SPFieldType.DateTime
                            || fld.Type == SPFieldType.Boolean)
                        {
                            eqType = "Eq";
                        }
                        else
                        {
                            eqType = "Contains";
                        }

                        // Recursive scope also returns items inside folders.
                        query.ViewAttributes = "Scope='Recursive'";

                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("<Where>");
                        sb.AppendFormat("    <{0}>\r\n", eqType);
                        sb.AppendFormat("        <FieldRef ID='{0}'/>\r\n", fld.Id.ToString());
                        // The search text is XML-escaped so characters such as & or < cannot break
                        // the query; for example, A&B on a text field becomes a Contains element
                        // holding A&amp;B.
                        sb.AppendFormat("        <Value Type=\"{0}\">{1}</Value>\r\n", fieldIdType, System.Security.SecurityElement.Escape(searchText));
                        sb.AppendFormat("    </{0}>\r\n", eqType);
                        sb.AppendLine("</Where>");

                        query.Query = sb.ToString();

                        items = list.GetItems(query);
                    }
                    else
                        items = list.Items;

                    // The limit is inclusive: with a limit of 200, 200 items are listed, while 201
                    // return a table with columns but no rows, plus the error text.
                    if (items.Count > _properties.SearchLimit)
                    {
                        PickerDialog.ErrorMessage = "lookupWithPickerSearchResultExceededMessage";
                        return result;
                    }

                    foreach (SPListItem item in items)
                    {
                        DataRow row = result.NewRow();

                        foreach (DataColumn col in result.Columns)
                        {
                            SPField fielditem = item.Fields[new Guid(col.Caption)];
                            // Each cell holds the field's value rendered as text, so lookups,
                            // dates and numbers appear as display strings.
                            row[col] = fielditem.GetFieldValueAsText(item[fielditem.Id]);
                        }

                        result.Rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure puts its message on the dialog and returns the rows built so far.
                PickerDialog.ErrorMessage = ex.Message;
            }

            // Return populated DataTable
            return result;
        }
    }
}
