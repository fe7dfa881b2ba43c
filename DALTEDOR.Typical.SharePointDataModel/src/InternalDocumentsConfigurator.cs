/*
 * Configures the "InternalDocuments" document library. Configure calls CreateList, which holds the
 * 0→1 step that creates the library, then ConfigureUpgrade, which holds the 1→2 step that adds an
 * IsPublic column. Last it calls ConfigureData, which defines the list with a Title column and a
 * Created column. The public constants tie the module name, the list's internal name and its title
 * together for all three methods.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.Typical.SharePointDataModel
{
    public class InternalDocumentsConfigurator
    {
        /// <summary>
        /// Module name and list internal name are equal strings but are separate constants; steps
        /// refer to the list only through docInternalName.
        /// </summary>
        public const string docModuleName = "InternalDocuments";
        public const string docInternalName = "InternalDocuments";
        public const string docTitleName = "Внутренние документы";

        public const string taskInternalName = "DepartmentTasks";

        /// <summary>
        /// The calls cover versions 0→1, then 1→2, then the list definition.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            CreateList(dataModel);
            ConfigureUpgrade(dataModel);
            ConfigureData(dataModel);
        }

        private void ConfigureData(DataModel dataModel)
        {
            dataModel.Module(docModuleName)
                .List(new ListDefinition {InternalName = docInternalName, Title = docTitleName})
                .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Название" })
                .Column(new ColumnDefinition { InternalName = "Created", DisplayName = "Создано", PropertyType = typeof(System.DateTime) });
        }

        private void ConfigureUpgrade(DataModel dataModel)
        {
            // Adds the IsPublic yes/no column and puts it in the default view. Both actions use
            // the same internal name, so renaming one requires renaming the other.
            dataModel.Module(docModuleName).Upgrade(1, 2, "")
                .Do(new AddBooleanColumnToLibrary
                    {ListInternalName = docInternalName, InternalName = "IsPublic", DisplayName = "Публичный"})
                .Do(new AddDefaultViewColumnToLibrary {ListInternalName = docInternalName, InternalName = "IsPublic"});
        }

        private void CreateList(DataModel dataModel)
        {
            dataModel.Module(docModuleName).Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    Title = docTitleName,
                    InternalName = docInternalName,
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    IsOnQuickLaunch = true
                });
        }
    }
}
