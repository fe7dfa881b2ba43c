/*
 * Declares the main document-store library in the model and registers two upgrade steps. Version 0
 * to 1 creates the library with a description. Version 1 to 2 loads the script bundle on its list
 * page and adds a web part whose content hides the standard list ribbon for the custom tab.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core.Constants;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class DocumentStoreDataModelConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            dataModel.Module("DocumentStore")
                .List(new ListDefinition { Title = "Хранилище документов", InternalName = "DocumentStore" })
                .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Название", PropertyType = typeof(string) });

            // The library is created directly, not through DocumentLibraryTemplate, so it gets no
            // IsPublic column and no event receivers.
            dataModel.Module("DocumentStore").Upgrade(0, 1)
                .Do(new CreateList()
                {
                    InternalName = "DocumentStore",
                    Title = "Хранилище документов",
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    IsOnQuickLaunch = true,
                    Description = "Хранилище документов располагается на сайте Документы"
                });

            dataModel.Module("DocumentStore").Upgrade(1, 2)
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "Хранилище документов",
                    PageRelativeUrl = "DocumentStore/Forms/AllItems.aspx",
                    JSLinkURL = JavascriptFilesExtensions.GetJSLink(new[] { JavascriptFiles.Jquery, JavascriptFiles.DaltedorLibJS })
                })
                .Do(new AddContentEditorWebPartToPage() { PageUrl = "/DocumentStore/Forms/AllItems.aspx", Content = RibbonService.GetHideStandardListRibbonScript("Хранилище документов", "Ribbon.DocumentStoreLibTab") });
        }
    }
}
