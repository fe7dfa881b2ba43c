/*
 * Sets up the browse dialog of the list item picker. On load it fills the result table's columns
 * from the configured list's fields, then titles the dialog with the web, list and field names.
 * The configuration comes from a DualListItemsPropertyBag parsed from CustomProperty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace DALTEDOR.LookupColumn.WebControls
{
    public class DualListItemsPickerDialog : PickerDialog
    {
        /// <summary>
        /// Pairs a DualListItemsQueryControl and a TableResultControl with a new
        /// DualListItemsEntityEditor, as PickerDialog requires.
        /// </summary>
        public DualListItemsPickerDialog()
            : base(new DualListItemsQueryControl(), new TableResultControl(), new DualListItemsEntityEditor())
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // Column lists are cleared and refilled before base.OnLoad, so the table is built with
            // these columns only.
            ArrayList displayNames = ((TableResultControl)this.ResultControl).ColumnDisplayNames;
            displayNames.Clear();
            ArrayList names = ((TableResultControl)this.ResultControl).ColumnNames;
            names.Clear();
            ArrayList widths = ((TableResultControl)this.ResultControl).ColumnWidths;
            widths.Clear();

            DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);

            string webTitle = string.Empty;
            string listTitle = string.Empty;
            string fieldTitle = string.Empty;
            using (SPWeb web = SPContext.Current.Site.OpenWeb(cp.WebId))
            {
                SPList mainList = web.Lists[cp.ListId];
                SPField listField = mainList.Fields[cp.FieldId];

                // Titles are copied into strings inside the using block, so they stay available
                // after the web is disposed.
                webTitle = web.Title;
                listTitle = mainList.Title;
                fieldTitle = listField.Title;

                //Нужно определить все поля на указанных колонках лукапа
                List<string> searchedFields = cp.SearchFields;
                //Пробегаем по всем полям контента и слеим их 
                foreach (SPField mainListCuttentField in mainList.Fields)
                    if (cp.SearchFields.Contains(mainListCuttentField.InternalName.ToString()) ||
                        cp.FieldId == mainListCuttentField.Id)
                    {
                        // A column is added for each field whose internal name is in SearchFields
                        // or which is the display field, in the list's field order; names hold the
                        // field IDs.
                        displayNames.Add(mainListCuttentField.Title);
                        names.Add(mainListCuttentField.Id.ToString());
                    }
            }

            int widthLng = names.Count;
            if (widthLng > 0)
            {
                // Integer division spreads 100% evenly: three columns get 33% each, seven get 14%.
                int currentWidth = 100 / widthLng;
                for (int i = 0; i < names.Count; i++)
                    widths.Add(currentWidth.ToString() + "%");
            }

            
            base.OnLoad(e);

            if (!this.DoesUserHavePermissions)
            {
                SPUtility.HandleAccessDenied(new UnauthorizedAccessException());
            }

            // Title and description are Russian text built from the titles captured above.
            base.DialogTitle = ComposeDefaultTitle(webTitle, listTitle, fieldTitle);
            this.Description = ComposeDefaultDescription(webTitle, listTitle, fieldTitle);
        }


        private string ComposeDefaultTitle(string webTitle, string listTitle, string fieldTitle)
        {
            return String.Format("Выберите {0} в списке {1} на сайте {2}", fieldTitle, listTitle, webTitle);
        }

        private string ComposeDefaultDescription(string webTitle, string listTitle, string fieldTitle)
        {
            return String.Format("Поиск {0} из списка {1} на сайте {2}. Выберите значение поле и введите значение для поиска, затем выделите элемент в списке.", fieldTitle, listTitle, webTitle);
        }

        private bool DoesUserHavePermissions
        {
            get
            {
                return true;
            }
        }
    }
}
