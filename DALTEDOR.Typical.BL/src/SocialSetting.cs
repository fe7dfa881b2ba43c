/*
 * Keeps a per-list on/off switch for a social feature in one site property, a string of braced
 * list GUIDs joined with no separator. Subclasses give the property name and the real
 * enable/disable steps. Those steps usually combine the GUID add/remove helpers with the ribbon
 * helpers. The ribbon helpers place a button in the share group that fits the list kind, or delete
 * the custom action that carries a given id. The SPList and Guid overloads of
 * EnableSetting/DisableSetting turn the id into a string and call the abstract methods.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using FluentRibbon.Definitions;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Web.UI;
using FluentRibbon.Definitions.Controls;
using FluentRibbon.Libraries;
using FluentRibbon;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls;
using DALTEDOR.Logging;
using Microsoft.SharePoint.Workflow;

namespace DALTEDOR.Typical.BL
{
    public abstract class SocialSetting
    {
        protected ILog log = new Logger() { ApplicationName = "DALTEDOR.Typical" };

        public abstract string WEB_PROPERTY_NAME { get;}

        public abstract void EnableSetting(SPWeb web, string listID);

        public abstract void DisableSetting(SPWeb web, string listID);

        public bool SettingIsEnabledForList(SPWeb web, string listIDStr)
        {
            return SettingIsEnabledForList(web, listIDStr, WEB_PROPERTY_NAME);
        }

        public bool SettingIsEnabledForList(SPWeb web, Guid listID)
        {
            return SettingIsEnabledForList(web, listID.ToString("B"), WEB_PROPERTY_NAME);
        }

        /// <summary>
        /// The check is a plain substring test. For example, with the property "{A}{B}", looking up
        /// "{B}" gives true. A GUID without braces also matches, because it occurs inside its
        /// braced form.
        /// </summary>
        private bool SettingIsEnabledForList(SPWeb web, string listIDStr, string propertyName)
        {
            WebPropertyBagService webPropertyBagService = new WebPropertyBagService();

            string webPropeties = webPropertyBagService.GetValue(web, propertyName);

            if (!String.IsNullOrEmpty(webPropeties) && webPropeties.Contains(listIDStr))
                return true;
            else return false;
        }

        protected void AddToWebProperty(SPWeb web,Guid guid)
        {
            AddToWebProperty(web, guid.ToString("B"));
        }

        /// <summary>
        /// Adds the GUID only if it is absent, so repeated calls leave one copy. A null property
        /// starts as "", so the first add of "{X}" stores "{X}". AllowUnsafeUpdates is set so that
        /// the property write is accepted when the call comes from a GET request.
        /// </summary>
        protected void AddToWebProperty(SPWeb web, string listIDStr)
        {
            WebPropertyBagService webPropertyBagService = new WebPropertyBagService();

            string webPropeties = webPropertyBagService.GetValue(web, WEB_PROPERTY_NAME);

            if (String.IsNullOrEmpty(webPropeties))
                webPropeties = "";

            if (!webPropeties.Contains(listIDStr))
            {
                webPropeties = webPropeties + listIDStr;
                web.AllowUnsafeUpdates = true;
                webPropertyBagService.Add(web, WEB_PROPERTY_NAME, webPropeties);                
            }
        }

        protected void DeleteFromWebProperty(SPWeb web, Guid guid)
        {
            DeleteFromWebProperty(web, guid.ToString("B"));
        }

        /// <summary>
        /// Replace removes every occurrence of the id. The property is written back only when the
        /// id was found, so removing an absent id does nothing.
        /// </summary>
        protected void DeleteFromWebProperty(SPWeb web, string listIDStr)
        {
            WebPropertyBagService webPropertyBagService = new WebPropertyBagService();

            string webPropeties = webPropertyBagService.GetValue(web, WEB_PROPERTY_NAME);

            if (!String.IsNullOrEmpty(webPropeties) && webPropeties.Contains(listIDStr))
            {
                webPropeties = webPropeties.Replace(listIDStr, "");
                webPropertyBagService.Add(web, WEB_PROPERTY_NAME, webPropeties);
            }            
        }

        /// <summary>
        /// The order of checks matters. Event and task lists are also GenericList, so the generic
        /// ListItem group must be tested last. Whatever branch is taken, the control is also added
        /// to the display-form Actions group. A list that is neither a document library nor a
        /// generic list gets only that one.
        /// </summary>
        protected void AddControlToRibbon(SPList list, ControlDefinition control, RibbonCustomAction ribbonCustomAction)
        {
            if (list.BaseType == SPBaseType.DocumentLibrary)
            {
                ribbonCustomAction.AddControl(control, "Ribbon.Documents.Share", 10);
            }
            else if (list.BaseTemplate == SPListTemplateType.Events && list.BaseType == SPBaseType.GenericList)
            {
                ribbonCustomAction.AddControl(control, "Ribbon.Calendar.Events.Share", 10);
            }
            else if ((list.BaseTemplate == SPListTemplateType.Tasks || list.BaseTemplate == SPListTemplateType.TasksWithTimelineAndHierarchy)
                && list.BaseType == SPBaseType.GenericList)
            {
                ribbonCustomAction.AddControl(control, "Ribbon.Tasks.Share", 10);
            }
            else if (list.BaseType == SPBaseType.GenericList)
            {
                ribbonCustomAction.AddControl(control, "Ribbon.ListItem.Share", 10);
            }

            ribbonCustomAction.AddControl(control, "Ribbon.ListForm.Display.Actions", 10);
        }

        /// <summary>
        /// Matches on the raw CommandUIExtension XML and deletes only the first custom action that
        /// contains the id. If none matches, it logs and returns.
        /// </summary>
        protected void DeleteControlFromRibbon(SPList list, String id)
        {
            var button =
                 list.UserCustomActions.FirstOrDefault(c => c.CommandUIExtension != null && c.CommandUIExtension.Contains(id));

            if (button == null)
            {
                log.Info("Button is null", "DeleteControlFromRibbon");
                return;
            }
            
            button.Delete();
        }

        /// <summary>
        /// Returns a random button with template alias "o2" and empty image and tooltip objects,
        /// which callers fill in afterwards.
        /// </summary>
        protected ButtonDefinition CreateRibbonButton()
        {
            var buttonDefinition = ControlLibrary.CreateRandomButton();
            buttonDefinition.TemplateAlias = "o2";
            buttonDefinition.Image = new ImageDefinition();
            buttonDefinition.ToolTip = new ToolTipDefinition();
            return buttonDefinition;
        }

        public void EnableSetting(SPWeb web, SPList list)
        {
            EnableSetting(web, list.ID);
        }

        public void EnableSetting(SPWeb web, System.Guid listGuid)
        {
            EnableSetting(web, listGuid.ToString("B"));
        }

        public void DisableSetting(SPWeb web, SPList list)
        {
            DisableSetting(web, list.ID);
        }

        public void DisableSetting(SPWeb web, System.Guid listGuid)
        {
            DisableSetting(web, listGuid.ToString("B"));
        }
            
        /// <summary>
        /// Reopens the same site and web by ID with the system-account token, so the action runs
        /// with elevated rights. Both objects are disposed when the action returns, so the action
        /// must not keep impWeb.
        /// </summary>
        public void ProcessInSystemAccount(SPWeb web, string listID, Action<SPWeb, string> action)
        {
            using (SPSite site = new SPSite(web.Site.ID, SPUserToken.SystemAccount))
            {
                using (SPWeb impWeb = site.OpenWeb(web.ID))
                {
                    action(impWeb, listID);
                }
            }
        }
    }
}
