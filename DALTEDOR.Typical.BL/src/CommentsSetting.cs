/*
 * Turns comments on and off for a SharePoint list; the comments themselves live in a list named
 * "Comments" on the site's root web. Enabling runs through EnableComments: it puts script web
 * parts on the list's display form and default view, and adds a filtered "Комментарии" view of the
 * comments list to the display form. It then gives each item a hidden CommentsId key, registers an
 * ItemAdded receiver, and connects the item form to the view through that key. Finally it sets a
 * JSLink, adds a ribbon button and records the list in a web property. DisableSetting removes the
 * same pieces. Both sides find what they removed through the shared titles, IDs and strings
 * declared here.
 */
using FluentRibbon;
using FluentRibbon.Definitions;
using FluentRibbon.Definitions.Controls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls.WebParts;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.Typical.BL
{
    /// <summary>
    /// Настройка сущности типа комментарии
    /// </summary>
    public class CommentsSetting : SocialSetting
    {
        /// <summary>
        /// Ключ настройки
        /// </summary>
        public const string CommentsSettingsWebProperty = "commentssettings";

        /// <summary>
        /// These form and view script paths have no leading slash and are joined to the current
        /// web's server-relative URL in AddCommentsJavaScriptToPages.
        /// </summary>
        public const string CommentsJSForDispFormUrl = @"_layouts/15/DALTEDOR.Typical/js/CommentsForForm.min.js";
        public const string CommentsJSForViewUrl = @"_layouts/15/DALTEDOR.Typical/js/CommentsForView.min.js";
        public const string JQueryUrl = @"/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js";
        /// <summary>
        /// All four script web parts share this title, which is also the only key
        /// RemoveCommentsJavaScriptFromPages uses to find them.
        /// </summary>
        public const string CommentsJSWebPartTitle = "Comments javascript";
        public const string COMMENTS_JS_LINK = @"/_layouts/15/DALTEDOR.Typical/js/comments_view.js";
        /// <summary>
        /// This internal field name is used by the hidden field, the batch that fills it, and both
        /// sides of the web part connection; all of them must agree on it.
        /// </summary>
        public const string COMMENTS_ID_FIELD_NAME = "CommentsId";

        /// <summary>
        /// Ключ настройки. Возвращает фиксированное значение для списка с комментариями
        /// </summary>
        public override string WEB_PROPERTY_NAME
        {
            // Returns the fixed key "commentssettings", which the base class uses as the web
            // property that records lists with comments enabled.
            get { return CommentsSettingsWebProperty; }
        }

        /// <summary>
        /// Passes EnableComments to the base class's ProcessInSystemAccount along with the same web
        /// and list ID, rather than calling it directly.
        /// </summary>
        public override void EnableSetting(SPWeb web, string listID)
        {
            ProcessInSystemAccount(web, listID, EnableComments);
        }

        /// <summary>
        /// Включаем комментарии в списке
        /// </summary>
        public void EnableComments(SPWeb web, string listID)
        {
            // The steps run in a set order. The comments web part must exist before
            // AddCommentsView connects it and sets its JSLink. The ribbon and web property are
            // updated last.
            var listService = new ListService();
            web.AllowUnsafeUpdates = true;
            SPList list = listService.Get(web, listID);
            AddCommentsJavaScriptToPages(web, list);
            AddCommentsView(web, list);
            web.AllowUnsafeUpdates = true;
            // The list is fetched again after AddCommentsView, so the ribbon step works on a fresh
            // SPList instance rather than the one the field and receiver changes were made
            // through.
            list = listService.Get(web, listID);
            AddCommentsButtonsToRibbon(list);
            AddToWebProperty(web, listID);
        }

        /// <summary>
        /// Добавляем java script с комментариями на страницы просмотра и отображения элемента из списка
        /// </summary>
        /// <param name="web"></param>
        /// <param name="list"></param>
        private void AddCommentsJavaScriptToPages(SPWeb web, SPList list)
        {
            // Each URL is the web's server-relative URL plus the relative path. For a web at
            // /sites/a this gives /sites/a/_layouts/15/DALTEDOR.Typical/js/CommentsForForm.min.js.
            string commentsJsForFormUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, CommentsJSForDispFormUrl);
            string commentsJsForViewUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, CommentsJSForViewUrl);
            string jqueryUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, JQueryUrl);

            string displayFormUrl = list.DefaultDisplayFormUrl;
            string viewUrl = list.DefaultViewUrl;
            var webPartService = new WebPartService();
            // The display form gets the form script and jQuery, and the default view gets the view
            // script and jQuery: four script parts in all, each under the same title.
            webPartService.AddScriptToPage(web, displayFormUrl, commentsJsForFormUrl, CommentsJSWebPartTitle);
            webPartService.AddScriptToPage(web, viewUrl, commentsJsForViewUrl, CommentsJSWebPartTitle);
            webPartService.AddScriptToPage(web, displayFormUrl, jqueryUrl, CommentsJSWebPartTitle);
            webPartService.AddScriptToPage(web, viewUrl, jqueryUrl, CommentsJSWebPartTitle);
        }

        /// <summary>
        /// Добавляем кнопки вызова комментариев в рибон списка
        /// </summary>
        /// <param name="list"></param>
        private void AddCommentsButtonsToRibbon(SPList list)
        {
            // The button's Id is built from the list ID, which lets DeleteCommentButtonFromRibbon
            // find it again later.
            ButtonDefinition commentButtonDefinition = CreateCommentRibbonButton(list);
            var fRibbon = new RibbonCustomAction();
            AddControlToRibbon(list, commentButtonDefinition, fRibbon);
            // Применяем изменения
            fRibbon.Provision(list.ID, list);
        }

        /// <summary>
        /// The comments list is always looked up on the root web, whichever web the commented list
        /// is in; AddXsltListViewWebPart relies on this when it sets WebId.
        /// </summary>
        protected void AddCommentsView(SPWeb web, SPList list)
        {
            var listService = new ListService();
            var listViewService = new ListViewService();
            SPList commentsList = listService.GetByInternalName(web.Site.RootWeb, "Comments");
            AddXsltListViewWebPart(web, commentsList, list);
            CreateIdField(web, list);
            FillIdField(web, list);
            AddEventReceiver(web, list);
            CreateWebPartsConnection(web, list);
            SetJSLink(web, list);
        }

        /// <summary>
        /// Writes a key into CommentsId for every existing item in one ProcessBatchData call, with
        /// one Save method per item. An empty list sends a batch with no methods.
        /// </summary>
        private void FillIdField(SPWeb web, SPList list)
        {
            StringBuilder batch = new StringBuilder();
            // OnError="Continue" lets the batch go on past a method that fails instead of stopping
            // at the first error.
            batch.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?><Batch OnError=""Continue"">");
            foreach (SPListItem li in list.Items)
            {
                // The doubled braces produce literal braces around the list GUID, followed by the
                // item ID. For list 11111111-2222-3333-4444-555555555555 and item 17 the value is
                // {11111111-2222-3333-4444-555555555555}17.
                string commentControlValue = string.Format("{{{1}}}{0}", li.ID, list.ID.ToString());
                // The field is addressed through the office namespace URN plus the internal name,
                // and the method ID is simply the item ID.
                batch.Append(string.Format(@"<Method ID=""{0}""><SetList>{1}</SetList><SetVar Name=""ID"">{2}</SetVar><SetVar Name=""Cmd"">Save</SetVar><SetVar Name=""urn:schemas-microsoft-com:office:office#{3}"">{4}</SetVar></Method>", li.ID, list.ID, li.ID, COMMENTS_ID_FIELD_NAME, commentControlValue));
            }
            batch.Append(@"</Batch>");

            web.AllowUnsafeUpdates = true;
            web.ProcessBatchData(batch.ToString());
            web.Update();
        }

        private void SetJSLink(SPWeb web, SPList list)
        {
            web.AllowUnsafeUpdates = true;
            var webPartService = new WebPartService();
            // Sets the JSLink on the part titled "Комментарии" on the display form. The "as" cast
            // yields null if that part is not an XsltListViewWebPart.
            webPartService.SetProperties(web, list.DefaultDisplayFormUrl, "Комментарии", webPart => (webPart as XsltListViewWebPart).JSLink = COMMENTS_JS_LINK);
        }

        /// <summary>
        /// Applies the toolbar change below to the "Комментарии" web part on the list's display
        /// form.
        /// </summary>
        private void SetWebPartTollbar(SPWeb web, SPList list)
        {
            var webPartService = new WebPartService();
            webPartService.SetProperties(web, list.DefaultDisplayFormUrl, "Комментарии", SetWebPartTollbar);
        }

        /// <summary>
        /// Uses reflection to reach non-public SharePoint members. It calls EnsureView, reads the
        /// private "view" field, and calls SetToolbarType("None") on it. It then saves the view, so
        /// the part shows no toolbar.
        /// </summary>
        private void SetWebPartTollbar(WebPart webPart)
        {
            var ensureView = webPart.GetType().GetMethod("EnsureView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            object[] noArguments = {  };
            ensureView.Invoke(webPart, noArguments);
            var viewField = webPart.GetType().GetField("view", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var view = viewField.GetValue(webPart) as SPView;
            var parameterTypes = new Type[] { Type.GetType("System.String") };
            var set = view.GetType().GetMethod("SetToolbarType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,null, parameterTypes, null);
            object[] toolbarTypeArguments = { "None" };
            set.Invoke(view, toolbarTypeArguments);
            view.Update();
        }

        private void AddEventReceiver(SPWeb web, SPList list)
        {
            web.AllowUnsafeUpdates = true;
            // The assembly and class strings must match the ones RemoveEventReceiver compares
            // against exactly, or the receiver will not be found when comments are turned off.
            list.EventReceivers.Add(SPEventReceiverType.ItemAdded, "DALTEDOR.Typical, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5", "DALTEDOR.Typical.EventReceivers.CommentsListEventReceiver");
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        private void CreateIdField(SPWeb web, SPList list)
        {
            ListFieldService listFieldService = new ListFieldService();
            // Creates the text field only if it does not already exist. The three visibility calls
            // below run on every call, keeping the field hidden on display, edit and new forms.
            if (!listFieldService.IsExist(list, COMMENTS_ID_FIELD_NAME))
                listFieldService.CreateText(web, list, COMMENTS_ID_FIELD_NAME, "Идентификатор для комментариев", false);
            listFieldService.SetFieldVisibleInForm(web, list, COMMENTS_ID_FIELD_NAME, PAGETYPE.PAGE_DISPLAYFORM, false);
            listFieldService.SetFieldVisibleInForm(web, list, COMMENTS_ID_FIELD_NAME, PAGETYPE.PAGE_EDITFORM, false);
            listFieldService.SetFieldVisibleInForm(web, list, COMMENTS_ID_FIELD_NAME, PAGETYPE.PAGE_NEWFORM, false);
        }

        public void CreateWebPartsConnection(SPWeb web, SPList parentList)
        {
            // The transformer maps CommentsId on the provider row to the CommentsId parameter of
            // the consumer, so the comments view is filtered to the current item's key.
            var transformer = new SPRowToParametersTransformer();
            transformer.ProviderFieldNames = new string[] { COMMENTS_ID_FIELD_NAME };
            transformer.ConsumerFieldNames = new string[] { COMMENTS_ID_FIELD_NAME };

            string consumerWebPartTitle = "Комментарии";

            string displayFormUrl = parentList.DefaultDisplayFormUrl;
            web.AllowUnsafeUpdates = true;
            SPFile file = web.GetFile(displayFormUrl);
            SPLimitedWebPartManager manager = file.GetLimitedWebPartManager(PersonalizationScope.Shared);
            try
            {
            // The provider is the first ListFormWebPart on the display form. The consumer is found
            // by the title that AddXsltListViewWebPart gave it.
            Microsoft.SharePoint.WebPartPages.WebPart providerPart =
                manager.WebParts.Cast<Microsoft.SharePoint.WebPartPages.WebPart>().Where(w => w.GetType() == typeof(ListFormWebPart)).FirstOrDefault();
            Microsoft.SharePoint.WebPartPages.WebPart consumerPart = manager.WebParts.Cast<Microsoft.SharePoint.WebPartPages.WebPart>().Where(w => w.Title == consumerWebPartTitle).FirstOrDefault();
            System.Diagnostics.Contracts.Contract.Assume(providerPart != null);
            System.Diagnostics.Contracts.Contract.Assume(consumerPart != null);

            // These are the connection point IDs looked up in the collections that the manager
            // returns for each part.
            string provideName = "ListFormRowProvider_WPQ_";
            string consumeName = "DFWP Filter Consumer ID";
            ProviderConnectionPoint providerConnectionPoint;
            if (providerPart.GetType() == typeof(ListFormWebPart))
                providerConnectionPoint = manager.GetProviderConnectionPoints(providerPart)[provideName];
            else
                throw new ApplicationException("Веб часть " + providerPart.Title + "должна быть типа ListFormWebPart");


            ConsumerConnectionPoint consumerConnectionPoint = manager.GetConsumerConnectionPoints(consumerPart)[consumeName];

            manager.SPConnectWebParts(providerPart, providerConnectionPoint, consumerPart, consumerConnectionPoint, transformer);
            }
            finally
            {
                // The finally block releases the manager and its SPWeb whether or not the
                // connection succeeds.
                manager.Web.Dispose();
                manager.Dispose();
            }
        }

        /// <summary>
        /// Создаем веб-часть типы xslt list в форме отображения, подключенную к представлению sourceView.
        /// </summary>
        /// <param name="web"></param>
        /// <param name="sourceViewList"></param>
        /// <param name="destList"></param>
        private XsltListViewWebPart AddXsltListViewWebPart(SPWeb web, SPList sourceViewList, SPList destList)
        {
            web.AllowUnsafeUpdates = true;
            SPFile file = web.GetFile(destList.DefaultDisplayFormUrl);

            // Single requires exactly one view in the comments list whose URL contains
            // "CommentsForDispForm". It throws if there are none or more than one.
            SPView view =
                    sourceViewList.Views.Cast<SPView>().Single(v => v.Url.Contains("CommentsForDispForm"));
            using (var manager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                var xsltListViewWebPart = new XsltListViewWebPart();
                xsltListViewWebPart.AllowEdit = true;
                // The list ID is written in braced, upper-case form, such as
                // {11111111-2222-3333-4444-555555555555}. WebId points at the root web because the
                // comments list lives there.
                xsltListViewWebPart.ListName = sourceViewList.ID.ToString("B").ToUpperInvariant();
                xsltListViewWebPart.AllowEdit = true;
                xsltListViewWebPart.AsyncRefresh = true;
                xsltListViewWebPart.Title = "Комментарии";
                xsltListViewWebPart.WebId = web.Site.RootWeb.ID;
                xsltListViewWebPart.ViewGuid = view.ID.ToString();
                xsltListViewWebPart.TitleUrl = view.Url;
                xsltListViewWebPart.ChromeType = PartChromeType.None;
                log.Info("ViewID: " + view.ID.ToString(), "");
                // The part is added to the "Main" zone at zone index 2 and saved, so that
                // CreateWebPartsConnection and SetJSLink can find it by its title.
                manager.AddWebPart(xsltListViewWebPart, "Main", 2);
                manager.SaveChanges(xsltListViewWebPart);
                web.Update();
                web.Site.RootWeb.Update();
                log.Info("WebPartViewID: " + xsltListViewWebPart.ViewGuid, "");
                return xsltListViewWebPart;
            }
        }

        /// <summary>
        /// ПРеопределяем метод отключения настройки
        /// </summary>
        /// <param name="web"></param>
        /// <param name="listID"></param>
        public override void DisableSetting(SPWeb web, string listID)
        {
            // Undoes what EnableComments added: script parts, ribbon button, web property entry,
            // CommentsId field, event receiver and the comments web part.
            var listService = new ListService();
            SPList list = listService.Get(web, listID);
            RemoveCommentsJavaScriptFromPages(web, list, listID);
            DeleteCommentButtonFromRibbon(list);
            DeleteFromWebProperty(web, list.ID);
            DeleteIdField(web, list);
            RemoveEventReceiver(web, list);
            DeleteWebPart(web, list);
        }

        protected void RemoveEventReceiver(SPWeb web, SPList list)
        {
            web.AllowUnsafeUpdates = true;
            SPEventReceiverDefinitionCollection definitions = list.EventReceivers;
            SPEventReceiverDefinition definition = null;
            // Stops at the first receiver matching type, assembly and class, and deletes only that
            // one. If none matches, the list is left as it is.
            for (int i = 0; i < definitions.Count; i++)
            {
                if (definitions[i].Type == SPEventReceiverType.ItemAdded && definitions[i].Assembly == "DALTEDOR.Typical, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5"  && definitions[i].Class == "DALTEDOR.Typical.EventReceivers.CommentsListEventReceiver")
                {
                    definition = definitions[i];
                    break;
                }
            }
            if (definition != null)
            {
                definition.Delete();
                list.Update();
            }
            web.AllowUnsafeUpdates = false;
        }

        protected void DeleteIdField(SPWeb web, SPList list)
        {
            ListFieldService listFieldService = new ListFieldService();
            listFieldService.Delete(web, list, COMMENTS_ID_FIELD_NAME);
        }

        /// <summary>
        /// Удаляем java script с комментариями на страницах просмтора и отображения элемента из списка
        /// </summary>
        /// <param name="web"></param>
        /// <param name="list"></param>
        /// <param name="listIDStr"></param>
        private void RemoveCommentsJavaScriptFromPages(SPWeb web, SPList list, string listIDStr)
        {
            string displayFormUrl = list.DefaultDisplayFormUrl;
            string viewUrl = list.DefaultViewUrl;
            var webPartService = new WebPartService();
            // Removes the script parts by the shared CommentsJSWebPartTitle from the display form
            // and the default view.
            webPartService.RemoveWebPart(web, displayFormUrl, CommentsJSWebPartTitle);
            webPartService.RemoveWebPart(web, viewUrl, CommentsJSWebPartTitle);
        }

        /// <summary>
        /// Удаляем кнопки просмотра комментриев в рибоне списка
        /// </summary>
        /// <param name="list"></param>
        protected void DeleteCommentButtonFromRibbon(SPList list)
        {
            // Rebuilds the same ID that CreateCommentRibbonButton assigns: "RibbonId_" plus the
            // list GUID in "N" format, which is 32 hex digits with no hyphens.
            string commentButtonID = string.Format("RibbonId_{0}", list.ID.ToString("N"));
            DeleteControlFromRibbon(list, commentButtonID);
        }

        protected void DeleteWebPart(SPWeb web, SPList list)
        {
            SPFile file = web.GetFile(list.DefaultDisplayFormUrl);
            using (var manager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // Finds the comments part by its displayed title. If it is missing, the method
                // logs and returns without changing the page.
                XsltListViewWebPart xsltListViewWebPart =
                    manager.WebParts.OfType<XsltListViewWebPart>().FirstOrDefault(w => w.DisplayTitle == "Комментарии");
                if (xsltListViewWebPart == null)
                {
                    log.Info("WebPart is null", "Deleting_XsltView_WebPart");
                    return;
                }
                manager.DeleteWebPart(xsltListViewWebPart);
                web.Update();
            }
        }

        /// <summary>
        /// Создаем кнопку для постановки одного лишь комментария
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        protected ButtonDefinition CreateCommentRibbonButton(SPList list)
        {
            // Starts from the base class's button definition and fills in text, icons, scripts and
            // the list-specific Id.
            ButtonDefinition commentButton = CreateRibbonButton();
            commentButton.Title = "Оставить комментарий";
            commentButton.Image.Url16 = "~layouts/images/DALTEDOR.Typical/ITCOMMNT16.png";
            commentButton.Image.Url32 = "~layouts/images/DALTEDOR.Typical/ITCOMMNT32.png";
            // The client-side enableComments() call decides whether the button is enabled, and
            // commentListItem receives the site URL, list ID and item ID through the braced
            // tokens.
            commentButton.CommandEnableJavaScript = "enableComments();";
            commentButton.CommandJavaScript = "commentListItem('{SiteUrl}', '{ListId}', '{ItemId}');";
            commentButton.ToolTip.Description = "Оставить комментарий для элемента списка";
            commentButton.ToolTip.Title = "Оставить комментарий";
            commentButton.Id = string.Format("RibbonId_{0}", list.ID.ToString("N"));
            return commentButton;
        }
    }
}
