/*
 * Registers three ordered upgrade steps for the subdivisions page module on the data model passed
 * to Configure, which only forwards to ConfigureUpgrade. The first step creates a generic list of
 * company subdivisions with a hyperlink column and a text column and adds both to the list's
 * default view. The second places a view of that list on default.aspx with two client-side scripts
 * and adds a stylesheet to the same page. The third creates a picture library, and each step
 * begins at the version where the previous one ends.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Класс запускает загрузку модели данных "Подразделения-Страница"
    /// </summary>
    public class RootDepartmentsPageDataModelConfigurator
    {
        #region Константы
        /// <summary>
        /// All three Module calls below use this one name, so their version ranges 0 to 1, 1 to 2
        /// and 2 to 3 form a single chain; giving one call a different name would split that chain.
        /// </summary>
        public const string ROOT_DEP_MODULE_NAME = "DepMainPage";
        /// <summary>
        /// Every step that targets the subdivisions list uses this constant instead of a literal,
        /// so the column, view and page steps always match the name given to CreateList.
        /// </summary>
        public const string SUBDEPS_LIST_INTERNAL_NAME = "SubDeps";
        public const string SUBDEPS_LIST_TITLE = "Подразделения компании";
        #endregion // Константы

        #region Публичные методы
        /// <summary>
        /// Конфигурация слоя данных
        /// </summary>
        public void Configure(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
            ConfigureUpgrade(dataModel);
        }
        #endregion // Публичные методы

        #region Закрытые методы
        #region Конфигурация Upgrade
        private void ConfigureUpgrade(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
            // Version 0 to 1. The list has to exist before columns are added, and the columns have
            // to exist before AddDefaultViewColumn refers to them by the same internal names
            // Picture and DepLink, so these Do calls must stay in this order.
            dataModel.Module(ROOT_DEP_MODULE_NAME)
                .Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    InternalName = SUBDEPS_LIST_INTERNAL_NAME,
                    Title = SUBDEPS_LIST_TITLE,
                    ListTemplateType = SPListTemplateType.GenericList,
                    EnableModeration = false,
                    IsOnQuickLaunch = false
                })
                .Do(new AddUrlColumnToList
                {
                    ListInternalName = SUBDEPS_LIST_INTERNAL_NAME,
                    DisplayName = "Изображение",
                    InternalName = "Picture",
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                    IsLibrary = false
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName= SUBDEPS_LIST_INTERNAL_NAME,
                    DisplayName = "Ссылка на отдел",
                    InternalName = "DepLink"                        
                })
                .Do(new AddDefaultViewColumn
                {
                    ListInternalName = SUBDEPS_LIST_INTERNAL_NAME,
                    InternalName = "Picture",
                    IsLibrary = false
                })
                .Do(new AddDefaultViewColumn
                {
                    ListInternalName = SUBDEPS_LIST_INTERNAL_NAME,
                    InternalName = "DepLink",
                    IsLibrary = false
                });



            // Version 1 to 2 needs the list from the previous step. JSLink holds two script paths
            // separated by a pipe, and SharePoint loads them in that order, so jQuery comes before
            // the rendering script. The web part goes into the Left zone of default.aspx at index
            // 1 with no chrome, showing the view titled Все элементы.
            dataModel.Module(ROOT_DEP_MODULE_NAME)
                .Upgrade(1, 2, "")
                .Do(new AddViewToPage
                {
                    DestPageRelativeUrl = "default.aspx",
                    DestZoneIndex = 1,
                    SourceListInternalName = SUBDEPS_LIST_INTERNAL_NAME,
                    WebPartTitle = SUBDEPS_LIST_TITLE,
                    DestZoneName = "Left",
                    WebPartChromeType = PartChromeType.None,
                    ListViewTitle = "Все элементы",
                    JSLink = "/_layouts/15/jquery-1.9.1.js|/_layouts/15/daltedor.typical/js/daltedor.subdepsCSR.js"
                })
                .Do(new AddCSSToPage
                {
                    PageUrl = "default.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Typical/css/rootdepview.css"
                })
                ;

            // Version 2 to 3 only creates a picture library with internal name Pictures; no
            // columns or views are configured for it here.
            dataModel.Module(ROOT_DEP_MODULE_NAME)
                .Upgrade(2, 3, "")
                .Do(new CreateList
                {
                    InternalName = "Pictures",
                    Title = "Библиотека изображений",
                    ListTemplateType = SPListTemplateType.PictureLibrary,
                    IsOnQuickLaunch = false
                });
        }
        #endregion // Конфигурация Upgrade
        #endregion // Закрытые методы
    }
}
