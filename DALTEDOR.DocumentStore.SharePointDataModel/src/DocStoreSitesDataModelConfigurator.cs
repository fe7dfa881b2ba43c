/*
 * Describes a generic list in which each row records a document-store site's web URL, list title
 * and list internal name. Configure declares the list and its columns in the model, then
 * ConfigureUpgrade registers the steps that build it. Version 0 to 1 creates the list and its
 * three text columns, and version 1 to 2 arranges the default view.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class DocStoreSitesDataModelConfigurator
    {
        /// <summary>
        /// CreateList, every column step and the view step refer to the list through this constant.
        /// </summary>
        public const string DOCSITES_LIST_INTERNAL_NAME = "DocStoreSites";
        public const string DOCSITES_LIST_TITLE = "Сайты хранилищ документов";

        public void Configure(DataModel dataModel)
        {
            // The module name is repeated as a literal in ConfigureUpgrade. Both copies must match
            // so that the list definition and its upgrade steps belong to one module.
            dataModel.Module("DocsSites")
                .List(new ListDefinition { Title = DOCSITES_LIST_TITLE, InternalName = DOCSITES_LIST_INTERNAL_NAME })
                .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Название", PropertyType = typeof(string) })
                .Column(new ColumnDefinition { InternalName = "WebUrl", DisplayName = "Url списка", PropertyType = typeof(string) })
                .Column(new ColumnDefinition { InternalName = "DocListTitle", DisplayName = "Название списка", PropertyType = typeof(string) })
                .Column(new ColumnDefinition { InternalName = "ListInternalName", DisplayName = "Внутреннее имя списка", PropertyType = typeof(string) });

            ConfigureUpgrade(dataModel);
        }

        private void ConfigureUpgrade(DataModel dataModel)
        {
            // Title is not added here because a generic list already has a Title field. Only the
            // three extra text columns are created, after the list itself, since each column step
            // looks the list up by its internal name.
            dataModel.Module("DocsSites").Upgrade(0, 1)
                .Do(new CreateList()
                {
                    InternalName = DOCSITES_LIST_INTERNAL_NAME,
                    Title = DOCSITES_LIST_TITLE,
                    ListTemplateType = SPListTemplateType.GenericList,
                    EnableModeration = false,
                    IsOnQuickLaunch = false
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = DOCSITES_LIST_INTERNAL_NAME,
                    InternalName = "WebUrl",
                    DisplayName = "Url списка",
                    IsLibrary = false
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = DOCSITES_LIST_INTERNAL_NAME,
                    InternalName = "DocListTitle",
                    DisplayName = "Название списка",
                    IsLibrary = false
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = DOCSITES_LIST_INTERNAL_NAME,
                    InternalName = "ListInternalName",
                    DisplayName = "Внутреннее имя списка",
                    IsLibrary = false
                });

            dataModel.Module("DocsSites").Upgrade(1, 2)
                .Do(new SetDefaultViewColumnInOrder()
                {
                    ListInternalName = DOCSITES_LIST_INTERNAL_NAME,
                    InternalNames = new[] { "LinkTitle", "WebUrl", "DocListTitle", "ListInternalName" }
                }
            );
        }
    }
}
