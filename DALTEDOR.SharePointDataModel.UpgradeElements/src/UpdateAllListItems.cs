/*
 * Saves every item of a list again, either with SystemUpdate or with Update, and changes nothing
 * on rollback.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class UpdateAllListItems :ListUpgradeElement
    {
        #region Methods

        /// <summary>
        /// Selects SystemUpdate; IncrementListItemVersion only matters when this is true.
        /// </summary>
        public bool IsSystemUpdate { get; set; }
        public bool IncrementListItemVersion { get; set; }

        protected override void ApplyListSettings(SPWeb web, IDictionary<string, object> context)
        {
            try
            {
                // Unsafe updates stay on for the whole loop, and finally switches them off even if
                // an item update throws.
                web.AllowUnsafeUpdates = true;
                SPList list = listService.GetList(web, InternalName);
                foreach (SPListItem listItem in list.Items)
                {
                    // SystemUpdate saves without changing the modified time and editor, and its
                    // argument decides whether a new version is created; Update goes through the
                    // normal save.
                    if(IsSystemUpdate)
                        listItem.SystemUpdate(IncrementListItemVersion);
                    else
                        listItem.Update();
                }
            }
            finally
            {
                web.AllowUnsafeUpdates = false;
            }
        }

        protected override void RollbackListSettings(SPWeb web, IDictionary<string, object> context)
        {}

        #endregion
    }
}
