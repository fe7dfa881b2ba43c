/*
 * Runs the synchronization for every sync setting of the list named by the ListInternalName query
 * parameter and shows the outcome as rows in a results table. For each setting it picks a reader
 * by source: a library file, an HTTP(S) address or a file path. SyncManager then runs with the
 * target list, a history writer and a logger whose info and error events add green and red rows. A
 * failure in one setting is shown, mailed to the setting's author and sync account, and the loop
 * carries on. Errors outside that loop end up as a single red row.
 */
using Microsoft.SharePoint.WebControls;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Logging;
using DALTEDOR.Security;
using DALTEDOR.XMLLoading.BL;
using DALTEDOR.XMLLoading.Initialization;
using DALTEDOR.SharePoint.Unity;
using Microsoft.SharePoint;

namespace DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading
{
    public class SyncResults : LayoutsPageBase
    {
        protected Table SyncResultsTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string listInternalName = GetListInternalName();
                if (string.IsNullOrWhiteSpace(listInternalName))
                    AddRowMessageToTable(@"Не удалось найти параметр: Внутреннее имя списка", Color.Red);
                else
                    Process(listInternalName);
            }
            catch(Exception ex)
            {
                AddRowMessageToTable(ex.Message, Color.Red);
            }
        }

        private void Process(string ListInternalName)
        {
            try
            {
                // All settings of the list are read here, not only those that needed a file upload
                // on the previous page.
                FromSPListSettingsReader reader = new FromSPListSettingsReader(Web.Url, ListInternalName);
                var settings = reader.ReadSettings();

                SyncManager syncManager = new SyncManager();
                SPList list = null;
                ListService listService = new ListService();
                // A missing target list throws here, which the outer catch turns into one red row,
                // and no setting is processed.
                if (listService.IsExistByInternalName(Web, ListInternalName))
                    list = new ListService().GetByInternalName(Web, ListInternalName);
                else
                    throw new Exception(string.Format(@"Список с именем {0} не существует", ListInternalName));
                foreach (var setting in settings)
                {
                    // Each setting has its own try block, so a failure is reported and mailed and
                    // the loop goes on with the next setting.
                    try
                    {
                        IDataReader dataReader = null;

                        Logger logger = new Logger();
                        // Wiring these events makes every info and error message from the sync
                        // appear in the table as green or red rows, in the order they are logged.
                        logger.OnLogInfoMessage += OnLogInfoMessage;
                        logger.OnLogErrorMessage += OnLogErrorMessage;
                        if (setting.Load_File_From_Library)
                            dataReader = new SPLibraryFileReader (Web, setting);
                        else if (setting.FilePath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || setting.FilePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                            dataReader = new WebReader (setting);
                        else
                            dataReader = new FileReader (setting);

                        SPHistoryWriter historyWriter = new SPHistoryWriter (Web);
                        syncManager.ExecuteSynchronization(dataReader,Site, Web, list, logger, historyWriter);
                    }
                    catch(Exception ex)
                    {
                        AddRowMessageToTable(ex.Message, Color.Red);
                        if (ex.InnerException != null)
                            AddRowMessageToTable(ex.InnerException.Message, Color.Red);

                        string fromAddress = "noreply@mailhost.example";
                        string mailSubject = String.Format(@"Ошибка при синхронизации списка {0}", list.Title);
                        // Author and AccountSync hold user field values that are resolved to
                        // e-mail addresses; a blank field means no mail for that recipient, and
                        // each non-empty address gets its own copy.
                        string authorAddress = string.IsNullOrWhiteSpace(setting.Author) ? "" : new SPFieldUserValue(Web, setting.Author).User.Email;
                        string accountAddress = string.IsNullOrWhiteSpace(setting.AccountSync) ? "" : new SPFieldUserValue(Web, setting.AccountSync).User.Email;
                        string mailBody = ex.Message;
                        if (ex.InnerException != null)
                            mailBody = mailBody + @"</br>" + ex.InnerException.Message;
                        EmailService emailService = new EmailService();
                        if (!string.IsNullOrEmpty(authorAddress))
                            emailService.Send(fromAddress, mailSubject, authorAddress, mailBody, Web, false);
                        if (!string.IsNullOrEmpty(accountAddress))
                            emailService.Send(fromAddress, mailSubject, accountAddress, mailBody, Web, false);
                    }
                }
            }
            catch(Exception ex)
            {
                AddRowMessageToTable(ex.Message, Color.Red);
            }
        }

        private string GetListInternalName()
        {
            string listInternalName;
            NameValueCollection queryString = HttpUtility.ParseQueryString(ClientQueryString);
            string[] keys = queryString.AllKeys;
            bool isExist = Array.Exists(keys, key => key == "ListInternalName");
            if (isExist)
                listInternalName = queryString.Get("ListInternalName");
            else
                listInternalName = null;
            return listInternalName;
        }

        private void OnLogErrorMessage(string message, string category)
        {
            AddRowMessageToTable(message, Color.Red);
        }

        private void OnLogInfoMessage(string message, string category)
        {
            AddRowMessageToTable(message, Color.Green);
        }
        
        private void AddRowMessageToTable(string message, Color color)
        {
            TableRow tableRow = new TableRow();

            AddCellToRow(tableRow, message, color);
            // The second cell holds the current local time in day.month.year hour:minute:second
            // form, using a 24-hour clock.
            AddCellToRow(tableRow, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), color);

            SyncResultsTable.Rows.Add(tableRow);
        }

        private void AddCellToRow(TableRow row, string message, Color color)
        {
            Label label = new Label();
            // Messages are HTML-encoded, so any markup inside exception text is shown as plain
            // text rather than rendered.
            label.Text = HttpUtility.HtmlEncode(message);

            TableCell cell = new TableCell();
            cell.ForeColor = color;
            cell.Controls.Add(label);

            row.Cells.Add(cell);
        }
    }
}
