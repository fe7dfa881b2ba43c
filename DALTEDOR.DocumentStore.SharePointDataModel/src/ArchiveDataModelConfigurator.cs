/*
 * Registers the archive document library as a module of the shared data model. The common library
 * template supplies upgrade steps 0 to 1, 1 to 2 and 2 to 3, and this class appends steps 3 to 4
 * and 4 to 5 for the list page's scripts and ribbon.
 */
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class ArchiveDataModelConfigurator
    {
        public const string ARCHIVE_MODULE_NAME = "Archive";
        public const string ARCHIVE_LIST_INTERNAL_NAME = "Archive";
        public const string ARCHIVE_LIST_TITLE = "Архив";

        public void Configure(DataModel dataModel)
        {
            DocumentLibraryTemplate.CreateLibrary(dataModel, ARCHIVE_MODULE_NAME, ARCHIVE_LIST_TITLE, ARCHIVE_LIST_INTERNAL_NAME);

            // Numbering starts at 3 because CreateLibrary has already registered steps up to
            // version 3 for this module. JSLinkURL is a pipe-separated list of script paths.
            dataModel.Module(ARCHIVE_MODULE_NAME).Upgrade(3, 4)
                .Do(new SetXsltListWebPartJSLink()
                    {
                        WebPartTitle = ARCHIVE_LIST_TITLE,
                        PageRelativeUrl = "Archive/Forms/AllItems.aspx",
                        JSLinkURL = "/_layouts/15/jQuery/jquery-1.9.1.min.js|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js"
                        + "|/_layouts/15/DALTEDOR.DocumentStore/js/daltedor.ArchiveRibbon.js"
                    });

            dataModel.Module(ARCHIVE_MODULE_NAME).Upgrade(4, 5)
                .Do(new AddContentEditorWebPartToPage() { PageUrl = "Archive/Forms/AllItems.aspx", Content = RibbonService.GetHideStandardListRibbonScript(ARCHIVE_LIST_TITLE, "Ribbon.DocumentStoreArchiveLibTab") });
        }
    }
}
