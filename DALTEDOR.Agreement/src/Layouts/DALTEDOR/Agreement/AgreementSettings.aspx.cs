/*
 * Settings page that switches contract agreement on or off for the list named by the ListID query
 * parameter. The page decides whether agreement is on by looking for a user custom action on the
 * list whose ribbon definition contains the button title set in CreateRibbonButton. Enabling
 * provisions that ribbon button and a manually started workflow association. Disabling deletes the
 * matching custom action and removes the association by name. Both paths then redirect to the
 * list's listedit.aspx settings page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.WebControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Web;
using FluentRibbon;
using DALTEDOR.Agreement.BL;
using DALTEDOR.Repository.Entities;
using System.Globalization;
using DALTEDOR.Logging;
using FluentRibbon.Libraries;
using System.Drawing;

namespace DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement
{
    public class AgreementSettings : LayoutsPageBase
    {
        /// <summary>
        /// Page_Load reads this from the query string on every request. Because Page_Load runs
        /// before the click handler, the value is already set when the handler uses it.
        /// </summary>
        private string ListID;
        protected System.Web.UI.WebControls.Label lblEnablingAgreement;
        protected System.Web.UI.WebControls.Button btnChangeEnabling;
        protected System.Web.UI.WebControls.Label lblError;

        protected void Page_Load(object sender, EventArgs e)
        {
            ListID = GetListID();
            ListService listService = new ListService();
            SPList list = listService.Get(Web, ListID);

            // The button gets the switch-off caption only when agreement is on; otherwise it keeps
            // its text from the page markup.
            if (AgreementIsEnabledForList(list))
            {
                btnChangeEnabling.Text = "Выключить согласование для списка";
            }

            if (String.IsNullOrWhiteSpace(ListID))
            {
                SetErrorMessage("Не удалось найти параметр: Идентификатор списка", Color.Red);
                btnChangeEnabling.Visible = false;
            }
        }

        private void SetErrorMessage(string message, System.Drawing.Color color)
        {
            lblError.ForeColor = color;
            lblError.Text = message;
        }

        /// <summary>
        /// The button title also serves as the marker that AgreementIsEnabledForList and the
        /// disable branch search for, so the title text must stay the same as the string in those
        /// checks.
        /// </summary>
        private  FluentRibbon.Definitions.Controls.ButtonDefinition CreateRibbonButton()
        {
            var ribbonButton = ControlLibrary.CreateRandomButton();
            ribbonButton.TemplateAlias = "o2";
            ribbonButton.Title = "Запустить процесс согласования";
            ribbonButton.Image = new FluentRibbon.Definitions.ImageDefinition();
            ribbonButton.Image.Url16 = "/_layouts/15/images/DALTEDOR.Agreement/addressee_16x16.png";
            ribbonButton.Image.Url32 = "/_layouts/15/images/DALTEDOR.Agreement/addressee_32x32.png";
            // The commands call the client functions enableAgreement and
            // redirectToListItem_Agreement. {SiteUrl} and {ListId} are tokens that SharePoint
            // replaces with the current site URL and list ID.
            ribbonButton.CommandEnableJavaScript = "enableAgreement();";
            ribbonButton.CommandJavaScript = "redirectToListItem_Agreement('{SiteUrl}', '{ListId}');";
            ribbonButton.ToolTip = new FluentRibbon.Definitions.ToolTipDefinition();
            ribbonButton.ToolTip.Description = "Переход на страницу запуска процесса согласования для элемента списка";
            ribbonButton.ToolTip.Title = "Запуск процесса согласования";
            return ribbonButton;
        }

        /// <summary>
        /// The current state is read again from the list's custom actions, so each click applies
        /// the opposite of what the list has at that moment.
        /// </summary>
        protected void btnChangeEnabling_Click(object sender, EventArgs e)
        {
            ListService listService = new ListService();
            SPList list = listService.Get(Web, ListID);
            string url = Web.Url;
            url = url + "/_layouts/15/listedit.aspx?List=" + ListID;
            if (AgreementIsEnabledForList(list))
            {
                // Only the first custom action whose ribbon XML contains the button title is
                // deleted; the loop stops right after it.
                foreach (SPUserCustomAction customAction in list.UserCustomActions)
                {
                    if (customAction.CommandUIExtensionResource.Value.Contains("Запустить процесс согласования"))
                    {
                        customAction.Delete();
                        break;
                    }
                }

                // The association is found by the same display name used when it is created in the
                // enable branch, matched in the current culture.
                var _WorkflowAssociation = list.WorkflowAssociations.GetAssociationByName("Рабочий процесс согласования договоров", CultureInfo.CurrentCulture);
                list.WorkflowAssociations.Remove(_WorkflowAssociation);
                Response.Redirect(url);
            }
            else
            {   
                FluentRibbon.Definitions.Controls.ButtonDefinition ribbonButton = CreateRibbonButton();
                RibbonCustomAction ribbonAgreement = new RibbonCustomAction();
                // Places the button in the Workflow group of the list item ribbon at sequence 10
                // and provisions it on this list under a new ID each time.
                ribbonAgreement.AddControl(ribbonButton, "Ribbon.ListItem.Workflow", 10);
                ribbonAgreement.Provision(Guid.NewGuid(), list);

                SPWorkflowTemplate _WorkflowTemplate = Web.WorkflowTemplates.GetTemplateByName("Рабочий процесс согласования договоров", CultureInfo.CurrentCulture);
                
                // The task and history lists are fetched by title through the indexer, which
                // throws if either list does not exist on this web.
                var taskList = Web.Lists["Задачи согласования"];
                var historyList = Web.Lists["История согласования"];

                Web.AllowUnsafeUpdates = true;
                SPWorkflowAssociation _WorkFlowAssociation = SPWorkflowAssociation.CreateListAssociation(
                    _WorkflowTemplate, "Рабочий процесс согласования договоров", taskList, historyList);
                // The workflow can only be started by hand, for example from the ribbon button,
                // and never starts when items are created or changed.
                _WorkFlowAssociation.AllowManual = true;
                _WorkFlowAssociation.AutoStartCreate = false;
                _WorkFlowAssociation.AutoStartChange = false;
                list.WorkflowAssociations.Add(_WorkFlowAssociation);
                list.Update();
                Web.Update();
                Web.AllowUnsafeUpdates = false;
                Response.Redirect(url);
            }
        }

        /// <summary>
        /// Returns the ListID value from the query string, or null when the key is absent. Because
        /// the check uses ==, the key must match ListID exactly, including case.
        /// </summary>
        private string GetListID()
        {
            var nvc = HttpUtility.ParseQueryString(this.ClientQueryString);
            string[] keys = nvc.AllKeys;

            var isExist = Array.Exists(keys, key => { return key == "ListID"; });

            var result = (isExist) ? nvc.Get("ListID") : null;

            return result;
        }

        /// <summary>
        /// Checks each user custom action on the list and returns true at the first one whose
        /// ribbon XML contains the button title.
        /// </summary>
        private bool AgreementIsEnabledForList(SPList list)
        {
            foreach (SPUserCustomAction customAction in list.UserCustomActions)
            {
                if (customAction.CommandUIExtensionResource.Value.Contains("Запустить процесс согласования"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
