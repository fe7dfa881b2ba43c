/*
 * Builds ribbon customizations for a list with the FluentRibbon library and provisions them as
 * user custom actions tied to a feature id. Each add or replace method builds one
 * RibbonCustomAction describing a single change and hands it to a private Provision overload,
 * which switches AllowUnsafeUpdates on only for the write. The removal methods work either on the
 * list's UserCustomActions directly or through the library.
 */
using FluentRibbon;
using FluentRibbon.Definitions;
using Microsoft.SharePoint;
using System;
using System.Linq;


namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Основные задачи:
    /// AddControl - добавляет кнопку на панель ленточного интерфейса или добавляет группу в существуюшую вкладку;
    /// AddTab - добавляет вкладку в ленточном интерфейсе;
    /// ReplaceControl -заменяет существующую кнопку на новую;
    /// RemoveControl - удаляет кнопку из ленточного интерфейса;
    /// CancelCustomization - отменяет пользовательскую кнопку.
    /// </summary>
    public class RibbonService
    {
        public void AddControl(SPWeb web, SPList list, Guid featureGuid, ControlDefinition controlDefinition, string controlGroupId, int controlSequence)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();
            ribbonCustomAction.AddControl(controlDefinition, controlGroupId, controlSequence);
            this.Provision(web, ribbonCustomAction, featureGuid, list);
        }

        public void RemoveControl(SPList list, string ribbonControlTitle)
        {
            // Deletes only the first custom action whose command UI XML contains
            // ribbonControlTitle; matching is a plain substring test on that XML, not a comparison
            // of ids.
            foreach (SPUserCustomAction action in list.UserCustomActions)
            {
                if (action.CommandUIExtensionResource.Value.Contains(ribbonControlTitle))
                {
                    action.Delete();
                    return;
                }
            }
        }

        public void RemoveControl(SPWeb web, SPList list, Guid featureGuid, ListForms listForms, string[] controlIDs)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();

            // Every id is added to the same custom action, so all removals are provisioned
            // together, limited to the given list forms.
            foreach (string id in controlIDs)
                ribbonCustomAction.RemoveRibbonElement(id);

            web.AllowUnsafeUpdates = true;
            ribbonCustomAction.Provision(featureGuid, list, listForms);
            web.AllowUnsafeUpdates = false;
        }

        public void CancelCustomization(SPWeb web, SPList list, Guid featureGuid)
        {
            web.AllowUnsafeUpdates = true;
            // Removes only the library's customizations for this feature id;
            // CancelAllCustomizations removes them whatever their feature.
            RibbonCustomAction.RemoveAllCustomizations(list, featureGuid);
            web.AllowUnsafeUpdates = false;
        }

        public void CancelAllCustomizations(SPWeb web, SPList list)
        {
            web.AllowUnsafeUpdates = true;
            bool isChanged = false;
            // Runs from the last index down so that deleting an action does not shift the indexes
            // still to be visited; with 3 actions, indexes 2, 1 and 0 are checked.
            for (int index = list.UserCustomActions.Count - 1; index >= 0; --index)
            {
                SPUserCustomAction action = list.UserCustomActions.ElementAt(index);
                // Only actions whose name starts with the "FluentRibbon._" prefix are removed;
                // others on the list are left alone.
                if (action.Name.StartsWith("FluentRibbon._"))
                {
                    isChanged = true;
                    action.Delete();
                }
            }
            // The list is saved only when at least one action was deleted.
            if (isChanged) list.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void ReplaceControl(SPWeb web, SPList list, Guid featureGuid, ControlDefinition controlDefinition, string controlGroupId, int controlSequence)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();
            ribbonCustomAction.ReplaceControl(controlDefinition, controlGroupId, controlSequence);
            this.Provision(web, ribbonCustomAction, featureGuid, list);
        }

        public void ReplaceTab(SPWeb web, SPList list, Guid featureId, TabDefinition tab, string oldTabId)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();
            ribbonCustomAction.ReplaceTab(tab, oldTabId);
            this.Provision(web, ribbonCustomAction, featureId, list);
        }

        public void AddTab(SPWeb web, SPList list, Guid featureId, TabDefinition tab)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();
            ribbonCustomAction.AddTab(tab);
            this.Provision(web, ribbonCustomAction, featureId, list);
        }

        public void AddTab(SPWeb web,
                           SPList list,
                           Guid featureId,
                           TabDefinition tab,
                           ListForms listForms)
        {
            RibbonCustomAction ribbonCustomAction = new RibbonCustomAction();
            ribbonCustomAction.AddTab(tab);
            this.Provision(web, ribbonCustomAction, featureId, list, listForms);
        }

        private void Provision(SPWeb web,
                          RibbonCustomAction ribbonCustomAction,
                          Guid FeatureId,
                          SPList list)
        {
            // The earlier flag value is restored rather than forced to false, so a caller that had
            // already enabled unsafe updates keeps them enabled after provisioning.
            bool hasUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            ribbonCustomAction.Provision(FeatureId, list);
            web.AllowUnsafeUpdates = hasUpdates;
        }

        private void Provision(SPWeb web,
                               RibbonCustomAction ribbonCustomAction,
                               Guid FeatureId,
                               SPList list,
                               ListForms listForms)
        {
            bool hasUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            ribbonCustomAction.Provision(FeatureId, list, listForms);
            web.AllowUnsafeUpdates = hasUpdates;
        }

        /// <summary>
        /// Returns a script tag that calls setupStandardListRibbonVisibility with the two values
        /// quoted. For example, ("Tasks", "Tab1") gives &lt;script
        /// type="text/javascript"&gt;setupStandardListRibbonVisibility("Tasks",
        /// "Tab1")&lt;/script&gt;.
        /// </summary>
        public static string GetHideStandardListRibbonScript(string listTitle, string ribbonTabId)
        {
            const string functionName = @"setupStandardListRibbonVisibility";
            string scriptFormat = @"<script type=""text/javascript"">" + functionName + "(\"{0}\", \"{1}\")" + "</script>";
            return string.Format(scriptFormat, listTitle, ribbonTabId);
        }
    }
}
