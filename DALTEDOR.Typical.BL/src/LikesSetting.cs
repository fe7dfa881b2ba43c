/*
 * Turns the likes feature on or off for one list. Enabling adds like and dislike ribbon buttons,
 * places script web parts on the list's display form and default view, and records the list in a
 * web property. Disabling removes the buttons, the script web parts and the property entry. Both
 * entry points hand their work to ProcessInSystemAccount from the SocialSetting base.
 * WEB_PROPERTY_NAME supplies "likessettings" as this setting's property name.
 */
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using FluentRibbon.Definitions.Controls;
using FluentRibbon;

namespace DALTEDOR.Typical.BL
{
    public class LikesSetting : SocialSetting
    {
        public const string LIKES_SETTINGS_WEB_PROPERTY = "likessettings";
        public const string LIKES_JS_FOR_DISP_FORM_URL = "_layouts/15/DALTEDOR.Typical/js/LikesForForm.js";
        public const string LIKES_JS_FOR_VIEW_URL = "_layouts/15/DALTEDOR.Typical/js/LikesForView.js";
        /// <summary>
        /// Every script web part added below shares this title, and removal finds the parts on each
        /// page by it.
        /// </summary>
        public const string LIKES_JS_WEB_PART_TITLE = "Likes javascript";
        public const string JQueryUrl = "/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js";

        public override string WEB_PROPERTY_NAME
        {
            get { return LIKES_SETTINGS_WEB_PROPERTY; }
        }

        public override void EnableSetting(SPWeb web, string listID)
        {
            ProcessInSystemAccount(web, listID, EnableLikes);
        }

        private void EnableLikes(SPWeb web, string listID)
        {
            var lsrv = new ListService();

            // Set before any change is made to the ribbon, pages or properties, and it is not
            // reset afterwards in this method.
            web.AllowUnsafeUpdates = true;
            var list = lsrv.Get(web, listID);
            AddLikesButtonsToRibbon(list);
            AddLikesJavaScriptToPages(web, list);
            AddToWebProperty(web, listID);
        }
    
        public override void DisableSetting(SPWeb web, string listID)
        {
            ProcessInSystemAccount(web, listID, DisableLikes);
        }

        public void DisableLikes(SPWeb web, string listID)
        {
            var lsrv = new ListService();

            web.AllowUnsafeUpdates = true;
            var list = lsrv.Get(web, listID);
            DeleteLikesButtonsFromRibbon(list);
            RemoveLikesJavaScriptFromPages(web, list, listID);
            DeleteFromWebProperty(web, listID);
        }

        /// <summary>
        /// The display form gets the form script and jQuery, and the default view gets the view
        /// script and jQuery. That makes four web parts, all with the same title.
        /// </summary>
        private void AddLikesJavaScriptToPages(SPWeb web, SPList list)
        {
            string urlScript = SPUtility.ConcatUrls(web.ServerRelativeUrl, LIKES_JS_FOR_DISP_FORM_URL);
            string urlViewScript = SPUtility.ConcatUrls(web.ServerRelativeUrl, LIKES_JS_FOR_VIEW_URL);
            string urlJQueryScript = SPUtility.ConcatUrls(web.ServerRelativeUrl, JQueryUrl);

            string pageUrl = list.DefaultDisplayFormUrl;
            string viewUrl = list.DefaultViewUrl;

            var wsrv = new WebPartService();

            wsrv.AddScriptToPage(web, pageUrl, urlScript, LIKES_JS_WEB_PART_TITLE);
            wsrv.AddScriptToPage(web, viewUrl, urlViewScript, LIKES_JS_WEB_PART_TITLE);
            wsrv.AddScriptToPage(web, pageUrl, urlJQueryScript, LIKES_JS_WEB_PART_TITLE);
            wsrv.AddScriptToPage(web, viewUrl, urlJQueryScript, LIKES_JS_WEB_PART_TITLE);
        }

        /// <summary>
        /// Removes the web parts by title from the same two pages that AddLikesJavaScriptToPages
        /// writes to.
        /// </summary>
        private void RemoveLikesJavaScriptFromPages(SPWeb web, SPList list, string listIDStr)
        {
            string pageUrl = list.DefaultDisplayFormUrl;
            string viewUrl = list.DefaultViewUrl;

            var wsrv = new WebPartService();
            wsrv.RemoveWebPart(web, pageUrl, LIKES_JS_WEB_PART_TITLE);
            wsrv.RemoveWebPart(web, viewUrl, LIKES_JS_WEB_PART_TITLE);
        }

        /// <summary>
        /// Both buttons go into one custom action that is provisioned once against the list. Button
        /// IDs embed the list GUID in "N" format, 32 hex digits without hyphens, so each list gets
        /// its own buttons.
        /// </summary>
        private void AddLikesButtonsToRibbon(SPList list)
        {
            string listID = list.ID.ToString("N");
            ButtonDefinition likeButtonDef = CreateLikeRibbonButton(listID);
            ButtonDefinition dislikeButtonDef = CreateDislikeRibbonButton(listID);

            var ca = new RibbonCustomAction();

            AddControlToRibbon(list, likeButtonDef, ca);
            AddControlToRibbon(list, dislikeButtonDef, ca);

            ca.Provision(list.ID, list);
        }

        /// <summary>
        /// The pattern uses the same "N" GUID format as the like button's ID, so it targets this
        /// list's buttons only.
        /// </summary>
        private void DeleteLikesButtonsFromRibbon(SPList list)
        {
            string buttonTitlePattern = string.Format(".likebutton_{0}", list.ID.ToString("N"));
            DeleteControlFromRibbon(list, buttonTitlePattern);
        }

        /// <summary>
        /// SharePoint fills the {SiteUrl}, {ListId} and {ItemId} tokens in CommandJavaScript when
        /// the button is clicked. CommandEnableJavaScript decides whether the button is enabled.
        /// </summary>
        protected ButtonDefinition CreateLikeRibbonButton(string guid)
        {
            var like = CreateRibbonButton();

            like.Title = "Мне нравится";
            like.Image.Url16 = "~layouts/images/DALTEDOR.Typical/thumbs-up16.png";
            like.Image.Url32 = "~layouts/images/DALTEDOR.Typical/thumbs-up32.png";
            like.CommandEnableJavaScript = "enableLikes();";
            like.CommandJavaScript = "likeListItem('{SiteUrl}', '{ListId}', '{ItemId}');";
            like.ToolTip.Description = "Отметить элемент списка как понравившийся";
            like.ToolTip.Title = "Мне нравится";
            like.Id = string.Format("likebutton_{0}", guid);

            return like;
        }

        /// <summary>
        /// Built the same way as the like button, but with its own images, script calls and a
        /// "dislikebutton_" ID prefix.
        /// </summary>
        protected ButtonDefinition CreateDislikeRibbonButton(string guid)
        {
            var dislike = CreateRibbonButton();

            dislike.Title = "Мне не нравится";
            dislike.Image.Url16 = "~layouts/images/DALTEDOR.Typical/unthumbs-up16.png";
            dislike.Image.Url32 = "~layouts/images/DALTEDOR.Typical/unthumbs-up32.png";
            dislike.CommandEnableJavaScript = "enableDislikes();";
            dislike.CommandJavaScript = "dislikeListItem('{SiteUrl}', '{ListId}', '{ItemId}');";
            dislike.ToolTip.Description = "Отметить элемент списка как непонравившийся или убрать отметку понравившегося элемента";
            dislike.ToolTip.Title = "Мне не нравится";
            dislike.Id = string.Format("dislikebutton_{0}", guid);

            return dislike;
        }
    }
}
