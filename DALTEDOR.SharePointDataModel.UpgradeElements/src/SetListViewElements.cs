/*
 * Changes one property of a list view chosen by its title. SetViewProperty finds the view in the
 * list supplied by the inherited view element. It calls ChangeProperty on apply and
 * UnchangeProperty on rollback. The two subclasses set the tabular-view flag or the title through
 * listViewService, and both leave UnchangeProperty empty, so rollback changes nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class SetViewProperty : ViewUpgradeElement
    {
        public string ViewTitle { get; set; }

        protected abstract void ChangeProperty(SPWeb web, SPView view);
        protected abstract void UnchangeProperty(SPWeb web, SPView view);
        /// <summary>
        /// Apply and rollback each look the view up again by ViewTitle instead of keeping the
        /// SPView object.
        /// </summary>
        private SPView GetListView(SPList list)
        {
            return list.Views[this.ViewTitle];
        }

        protected override void ApplyViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            SPView spView = this.GetListView(list);
            this.ChangeProperty(web, spView);
        }

        protected override void RollbackViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            SPView spView = this.GetListView(list);
            this.UnchangeProperty(web, spView);
        }
    }

    /// <summary>
    /// TabularView is passed unchanged, so false turns the tabular view off instead of skipping the
    /// change.
    /// </summary>
    public class SetViewTabularView : SetViewProperty
    {
        public bool TabularView { get; set; }

        protected override void ChangeProperty(SPWeb web, SPView view)
        {
            this.listViewService.SetViewTabularView(web, view, TabularView);
        }

        protected override void UnchangeProperty(SPWeb web, SPView view)
        {
        }
    }


    /// <summary>
    /// ViewTitle chooses the view to rename, and NewTitle becomes its new title.
    /// </summary>
    public class SetViewTitle : SetViewProperty
    {
        public string NewTitle { get; set; }

        protected override void ChangeProperty(SPWeb web, SPView view)
        {
            this.listViewService.SetViewTitle(web, view, this.NewTitle);
        }

        protected override void UnchangeProperty(SPWeb web, SPView view)
        {
        }
    }
}
