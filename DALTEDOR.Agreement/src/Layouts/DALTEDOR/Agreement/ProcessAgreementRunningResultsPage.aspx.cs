/*
 * Starts the contract agreement workflow on one or more items of a list, then sends the user to a
 * workflow status page. The query string supplies the list GUID, a comma-separated set of item IDs
 * and a ProcessID that is passed as the workflow's start data. Each item gets its own workflow
 * instance, created from the list's association found by name. The SPSite is opened inside the
 * elevated delegate, so the workflow manager runs under the elevated account.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.WebControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using System.Globalization;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement
{
    public class ProcessAgreementRunningResultsPage : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string ListGIUD = GetParameterByName("List");
            var targetList = Web.Lists[new Guid(ListGIUD)];
            SPWorkflowAssociation  targetWorkflowAssociation = targetList.WorkflowAssociations.GetAssociationByName("Рабочий процесс согласования договоров", CultureInfo.CurrentCulture);
            string IDparameter = GetParameterByName("ID");
            string ProcessID = GetParameterByName("ProcessID");
            // Empty entries are dropped, so ID=3,,7, starts workflows on items 3 and 7.
            string[] IDs = IDparameter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string returnUrl = null;
            foreach(string id in IDs)
            {   
                var targetItem = targetList.GetItemById(int.Parse(id));
                Web.AllowUnsafeUpdates = true;

                SPSecurity.RunWithElevatedPrivileges(() =>
                {
                    using (SPSite site = new SPSite(Web.Url))
                    {
                        var workFlow = site.WorkflowManager.StartWorkflow(
                            targetItem, targetWorkflowAssociation, ProcessID, Guid.NewGuid(), SPWorkflowRunOptions.Asynchronous);
                        // This is overwritten on each pass, so the redirect goes to the status
                        // page of the last item started.
                        returnUrl = workFlow.StatusUrl;
                    };
                });

                Web.AllowUnsafeUpdates = false;
            }
            returnUrl = SPUtility.ConcatUrls(Web.Url, returnUrl);

            Response.Redirect(returnUrl);
        }

        protected string GetParameterByName(string name)
        {
            // Returns null when the key is missing. Because the check uses ==, the key must match
            // name exactly, including case, even though QueryString.Get itself would ignore case.
            if (Array.Exists(Request.QueryString.AllKeys, key => { return key == name; }))
            {
                return Request.QueryString.Get(name);
            }
            else
            {
                return null;
            }
        }
    }
}
