/*
 * Supplies a stylesheet link tag as the content for the AddFileReferenceToPage base. CSSPath is
 * stored in the base FilePath property and goes into href unchanged.
 */
namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCSSToPage : AddFileReferenceToPage
    {
        /// <summary>
        /// Путь к css-файлу, полный от корня сайта
        /// </summary>
        public string CSSPath
        {
            get { return FilePath; }
            set { FilePath = value; }
        }

        protected override string Content
        {
            get { return "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + FilePath + "\"/>"; }
        }
    }
}
