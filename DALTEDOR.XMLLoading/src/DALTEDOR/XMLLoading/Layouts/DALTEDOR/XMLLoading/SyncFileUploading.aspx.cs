/*
 * Lets the user upload a file for each sync setting of one list before the sync starts. The list
 * comes from the ListInternalName query parameter. The page loads that list's settings and keeps
 * only those that ask for an upload. It binds them to a repeater with one upload field per row,
 * and if none are left it goes straight to Sync.aspx. On the button click, each row's file is
 * stored in the Files_Sync_Library folder and its name is written into the matching Lists_Sync
 * item. The browser then goes on to Sync.aspx with the same query string.
 */
using Microsoft.SharePoint.WebControls;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Logging;
using DALTEDOR.Security;
using DALTEDOR.XMLLoading.BL;
using DALTEDOR.XMLLoading.Initialization;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.XMLLoading.Repository;
using DALTEDOR.Repository.Repository;
using System.Web.UI;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading
{
    public class SyncFileUploading : LayoutsPageBase
    {
        protected Label lblError;
        protected Repeater rptMain;
        protected Button btnStartSync;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing or blank ListInternalName parameter stops the page with a red message,
                // and any exception from loading the settings is shown the same way through the
                // catch below.
                string listInternalName = GetListInternalName();
                if (string.IsNullOrWhiteSpace(listInternalName))
                    SetErrorMessage(@"Не удалось найти параметр: Внутреннее имя списка", Color.Red);
                else
                    Process(listInternalName);
            }
            catch (Exception ex)
            {
                SetErrorMessage(ex.Message, Color.Red);
            }
        }

        private void Process(string listInternalName)
        {
            ListSyncSetting[] settings = GetSettings(listInternalName);
            // When no setting of the list asks for a file upload there is nothing to show, so the
            // user is sent straight on to Sync.aspx.
            if (settings.Length == 0)
                RedirectToSyncPage();
            else
            {
                rptMain.DataSource = settings;
                rptMain.DataBind();
            }
        }

        protected void btnStartSync_Click(object sender, EventArgs e)
        {
            XMLLoadingLists_SyncRepository listsSyncRepository = GetRepository();
            // Each repeater row stands for one bound setting, and the row's FileUpload and the
            // setting id hidden in its literal markup are both found by scanning the row's direct
            // child controls.
            foreach (RepeaterItem repeaterItem in rptMain.Items)
            {
                FileUpload fileUpload = null;
                // Stays -1 if no literal in the row holds the id marker; if the marker is found
                // but the piece does not parse, TryParse sets it to 0.
                int ID = -1;
                foreach(System.Web.UI.Control control in repeaterItem.Controls)
                {
                    if ((control) is FileUpload)
                        fileUpload = control as FileUpload;
                    if (control is DataBoundLiteralControl)
                    { 
                        DataBoundLiteralControl literal = control as DataBoundLiteralControl;
                        if (literal.Text.Contains("List_Settings_Id"))
                        {
                            // Splitting on the opening and closing hidden-span tags with empty
                            // pieces dropped leaves the id as the third piece; for example, pieces
                            // "a", "b", "42" give ID 42.
                            string[] SplitText = literal.Text.Split(new string[] { "<span class=\"List_Settings_Id\" style=\"display:none\">", "</span>" }, StringSplitOptions.RemoveEmptyEntries);
                            Int32.TryParse(SplitText[2], out ID);
                        }
                    }
                }
                LoadFileToLibrary(listsSyncRepository,fileUpload.PostedFile, ID);
            }
            // Once every row is handled, the same query string is passed on to Sync.aspx, which
            // leads to the results page where the sync runs.
            RedirectToSyncPage();
        }

        private XMLLoadingLists_SyncRepository GetRepository()
        {
            SPList syncList = GetSyncList();
            IRepositoryFactory repositoryFactory = new XMLLoadingDataModelRepositoryFactory();
            return repositoryFactory.GetRepository(syncList) as XMLLoadingLists_SyncRepository;
        }

        private SPList GetSyncList()
        {
            ListService listService = new ListService();
            if (listService.IsExistByInternalName(Web, "Lists_Sync"))
                return listService.GetByInternalName(Web, "Lists_Sync");
            throw new Exception(string.Format(@"Список с именем {0} не существует", "Lists_Sync"));
        }

        private void LoadFileToLibrary(XMLLoadingLists_SyncRepository listsSyncRepository, HttpPostedFile file, int ID)
        {
            // Nothing is written to the library or the list when the posted file is null.
            if (file != null)
            {
                using (Stream stream = file.InputStream)
                {
                    byte[] content = GetContentFromFileStream(stream);
                    string fileName = Path.GetFileName(file.FileName);
                    // Both the library write and the list item update run with unsafe updates
                    // allowed on the web, and the flag is turned off again after both have
                    // finished.
                    Web.AllowUnsafeUpdates = true;
                    AddFileToSyncLibrary(fileName, content);
                    UpdateFilePathInListSetting(listsSyncRepository, ID, fileName);
                    Web.AllowUnsafeUpdates = false;
                }
            }
        }

        /// <summary>
        /// Sizes the buffer from the stream length and fills it with a single Read call, so the
        /// whole upload is held in memory at once.
        /// </summary>
        private byte[] GetContentFromFileStream(Stream stream)
        {
            long length = stream.Length;
            byte[] content = new byte[length];
            stream.Read(content, 0, (Int32)length);
            return content;
        }

        private void UpdateFilePathInListSetting(XMLLoadingLists_SyncRepository listsSyncRepository, int ID, string fileName)
        {
            // Looks up the Lists_Sync item by the id read from the row and stores only the file
            // name, without any folder part, in File_Path.
            XMLLoadingLists_SyncEntity listSetting = listsSyncRepository.GetEntityById(Web, ID);
            listSetting.File_Path = fileName;
            listsSyncRepository.Update(listSetting, Web, false);
        }

        private void AddFileToSyncLibrary(string FileName, byte[] content)
        {
            string Library_InternalName = "Files_Sync_Library";
            bool overwrite = true;
            SPFolder folder = Web.Folders[Library_InternalName];
            // With overwrite on, a file of the same name is replaced, so if two rows both upload
            // a.xml, both settings end up pointing at the last one written.
            folder.Files.Add(FileName, content, overwrite);
            folder.Update();
        }

        private string GetListInternalName()
        {
            string listInternalName;
            NameValueCollection queryString = HttpUtility.ParseQueryString(ClientQueryString);
            string[] keys = queryString.AllKeys;
            // The key match is exact and case-sensitive, so a query like ?listinternalname=X
            // yields null even though the collection's own lookup would find that key.
            bool isExist = Array.Exists(keys, key => key == "ListInternalName");
            if (isExist)
                listInternalName = queryString.Get("ListInternalName");
            else
                listInternalName = null;
            return listInternalName;
        }

        private ListSyncSetting[] GetSettings(string listInternalName)
        {
            FromSPListSettingsReader settingsReader = new FromSPListSettingsReader(Web.Url, listInternalName);
            ListSyncSetting[] settings = settingsReader.ReadSettings();
            // Only settings flagged Load_File_Before_Sync get an upload row, while the results
            // page later syncs every setting of the list.
            return settings.Where(setting => setting.Load_File_Before_Sync == true)
                           .ToArray();
        }

        private void RedirectToSyncPage()
        {
            string redirectURL = SPUtility.ConcatUrls(Web.Url, "_layouts/15/DALTEDOR.XMLLoading/Sync.aspx?");
            redirectURL = redirectURL + ClientQueryString;
            Response.Redirect(redirectURL);
        }

        private void SetErrorMessage(string message, Color color)
        {
            lblError.ForeColor = color;
            lblError.Text = message;
        }
    }
}
