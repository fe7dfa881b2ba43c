/*
 * Registers the internal-documents library. ConfigureData declares the list model with Title and
 * Created columns. ConfigureUpgrade then reuses the shared library template for versions 0 to 3
 * and adds two steps of its own. Version 3 to 4 loads scripts on the list page and hides the
 * standard ribbon, and version 4 to 5 attaches an extra ItemDeleted receiver.
 */
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Core.Constants;
using System;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class InternalDocumentsDataModelConfigurator
    {
        public const string INT_DOCS_MODULE_NAME = "InternalDocuments";
        public const string INT_DOCS_LIST_INTERNAL_NAME = "InternalDocuments";
        public const string INT_DOCS_LIST_TITLE = "Внутренние документы";

        public void Configure(DataModel dataModel)
        {
            ConfigureData(dataModel);
            ConfigureUpgrade(dataModel);
        }

        private void ConfigureData(DataModel dataModel)
        {
            dataModel.Module(INT_DOCS_MODULE_NAME)
                .List(new ListDefinition { InternalName = INT_DOCS_LIST_INTERNAL_NAME, Title = INT_DOCS_LIST_TITLE })
                .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Название" })
                .Column(new ColumnDefinition { InternalName = "Created", DisplayName = "Создано", PropertyType = typeof(DateTime) });
        }

        private void ConfigureUpgrade(DataModel dataModel)
        {
            DocumentLibraryTemplate.CreateLibrary(dataModel, INT_DOCS_MODULE_NAME, INT_DOCS_LIST_TITLE, INT_DOCS_LIST_INTERNAL_NAME);

            // Numbering continues at 3 because CreateLibrary has already registered steps 0 to 1,
            // 1 to 2 and 2 to 3 under this same module name.
            dataModel.Module(INT_DOCS_MODULE_NAME).Upgrade(3, 4)
                .Do(new SetXsltListWebPartJSLink()
                    {
                        WebPartTitle = INT_DOCS_LIST_TITLE,
                        PageRelativeUrl = "InternalDocuments/Forms/AllItems.aspx",
                        JSLinkURL = JavascriptFilesExtensions.GetJSLink(new[] { JavascriptFiles.Jquery, JavascriptFiles.DaltedorLibJS })
                    })
                .Do(new AddContentEditorWebPartToPage() { PageUrl = "/InternalDocuments/Forms/AllItems.aspx", Content = RibbonService.GetHideStandardListRibbonScript(INT_DOCS_LIST_TITLE, "Ribbon.InternalDocumentsLibTab") });

            // The template binds the same receiver class to six item events but not to
            // ItemDeleted. This step adds that after-event for this library only, alongside the
            // template's ItemDeleting before-event. The archive library does not receive it.
            dataModel.Module(INT_DOCS_MODULE_NAME).Upgrade(4, 5)
                .Do(new AddEventReceiverToList
                {
                    InternalName = INT_DOCS_LIST_INTERNAL_NAME,
                    EventReceiverType = Microsoft.SharePoint.SPEventReceiverType.ItemDeleted,
                    AssemblyFullName = "DALTEDOR.DocumentStore, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver",
                    IsLibrary = true
                });
        }
    }
}
