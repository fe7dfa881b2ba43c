/*
 * Flattens an SPList into one DataTable named RequestData for reporting. It adds a string column
 * for each visible field shown on the edit form, plus Author, Editor, Created and Modified, and
 * one row per list item. Cell values become display strings: dates are shortened, booleans become
 * Да or Нет, and lookup-style values are reduced to the text after ';#'. An empty field set or an
 * empty item set throws ApplicationException, so a returned table always has at least one row.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System;
    using System.Data;

    using Microsoft.SharePoint;

    public class ListReportDataService
    {
        public virtual DataTable[] GetData(SPWeb web, Guid listId)
        {
            SPList list = ListServiceInst.Get(web, listId);
            return GetData(web, list);
        }

        public virtual DataTable[] GetData(SPWeb web, SPList list)
        {
            DataTable table = new DataTable("RequestData");
            AddColumnListToTable(list.Fields, table);
            FillRowList(list.Items, table);
            // The table is returned as a one-element array, the shape ReportService.CreateReport
            // receives in ListReportService.
            return new[] { table };
        }

        protected virtual void AddColumnListToTable(SPFieldCollection listFields, DataTable table)
        {
            if (listFields.Count == 0)
                throw new ApplicationException("Не найдены поля для формирования отчета");
            foreach (SPField listField in listFields)
                if (IsFieldForAdding(listField))
                    AddColumnToTable(table, listField);
        }

        protected virtual bool IsFieldForAdding(SPField listField)
        {
            // A field qualifies when it is not hidden and is either shown on the edit form or one
            // of the four system fields named here.
            return !listField.Hidden &&
                   (listField.CanBeDisplayedInEditForm || listField.InternalName == "Author" ||
                    listField.InternalName == "Editor" || listField.InternalName == "Created" ||
                    listField.InternalName == "Modified");
        }

        protected virtual void AddColumnToTable(DataTable table, SPField listField)
        {
            // Every column is typed string and named by the field's internal name, which
            // SetCellValue later uses to read the item.
            DataColumn column = new DataColumn {DataType = Type.GetType("System.String"), ColumnName = listField.InternalName};
            table.Columns.Add(column);
        }

        protected virtual void FillRowList(SPListItemCollection listItems, DataTable table)
        {
            if (listItems == null || listItems.Count == 0)
                throw new ApplicationException("Не найдены элементы для отчета");
            foreach (SPListItem listItem in listItems)
                AddRowToTable(table, listItem);
        }

        protected virtual void AddRowToTable(DataTable table, SPListItem listItem)
        {
            DataRow row = table.NewRow();

            foreach (DataColumn column in table.Columns)
            {
                SetCellValue(listItem, row, column);
            }


            table.Rows.Add(row);
        }

        protected virtual void SetCellValue(SPListItem listItem, DataRow row, DataColumn listField)
        {
            try
            {
                // A null field value becomes an empty string rather than DBNull.
                if (listItem[listField.ColumnName] != null)
                {
                    row[listField.ColumnName] = GetFieldStringValue(listItem, listField.ColumnName);
                }
                else
                {
                    row[listField.ColumnName] = string.Empty;
                }
            }
            catch (Exception exception)
            {
                // Wraps any failure with the column name as the message, so the failing field can
                // be identified.
                throw new ApplicationException(listField.ColumnName, exception);
            }
        }

        private string GetFieldStringValue(SPListItem listItem, string fieldInternalName)
        {
            // The CLR type name of the value chooses the conversion below.
            string type = listItem[fieldInternalName].GetType().Name;
            string val = listItem[fieldInternalName].ToString();

            if (type == "DateTime")
                return Convert.ToDateTime(val).ToShortDateString();
            else if (type.ToUpper().Contains("BOOL"))
                return val == "False" ? "Нет" : "Да";
            else if (val.IndexOf(";#") > 0)
                return val.Substring(val.IndexOf(";#") + 2);
            else return val;
        }


        public ListService ListServiceInst
        {
            get { return new ListService(); }
        }
    }
}
