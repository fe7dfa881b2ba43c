/*
 * Describes the "DocumentStore" module twice: as a list definition whose Title column is typed as
 * string, and as a single 0→1 upgrade step that creates the matching document library.
 */
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.Typical.SharePointDataModel
{
    public class DocumentStoreConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            // Precondition: dataModel must not be null, since both statements call Module on it.
            Contract.Requires(dataModel != null);

            dataModel.Module("DocumentStore")
                .List(new ListDefinition {Title = "Хранилище документов", InternalName = "DocumentStore"})
                .Column(new ColumnDefinition {InternalName = "Title", DisplayName = "Название", PropertyType = typeof (string)});

            // Creates the library from the document-library template and shows it on the Quick
            // Launch menu.
            dataModel.Module("DocumentStore").Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    InternalName = "DocumentStore",
                    Title = "Хранилище документов",
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    IsOnQuickLaunch = true,
                    Description = "Хранилище документов располагается на сайте Документы"
                });
        }
    }
}
