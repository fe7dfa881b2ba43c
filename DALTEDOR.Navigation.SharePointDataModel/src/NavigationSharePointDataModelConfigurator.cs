/*
 * Builds the Navigation data model for one SharePoint list of menu nodes, which holds a title, a
 * link, an indent and an order number for each node. Configure creates the model, fills in the
 * list and column definitions, then registers the upgrade steps that create the list and add its
 * columns, and returns the model. Both private steps look up the module by the same name constant.
 * The upgrade steps name the list through the same constant as the definition.
 */
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;

namespace DALTEDOR.Navigation
{
    public class NavigationSharePointDataModelConfigurator
    {
        #region const
        public const string DATA_MODEL_NAME = "Navigation";
        /// <summary>
        /// The module name and the list internal name have the same value but are kept as separate
        /// constants, so either can change without the other.
        /// </summary>
        public const string MODULE_NAME_QUICK_LAUNCH = "QuickLaunch";
        public const string LIST_NAME_NAVIGATION = "QuickLaunch";
        public const string LIST_TITLE_NAVIGATION = "Панель быстрого доступа";
        #endregion

        #region public methods
        /// <summary>
        /// Each call builds a new DataModel, so no state carries over between calls. The
        /// definitions are added before the upgrade steps.
        /// </summary>
        public DataModel Configure()
        {
            DataModel model = new DataModel(DATA_MODEL_NAME);

            ConfigureData(model);

            ConfigureUpgrade(model);

            return model;
        }
        #endregion

        #region private methods
        private void ConfigureData(DataModel model)
        {
            // LinkURL is typed as SPFieldUrlValue, and Indent and OrderNumber as double. Title
            // sets no PropertyType, so it keeps whatever default ColumnDefinition has.
            model.Module(MODULE_NAME_QUICK_LAUNCH).List
                (new ListDefinition()
                {
                    InternalName = LIST_NAME_NAVIGATION,
                    Title = LIST_TITLE_NAVIGATION
                })
                .Column(new ColumnDefinition()
                {
                    InternalName = "Title",
                    DisplayName = "Название"
                })
                .Column(new ColumnDefinition()
                {
                    InternalName = "LinkURL",
                    DisplayName = "Ссылка",
                    PropertyType = typeof(SPFieldUrlValue)
                })
                .Column(new ColumnDefinition()
                {
                    InternalName = "Indent",
                    DisplayName = "Отступ",
                    PropertyType = typeof(double)
                })
                .Column(new ColumnDefinition()
                {
                    InternalName = "OrderNumber",
                    DisplayName = "Порядковый номер",
                    PropertyType = typeof(double)
                });
        }

        private void ConfigureUpgrade(DataModel model)
        {
            // The list is created as a generic list with grid editing, folders and moderation
            // turned off. It stays visible but is left out of the site's own Quick Launch.
            model.Module(MODULE_NAME_QUICK_LAUNCH).Upgrade("")
                .Do(new CreateList()
                    {
                        InternalName = LIST_NAME_NAVIGATION,
                        Title = LIST_TITLE_NAVIGATION,
                        Description = "Список содержит информацию об узлах иерархии навигационных панелей меню",
                        DisableGridEditing = true,
                        EnableFolderCreation = false,
                        EnableModeration = false,
                        IsHidden = false,
                        IsOnQuickLaunch = false,
                        ListTemplateType = SPListTemplateType.GenericList
                    });
            // The Do calls are chained on a second Upgrade call with the same key. Their
            // ListInternalName and display names must match the definitions above. Indent and
            // OrderNumber accept values from 0 to 100000.
            model.Module(MODULE_NAME_QUICK_LAUNCH).Upgrade("")
                .Do(new AddUrlColumnToList()
                    {
                        ListInternalName = LIST_NAME_NAVIGATION,
                        InternalName = "LinkURL",
                        DisplayName = "Ссылка",
                        Required = true,
                        SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink
                })
                .Do(new AddNumberColumnToList()
                    {
                        ListInternalName = LIST_NAME_NAVIGATION,
                        InternalName = "Indent",
                        DisplayName = "Отступ",
                        Required = false,
                        Min = 0.0D,
                        Max = 100000.0D,
                        CountDecimalPlaces = SPNumberFormatTypes.Automatic
                    })
                .Do(new AddNumberColumnToList()
                    {
                        ListInternalName = LIST_NAME_NAVIGATION,
                        InternalName = "OrderNumber",
                        DisplayName = "Порядковый номер",
                        Required = false,
                        Min = 0.0D,
                        Max = 100000.0D,
                        CountDecimalPlaces = SPNumberFormatTypes.Automatic
                    });
        }
        #endregion
    }
}
