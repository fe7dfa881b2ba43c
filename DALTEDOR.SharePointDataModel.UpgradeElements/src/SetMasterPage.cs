/*
 * Points both the system and the custom master page of a web at one file, and can restore the
 * previous pair. Apply saves MasterUrl and CustomMasterUrl in the context, then sets both to
 * MasterPageUrl joined to the web's server-relative URL. Rollback writes the saved values back
 * directly, since they were stored in their full form.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetMasterPage : IUpgardeElement
    {
        public const string PreviousMasterPageUrlName = "PreviousMasterPageUrlName";
        public const string PreviousCustomMasterPageUrlName = "PreviousCustomMasterPageUrlName";

        #region Properties

        /// <summary>
        /// Relative to the web: for example, "_catalogs/masterpage/x.master" under "/sites/a"
        /// becomes "/sites/a/_catalogs/masterpage/x.master".
        /// </summary>
        public string MasterPageUrl { get; set; }

        #endregion

        #region Public methods

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            context.Add(PreviousMasterPageUrlName, web.MasterUrl);
            context.Add(PreviousCustomMasterPageUrlName, web.CustomMasterUrl);

            // The same URL is passed for both parameters, so the system and custom master pages
            // end up identical.
            SetMasterPageUrls(web, this.MasterPageUrl, this.MasterPageUrl);
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            var previousMasterPageUrlName = context[PreviousCustomMasterPageUrlName] as string;
            var previousSystemMasterPageUrlName = context[PreviousMasterPageUrlName] as string;

            // Unsafe updates are allowed only for this write, and the earlier setting is put back
            // after Update.
            bool previousAllowUnsafeUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;

            // MasterUrl gets the value saved from MasterUrl and CustomMasterUrl the value saved
            // from CustomMasterUrl.
            web.MasterUrl = previousSystemMasterPageUrlName;
            web.CustomMasterUrl = previousMasterPageUrlName;
            web.Update();
            web.AllowUnsafeUpdates = previousAllowUnsafeUpdates;
        }

        #endregion

        #region Private Methods

        private void SetMasterPageUrls(Microsoft.SharePoint.SPWeb web, string customMasterUrl, string masterUrl)
        {
            bool previousAllowUnsafeUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;

            web.MasterUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, masterUrl);
            web.CustomMasterUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, customMasterUrl);
            web.Update();
            web.AllowUnsafeUpdates = previousAllowUnsafeUpdates;
        }

        #endregion
    }
}
