/*
 * Renames a list, found by its internal name, to NewTitle through the inherited list service;
 * rollback does not restore the old title.
 */
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Переименовать список
    /// </summary>
    public class RenameList : ListUpgradeElement
    {
        /// <summary>
        /// Новое имя списка
        /// </summary>
        public String NewTitle
        {
            set;
            get;
        }

        protected override void ApplyListSettings(SPWeb web, IDictionary<string, object> context)
        {
            listService.Rename(web, InternalName, NewTitle);
        }

        /// <summary>
        /// No record of the old title is kept, so there is nothing to restore.
        /// </summary>
        protected override void RollbackListSettings(SPWeb web, IDictionary<string, object> context)
        {
        }

    }
}
