/*
 * Builds the "DepartmentMainPage" module as a chain of upgrade steps, 0→1 through 5→6, that all
 * change the page default.aspx. The steps add three Content Editor web parts, four scripts in one
 * step, one stylesheet and one more script in a later step. Two of the web parts carry inline
 * HTML: empty div elements with the ids structure and leaves. The third web part takes its content
 * from a file, whose path the FilePath field resolves when the configurator is constructed.
 * Configure is the only public entry point and does nothing but delegate.
 */
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.Typical.SharePointDataModel
{
    public class DepartmentMainPageDataModelConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Public so that other code can name the same module; every step below passes it to
        /// Module.
        /// </summary>
        public const string departmentMainPageModuleName = "DepartmentMainPage";
        
        private void ConfigureUpgrade(DataModel dataModel)
        {
            // Adds a title-only web part whose content is an empty div with id structure, placed
            // in the Right zone at index 2.
            dataModel.Module(departmentMainPageModuleName).Upgrade(0, 1, "")
                .Do(new AddContentEditorWebPartToPage
                {
                    PageUrl = "default.aspx",
                    Content = "<div id='structure'></div>",
                    DestZoneName = "Right",
                    DestZoneIndex = 2,
                    WebPartTitle = "Контакты",
                    WebPartChromeType = PartChromeType.TitleOnly
                });

            // One version step attaches four script files to default.aspx.
            dataModel.Module(departmentMainPageModuleName).Upgrade(1, 2, "")
                .Do(new AddJavaScriptToPage
                {
                    PageUrl = "default.aspx",
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/handlebars.js"
                })
                .Do(new AddJavaScriptToPage
                {
                    PageUrl = "default.aspx",
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js"
                })
                .Do(new AddJavaScriptToPage
                {
                    PageUrl = "default.aspx",
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/DepartmentMainPage.js"
                })
                .Do(new AddJavaScriptToPage
                {
                    PageUrl = "default.aspx",
                    ScriptPath = "/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js"
                });

            dataModel.Module(departmentMainPageModuleName).Upgrade(2, 3, "")
                .Do(new AddCSSToPage
                {
                    PageUrl = "default.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Typical/DepartmentHeadPage.css"
                });


            // Uses the same zone and index, Right at 2, as the 0→1 web part; this one holds an
            // empty div with id leaves.
            dataModel.Module(departmentMainPageModuleName).Upgrade(3, 4, "")
                .Do(new AddContentEditorWebPartToPage
                {
                    PageUrl = "default.aspx",
                    Content = "<div id='leaves'></div>",
                    DestZoneName = "Right",
                    DestZoneIndex = 2,
                    WebPartTitle = "Отсутствующие сотрудники",
                    WebPartChromeType = PartChromeType.TitleOnly
                });

            dataModel.Module(departmentMainPageModuleName).Upgrade(4, 5, "")
                .Do(new AddJavaScriptToPage
                {
                    PageUrl = "default.aspx",
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/DepartmentMainPageLeeaves.js"
                });

            // Uses ContentFilePath instead of inline Content, so the web part's HTML comes from
            // the file FilePath resolves to. It is placed in the Left zone with border-only
            // chrome.
            dataModel.Module(departmentMainPageModuleName).Upgrade(5, 6, "")
                .Do(new AddContentEditorWebPartToPage
                {
                    PageUrl = "default.aspx",
                    ContentFilePath = FilePath,
                    DestZoneName = "Left",
                    DestZoneIndex = 2,
                    WebPartTitle = "Об отделе",
                    WebPartChromeType = PartChromeType.BorderOnly
                });
        }

        /// <summary>
        /// A field initializer, so the path is resolved through
        /// SPUtility.GetVersionedGenericSetupPath with version 15 before ConfigureUpgrade reads it.
        /// </summary>
        private string FilePath = Microsoft.SharePoint.Utilities.SPUtility.GetVersionedGenericSetupPath("TEMPLATE/FEATURES/DALTEDOR.Typical_DALTEDOR.Typcal.Menu/DocTemplates/Транспортный отдел.html", 15);
    }
}
