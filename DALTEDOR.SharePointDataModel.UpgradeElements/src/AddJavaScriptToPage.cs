/*
 * Supplies a script tag as the content for the AddFileReferenceToPage base. ScriptPath is stored
 * in the base FilePath property and goes into src unchanged.
 */
namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddJavaScriptToPage : AddFileReferenceToPage
    {
        /// <summary>
        /// путь к js-файлу, полный от корня сайта
        /// </summary>
        public string ScriptPath
        {
            get { return FilePath; }
            set { FilePath = value; }
        }

        protected override string Content
        {
            get { return "<script src=\"" + FilePath + "\" type=\"text/javascript\"></script>"; }
        }
    }
}
