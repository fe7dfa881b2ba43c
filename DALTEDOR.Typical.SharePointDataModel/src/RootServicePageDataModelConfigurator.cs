/*
 * Registers two ordered upgrade steps for the services page module on the data model passed to
 * Configure, which only forwards to ConfigureUpgrade. The first step creates a generic services
 * list with a hyperlink column and a text column and adds both to its default view. The second
 * places a view of that list on SitePages/Сервисы.aspx with two client-side scripts and adds a
 * stylesheet to that page. The structure matches the subdivisions page configurator, but the page,
 * zone, column and script differ.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Класс запускает загрузку модели данных "Сервисы-Страница"
    /// </summary>
    public class RootServicePageDataModelConfigurator
    {
        #region Константы
        /// <summary>
        /// Both Module calls below use this name, which links their version ranges 0 to 1 and 1 to
        /// 2 into one chain for this module.
        /// </summary>
        public const string ROOT_SERV_MODULE_NAME = "ServRootPage";
        /// <summary>
        /// This constant is the only link between the created list and the column, view and page
        /// steps, so they stay in agreement when it changes.
        /// </summary>
        public const string SERVICES_LIST_INTERNAL_NAME = "Services";
        public const string SERVICES_LIST_TITLE = "Сервисы";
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
            // Version 0 to 1. The list is created first, then the Picture and ServiceLink columns,
            // and only after that are those same internal names added to the default view, so the
            // order of the Do calls is required.
            dataModel.Module(ROOT_SERV_MODULE_NAME)
                .Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    InternalName = SERVICES_LIST_INTERNAL_NAME,
                    Title = SERVICES_LIST_TITLE,
                    ListTemplateType = SPListTemplateType.GenericList,
                    EnableModeration = false,
                    IsOnQuickLaunch = false
                })
                .Do(new AddUrlColumnToList
                {
                    ListInternalName = SERVICES_LIST_INTERNAL_NAME,
                    DisplayName = "Изображение",
                    InternalName = "Picture",
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                    IsLibrary = false
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = SERVICES_LIST_INTERNAL_NAME,
                    DisplayName = "Ссылка на сервис",
                    InternalName = "ServiceLink"
                })
                .Do(new AddDefaultViewColumn
                {
                    ListInternalName = SERVICES_LIST_INTERNAL_NAME,
                    InternalName = "Picture",
                    IsLibrary = false
                })
                .Do(new AddDefaultViewColumn
                {
                    ListInternalName = SERVICES_LIST_INTERNAL_NAME,
                    InternalName = "ServiceLink",
                    IsLibrary = false
                });



            // Version 1 to 2. The web part is placed in the MainColumn zone at index 0 of the page
            // under SitePages, and the stylesheet goes on the same page. JSLink lists jQuery
            // before the rendering script, separated by a pipe, so SharePoint loads jQuery first.
            dataModel.Module(ROOT_SERV_MODULE_NAME)
                .Upgrade(1, 2, "")
                .Do(new AddViewToPage
                {
                    DestPageRelativeUrl = "SitePages/Сервисы.aspx",
                    DestZoneIndex = 0,
                    SourceListInternalName = SERVICES_LIST_INTERNAL_NAME,
                    WebPartTitle = SERVICES_LIST_TITLE,
                    DestZoneName = "MainColumn",
                    WebPartChromeType = PartChromeType.None,
                    ListViewTitle = "Все элементы",
                    JSLink = "/_layouts/15/jquery-1.9.1.js|/_layouts/15/daltedor.typical/js/daltedor.servicesCSR.js"
                })
                .Do(new AddCSSToPage
                {
                    PageUrl = "SitePages/Сервисы.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Typical/css/rootServiceView.css"
                })
                ;

        }
        #endregion // Конфигурация Upgrade
        #endregion // Закрытые методы
    }
}
