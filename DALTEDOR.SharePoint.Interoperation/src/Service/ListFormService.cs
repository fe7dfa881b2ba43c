/*
 * Creates SharePoint list form pages, places list web parts on pages and connects a list form to
 * another web part, all through the shared-scope limited web part manager. Form creation runs
 * through three CreateListForm overloads. The first resolves the list from its URL, the second
 * builds the target page URL, and the protected third replaces any existing page, adds a form page
 * holding one ListFormWebPart in the "Main" zone, optionally makes it a list default and updates
 * the list. The connection overloads look up the parent and child lists through the shared
 * listServiceInst, whose IsLibrary flag is set before each lookup, and connect the display form's
 * list form part as a row provider to a consumer part found by title. The remaining methods add or
 * delete XsltListViewWebPart instances and set form URLs or template names on lists and content
 * types.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.Core;
using DALTEDOR.Core.Util;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <exclude/>
    public class ListFormService
    {
        #region Конструктор

        /// <summary>
        /// Shared list lookup helper; the connection methods assign its IsLibrary flag before each
        /// lookup and never reset it, so the last value stays on this instance for later calls.
        /// </summary>
        private ListService listServiceInst = new ListService();

        #endregion

        /// <summary>
        /// Зона для записи веб-части
        /// </summary>
        private const string defaultZoneName = "Main";

        /// <summary>
        /// Создает и устанавливает свойства для формы списка SharePoint
        /// </summary>
        /// <param name="web"></param>
        /// <param name="relativeListUrl"></param>
        /// <param name="formName"></param>
        /// <param name="pageType"></param>
        /// <param name="isSetDefaultForm">true - Установить форму для списка по умолчанию</param>
        public virtual void CreateListForm(SPWeb web, string relativeListUrl, string formName, PAGETYPE pageType, bool isSetDefaultForm)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeListUrl, "relativeListUrl");
            CheckHelper.CheckNull(formName, "formName");
            CheckHelper.CheckNull(pageType, "pageType");

            // Resolves the list from its web-relative URL, then takes the same path as the SPList
            // overload.
            SPList list = listServiceInst.GetByRelativeUrl(web, relativeListUrl);

            CreateListForm(web, list, formName, pageType, isSetDefaultForm);
        }

        /// <summary>
        /// Создает и устанавливает свойства для формы списка SharePoint
        /// </summary>
        /// <param name="web"></param>
        /// <param name="isSetDefaultForm">true - Установить форму для списка по умолчанию</param>
        public virtual void CreateListForm(SPWeb web, SPList list, string formName, PAGETYPE pageType, bool isSetDefaultForm)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(formName, "formName");
            CheckHelper.CheckNull(pageType, "pageType");

            SPFolder rootFolder = list.RootFolder;
            // The result is server-relative: the web path joined with the list's root folder URL,
            // then the form name plus ".aspx"; for formName "MyEdit" the URL ends in
            // "/MyEdit.aspx".
            string newFormUrl = UrlHelper.Concat(web.ServerRelativeUrl, rootFolder.Url) + "/" + formName + ".aspx";
            CreateListForm(web, list, pageType, isSetDefaultForm, rootFolder, newFormUrl);
        }

        protected virtual void CreateListForm(SPWeb web, SPList list, PAGETYPE pageType, bool isSetDefaultForm, SPFolder rootFolder, string newFormUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(rootFolder, "rootFolder");
            CheckHelper.CheckNull(pageType, "pageType");
            CheckHelper.CheckNull(newFormUrl, "newFormUrl");

            // Any page already at the target URL is removed first, so Files.Add below creates a
            // fresh page; PageServiceInst builds a new PageService on each access.
            PageServiceInst.DeleteIfExist(web, newFormUrl);

            // Turned on before the file and web part writes and turned off again as the last step.
            web.AllowUnsafeUpdates = true;

            // Adds an empty form page in the list's root folder at the computed URL.
            var newForm = rootFolder.Files.Add(newFormUrl, SPTemplateFileType.FormPage);

            // The manager edits the shared (all users) view of the page and is disposed when the
            // block ends.
            using (SPLimitedWebPartManager wpm = newForm.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // The part is bound by list ID; ListName holds the same GUID in "B" format (braces
                // and hyphens), uppercased, and the title, description, icon and title link are
                // copied from the list.
                var listFormWp = new ListFormWebPart
                    {
                        ListId = list.ID, 
                        ListName = list.ID.ToString("B").ToUpper(), 
                        PageType = pageType,
                        Title = list.Title,
                        Description = list.Description,
                        CatalogIconImageUrl = list.ImageUrl,
                        TitleUrl = list.DefaultViewUrl
                    };
                // Index 0 puts the list form first in the zone.
                wpm.AddWebPart(listFormWp, defaultZoneName, 0);
            }
            // Only the display, edit and new form types change a list default; see
            // SetDefaultListForm.
            if (isSetDefaultForm) SetDefaultListForm(list, pageType, newFormUrl);

            // Persists any default form URL assigned just above.
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Imports a web part from a definition file on the local file system and adds it to the
        /// "Main" zone of the given page at index 9.
        /// </summary>
        protected virtual void AddWebPartFromFile(SPFile newForm, string dwpfile)
        {
            CheckHelper.CheckNull(newForm, "newForm");
            CheckHelper.CheckNull(dwpfile, "dwpfile");

            // Contract.Assert is evaluated only in builds that define DEBUG or CONTRACTS_FULL.
            Contract.Assert(File.Exists(dwpfile));

            using (SPLimitedWebPartManager wpm = newForm.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // DTD processing is prohibited, so a definition file containing a DOCTYPE is
                // rejected rather than processed.
                XmlReader xmlReader = new XmlTextReader(dwpfile) { DtdProcessing = DtdProcessing.Prohibit };

                string importErrorMessage;

                // Builds the web part object from the XML definition through the page's manager.
                System.Web.UI.WebControls.WebParts.WebPart wp = wpm.ImportWebPart(xmlReader, out importErrorMessage);

                wpm.AddWebPart(wp, defaultZoneName, 9);
            }
        }

        /// <summary>
        /// Adds the same ListFormWebPart configuration as CreateListForm, but to an existing page
        /// and without touching list defaults, AllowUnsafeUpdates or list.Update.
        /// </summary>
        protected virtual void AddListFormWebPart(SPList list, PAGETYPE pageType, SPFile newForm)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(pageType, "pageType");
            CheckHelper.CheckNull(newForm, "newForm");

            using (SPLimitedWebPartManager wpm = newForm.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                var listFormWp = new ListFormWebPart
                {
                    ListId = list.ID,
                    ListName = list.ID.ToString("B").ToUpper(),
                    PageType = pageType,
                    Title = list.Title,
                    Description = list.Description,
                    CatalogIconImageUrl = list.ImageUrl,
                    TitleUrl = list.DefaultViewUrl
                };
                
                wpm.AddWebPart(listFormWp, defaultZoneName, 0);
            }
        }

        /// <summary>
        /// Single-field form: each field name is wrapped in a one-element array and passed to the
        /// array overload, which takes the consumer title from the child list.
        /// </summary>
        public void CreateWebPartsConnection(SPWeb web, string parentLisInternaltName, string childListInternalName,
            string parentFieldInternalName,
            string childFieldInternalName, string displayFormPage = null, bool parentListIsLibrary = false, bool childListIsLibrary = false)
        {
            CreateWebPartsConnection(web, parentLisInternaltName, childListInternalName,
                new[] { parentFieldInternalName },
                new[] { childFieldInternalName }, displayFormPage, parentListIsLibrary, childListIsLibrary);
        }

        public void CreateWebPartsConnection(SPWeb web, string parentLisInternaltName, string childListInternalName,
            string consumerWebPartTitle,
            string[] providerFieldNames,
            string[] consumerFieldNames, string displayFormPage = null, bool parentListIsLibrary = false, bool childListIsLibrary = false)
        {
            // The flag is set before each lookup so the parent and the child can be of different
            // kinds; the child's value is what remains on the shared instance afterwards.
            listServiceInst.IsLibrary = parentListIsLibrary;
            SPList parentList = listServiceInst.GetList(web, parentLisInternaltName);

            listServiceInst.IsLibrary = childListIsLibrary;
            SPList childList = listServiceInst.GetList(web, childListInternalName);

            // A null or empty title falls back to the child list's title.
            if (string.IsNullOrEmpty(consumerWebPartTitle)) consumerWebPartTitle = childList.Title;

            // The transformer carries the provider's row field names and the consumer's field
            // names used by the connection.
            SPRowToParametersTransformer transformerInst = new SPRowToParametersTransformer();
            transformerInst.ProviderFieldNames = providerFieldNames;
            transformerInst.ConsumerFieldNames = consumerFieldNames;

            // With displayFormPage given, the page is taken from the parent list's root folder,
            // e.g. "CustomDisp.aspx" under the list folder; otherwise the list's current default
            // display form is used.
            var displayFormUrl = !string.IsNullOrEmpty(displayFormPage)
                ? SPUtility.ConcatUrls(SPUtility.ConcatUrls(web.ServerRelativeUrl, parentList.RootFolder.Url),
                    displayFormPage)
                : parentList.DefaultDisplayFormUrl;

            SPFile displayForm = web.GetFile(displayFormUrl);

            using (SPLimitedWebPartManager lwpm = displayForm.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // The provider is the first part whose runtime type is exactly ListFormWebPart, so
                // subclasses do not match; the consumer is the first part whose title equals
                // consumerWebPartTitle.
                var listFormWebPart = lwpm.WebParts.Cast<Microsoft.SharePoint.WebPartPages.WebPart>().Where(w => w.GetType() == typeof(ListFormWebPart)).FirstOrDefault();
                var consumerWebPart = lwpm.WebParts.Cast<Microsoft.SharePoint.WebPartPages.WebPart>().Where(w => w.Title == consumerWebPartTitle).FirstOrDefault();

                // These assumptions inform the contract checker and are evaluated only in DEBUG or
                // CONTRACTS_FULL builds.
                Contract.Assume(listFormWebPart != null);
                Contract.Assume(consumerWebPart != null);

                // Key of the row provider connection point in the list form part's provider
                // connection points.
                var providerConst = "ListFormRowProvider_WPQ_";

                ProviderConnectionPoint providerConnection;
                if (listFormWebPart.GetType() == typeof(ListFormWebPart))
                    providerConnection = lwpm.GetProviderConnectionPoints(listFormWebPart)[providerConst];
                else throw new ApplicationException("Веб часть " + listFormWebPart.Title + "должна быть типа ListFormWebPart");

                // Key of the filter consumer connection point looked up on the consumer part.
                var consumerField = "DFWP Filter Consumer ID";

                var field = consumerField;

                var consumerConnect = lwpm.GetConsumerConnectionPoints(consumerWebPart)[field];

                // Joins provider and consumer through the transformer; the connection is made on
                // the display form page through the limited manager.
                lwpm.SPConnectWebParts(
                    listFormWebPart,
                    providerConnection,
                    consumerWebPart,
                    consumerConnect,
                    transformerInst);
            }
        }

        /// <summary>
        /// Resolves the child list only to read its title, which becomes the consumer web part
        /// title; the called overload looks up both lists again.
        /// </summary>
        public void CreateWebPartsConnection(SPWeb web, string parentLisInternaltName, string childListInternalName,
            string[] providerFieldNames,
            string[] consumerFieldNames, string displayFormPage = null, bool parentListIsLibrary = false, bool childListIsLibrary = false)
        {
            listServiceInst.IsLibrary = childListIsLibrary;
            SPList childList = listServiceInst.GetList(web, childListInternalName);

            string consumerWebPartTitle = childList.Title;

            CreateWebPartsConnection(web, parentLisInternaltName, childListInternalName, consumerWebPartTitle,
                providerFieldNames, consumerFieldNames, displayFormPage, parentListIsLibrary, childListIsLibrary);
        }

        #region Установка веб частей Xslt

        /// <summary>
        /// Создает и устанавливает свойства для XsltList web-части
        /// </summary>
        /// <returns>Созданная web-часть</returns>
        public virtual XsltListViewWebPart AddXsltListViewWebPart(SPWeb web, string sourceListInternalName, string destPageUrl, string destZoneName, int destZoneIndex,
                                                    string webPartTitle, string listViewTitle = "",
                                                    string titleIconImageUrl = "", PartChromeType webPartChromeType = PartChromeType.Default,
                                                    string jSLink = "", bool IsLibrary = false, int rowLimit = 100, string listWebUrl = null)
        {
            // The page is fetched by the URL exactly as given; AddAndConfigXsltListViewWebPart
            // passes the page's web-relative Url.
            SPFile destPage = web.GetFile(destPageUrl);

            using (SPLimitedWebPartManager wpm = destPage.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                var xsltListViewWebPart = new XsltListViewWebPart();
                xsltListViewWebPart.AllowEdit = true;
                // A local ListService carries the IsLibrary argument, so the shared
                // listServiceInst keeps its flag.
                ListService listService = new ListService {IsLibrary = IsLibrary };

                SPWeb listWeb = null;
                try
                {
                    SPList sourceList = null;
                    if (!string.IsNullOrEmpty(listWebUrl))
                    {
                        // With listWebUrl set, the list is read from that web and WebId points the
                        // part at it; the opened web is disposed in the finally block.
                        listWeb = web.Site.OpenWeb(listWebUrl);
                        xsltListViewWebPart.WebId = listWeb.ID;
                        sourceList = listService.GetList(listWeb, sourceListInternalName);
                    }
                    else
                    {
                        sourceList = listService.GetList(web, sourceListInternalName);
                    }

                    // The list is referenced by its GUID in "B" format, uppercased with invariant
                    // casing.
                    xsltListViewWebPart.ListName = sourceList.ID.ToString("B").ToUpperInvariant();

                    // Title links below are built on the web that actually holds the list.
                    SPWeb targetWeb = listWeb ?? web;

                    //Настроили веб-часть
                    xsltListViewWebPart.AllowEdit = true;
                    xsltListViewWebPart.AsyncRefresh = true;
                    xsltListViewWebPart.Title = string.IsNullOrEmpty(webPartTitle) ? sourceList.Title : webPartTitle;
                    xsltListViewWebPart.ChromeType = PartChromeType.TitleOnly;
                    // A named view sets both ViewGuid and the title link to that view; otherwise
                    // only the title link is set, to the list's default view.
                    if (!string.IsNullOrEmpty(listViewTitle))
                    {
                        xsltListViewWebPart.ViewGuid = sourceList.Views[listViewTitle].ID.ToString();
                        xsltListViewWebPart.TitleUrl = SPUtility.ConcatUrls(targetWeb.Url, sourceList.Views[listViewTitle].Url);
                    }
                    else
                        xsltListViewWebPart.TitleUrl = SPUtility.ConcatUrls(targetWeb.Url, sourceList.DefaultView.Url);
                    xsltListViewWebPart.TitleIconImageUrl = titleIconImageUrl;
                    xsltListViewWebPart.ChromeType = webPartChromeType;
                    xsltListViewWebPart.JSLink = jSLink;
                }
                finally
                {
                    // Disposes only the web opened here; the caller's web stays open.
                    if (listWeb != null)
                        listWeb.Dispose();
                }

                // The part is added after the list web is disposed; it holds only the IDs, URLs
                // and settings assigned above, and SaveChanges stores those values for the added
                // part.
                wpm.AddWebPart(xsltListViewWebPart, destZoneName, destZoneIndex);
                wpm.SaveChanges(xsltListViewWebPart);
                return xsltListViewWebPart;
            }
        }

        /// <summary>
        /// Удаление веб-части по ее Id
        /// </summary>
        /// <param name="web"></param>
        /// <param name="destPageRelativeUrl"></param>
        /// <param name="webPartId">Id веб-части</param>
        public void DeleteWebPartById(SPWeb web, string destPageRelativeUrl, string webPartId)
        {
            SPFile destPage = web.GetFile(destPageRelativeUrl);

            using (SPLimitedWebPartManager wpm = destPage.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // First throws InvalidOperationException when no web part on the page has the
                // given ID.
                var webPart = wpm.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>().First(webPart1 => webPart1.ID == webPartId);
                wpm.DeleteWebPart(webPart);
            }
        }

        #endregion

        /// <summary>
        /// Установить форму по умолчанию для списка
        /// </summary>
        /// <param name="list"></param>
        /// <param name="pageType"></param>
        /// <param name="newFormUrl"></param>
        protected virtual void SetDefaultListForm(SPList list, PAGETYPE pageType, string newFormUrl)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(pageType, "pageType");
            CheckHelper.CheckNull(newFormUrl, "newFormUrl");

            // Dialog and other page types leave the list unchanged; the caller persists the
            // change, as CreateListForm does with list.Update.
            switch (pageType)
            {
                case PAGETYPE.PAGE_DISPLAYFORM:
                    list.DefaultDisplayFormUrl = newFormUrl;
                    break;
                case PAGETYPE.PAGE_EDITFORM:
                    list.DefaultEditFormUrl = newFormUrl;
                    break;
                case PAGETYPE.PAGE_NEWFORM:
                    list.DefaultNewFormUrl = newFormUrl;
                    break;
            }
        }

        /// <summary>
        /// Установить форму для типа контента списка
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="pageType"></param>
        /// <param name="newFormUrl"></param>
        public virtual void SetListContentTypeForm(SPContentType contentType, PAGETYPE pageType, string newFormUrl)
        {
            CheckHelper.CheckNull(contentType, "contentType");
            CheckHelper.CheckNull(pageType, "pageType");
            CheckHelper.CheckNull(newFormUrl, "newFormUrl");

            // Only assigns the URL on the content type object; no Update is called here, so
            // persisting is left to the caller.
            switch (pageType)
            {
                case PAGETYPE.PAGE_DISPLAYFORM:
                    contentType.DisplayFormUrl = newFormUrl;
                    break;
                case PAGETYPE.PAGE_EDITFORM:
                    contentType.EditFormUrl = newFormUrl;
                    break;
                case PAGETYPE.PAGE_NEWFORM:
                    contentType.NewFormUrl = newFormUrl;
                    break;
            }
        }

        /// <summary>
        /// Создает веб-часть со списком, устанавливает ее свойства и настраивает вид
        /// </summary>
        /// <param name="web"></param>
        /// <param name="pageType"></param>
        /// <param name="destPage"></param>
        /// <param name="listUrl"></param>
        /// <param name="xsltWpListViewService"></param>
        /// <param name="destZoneName"></param>
        /// <param name="destZoneIndex"></param>
        /// <param name="webPartTitle"></param>
        public virtual void AddAndConfigXsltListViewWebPart(SPWeb web, PAGETYPE pageType, SPFile destPage, string listUrl, ListViewService xsltWpListViewService, string destZoneName, int destZoneIndex, string webPartTitle)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(pageType, "pageType");
            CheckHelper.CheckNull(destPage, "newForm");
            CheckHelper.CheckNull(listUrl, "listUrl");
            CheckHelper.CheckNull(xsltWpListViewService, "xsltWpListViewService");
            CheckHelper.CheckNull(destZoneIndex, "index");

            // The list is resolved from its URL and converted to the internal name that
            // AddXsltListViewWebPart expects; the remaining optional arguments of that method keep
            // their defaults.
            SPList sourceList = listServiceInst.GetByRelativeUrl(web, listUrl);

            var sourceListInternalName = listServiceInst.GetInternalName(web, sourceList);

            XsltListViewWebPart xsltWebPart = AddXsltListViewWebPart(web, sourceListInternalName, destPage.Url, destZoneName, destZoneIndex, webPartTitle);

            // The supplied view service then applies its custom view to the part just added.
            xsltWpListViewService.SetXsltWpCustomView(web, xsltWebPart);
        }

        /// <summary>
        /// Returns a new PageService on each access; no instance is kept.
        /// </summary>
        public PageService PageServiceInst
        {
            get
            {
                return new PageService();
            }
        }

        public void ChangeTemplateNameInForm(SPWeb web, string listInternalName, PAGETYPE pageType, string newTemplateName, string contentType)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(pageType, "pageType");

            SPList list = listServiceInst.GetList(web, listInternalName);

            // Each dialog page type sets the same template property as its full-page form, and
            // each case calls Update on the content type to store it; other page types change
            // nothing.
            switch (pageType)
            {
                case PAGETYPE.PAGE_DISPLAYFORM:
                case PAGETYPE.PAGE_DISPLAYFORMDIALOG:
                    list.ContentTypes[contentType].DisplayFormTemplateName = newTemplateName;
                    list.ContentTypes[contentType].Update();
                    break;
                case PAGETYPE.PAGE_EDITFORM:
                case PAGETYPE.PAGE_EDITFORMDIALOG:
                    list.ContentTypes[contentType].EditFormTemplateName = newTemplateName;
                    list.ContentTypes[contentType].Update();
                    break;
                case PAGETYPE.PAGE_NEWFORM:
                case PAGETYPE.PAGE_NEWFORMDIALOG:
                    list.ContentTypes[contentType].NewFormTemplateName = newTemplateName;
                    list.ContentTypes[contentType].Update();
                    break;
            }
        }
    }
}
