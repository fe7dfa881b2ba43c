/*
 * Creates the base class's navigation menu only when the local farm has no feature definition with
 * the fixed GUID below. Rollback is inherited and runs regardless of that check.
 */
#region

using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

#endregion

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNavigationNodeToNavigationBarOnlyForFoundation : AddNavigationNodeToNavigationBar
    {
        public override void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            if (IsFoundation())
                base.Apply(model, web, context);
        }

        private bool IsFoundation()
        {
            return SPFarm.Local.FeatureDefinitions[new Guid("f6924d36-2fa8-4f0b-b16d-06b7250180fa")] ==
                    null;
        }
    }
}
