/*
 * Page for launching agreement. It checks that the agreement process and stage lists exist on the
 * web, binds all process entities to one repeater and binds an ordered chain of stages to another.
 * The stage order is rebuilt from the first process's stage by following each stage's
 * previous-stage lookup back to a stage that has none, and then reversing the result. Missing
 * lists, an empty process list and any exception during loading are reported through labels
 * instead of the repeaters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DALTEDOR.Agreement.Repository;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Logging;
using System.Drawing;

namespace DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement
{
    public class RunAgreement : LayoutsPageBase
    {
        protected Microsoft.SharePoint.WebControls.ScriptLink Scriptlink6;
        protected Microsoft.SharePoint.WebControls.ScriptLink s3;
        protected Microsoft.SharePoint.WebControls.ScriptLink s1;
        protected Microsoft.SharePoint.WebControls.ScriptLink s2;
        protected Microsoft.SharePoint.WebControls.ScriptLink s4;
        protected Microsoft.SharePoint.WebControls.ScriptLink s5;
        protected Microsoft.SharePoint.WebControls.ScriptLink s6;
        protected Microsoft.SharePoint.WebControls.ScriptLink ScriptlinkJQuery;
        protected Microsoft.SharePoint.WebControls.ScriptLink ScriptlinkRunAgreement;
        protected Microsoft.SharePoint.WebControls.CssRegistration AgreementCSSLink;
        protected System.Web.UI.WebControls.Label lblCheckProcessAgreement;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ProcessesAgreement;
        protected System.Web.UI.WebControls.Repeater rptAgreementProcesses;
        protected System.Web.UI.HtmlControls.HtmlGenericControl StagesAgreement;
        protected System.Web.UI.WebControls.Repeater rptStagesAgreement;
        protected System.Web.UI.WebControls.Label lblError;

        protected void Page_Load(object sender, EventArgs e)
        {   
            // TryGetList returns null when no list has that title. Each list is checked in turn,
            // and only the first missing one is reported.
            SPList processAgreementList = Web.Lists.TryGetList("Процессы согласования");
            SPList stagesAgreementList = Web.Lists.TryGetList("Стадии согласования");
            if (processAgreementList == null)
            {
                SetErrorMessage("На данном веб-узле не найден список \"Процессы согласования\"", Color.Red);
            }
            else if(stagesAgreementList == null)
            {
                SetErrorMessage("На данном веб-узле не найден список \"Стадии согласования\"",Color.Red);
            }
            else
            {
                try
                {
                    IRepositoryFactory factory = new AgreementDataModelRepositoryFactory();
                    AgreementProcessAgreementRepository agreementProcessAgreementRepository =
                        factory.GetRepository(processAgreementList) as AgreementProcessAgreementRepository;
                    var entities = agreementProcessAgreementRepository.GetAllEntities(Web, false);
                    if (entities.Length > 0)
                    {
                        // Processes are bound in the order the repository returns them; only the
                        // stages are reordered.
                        rptAgreementProcesses.DataSource = entities;
                        rptAgreementProcesses.DataBind();

                        AgreementStagesAgreementRepository agreementStagesAgreementRepository =
                            factory.GetRepository(stagesAgreementList) as AgreementStagesAgreementRepository;
                        var stagesEntities = agreementStagesAgreementRepository.GetAllEntities(Web, false);

                        // Присваиваю порядок стадий первому процессу согласования, так как остальные процессы подставляют свои стадии в этот порядок
                        var stagesDictionary = stagesEntities.ToDictionary(stage => stage.ID);
                        var newStagesList = new List<AgreementStagesAgreementEntity>();
                        // Walks back from the first process's stage. For example, with stages A
                        // (no previous), B (previous A) and C (previous B) and the process
                        // pointing at C, the loop collects C, B and A, which Reverse turns into A,
                        // B, C.
                        var currentStage = stagesDictionary[entities[0].Stage.LookupId];
                        while (currentStage.PrevStage != null)
                        {
                            newStagesList.Add(currentStage);
                            currentStage = stagesDictionary[currentStage.PrevStage.LookupId];
                        }
                        // The stage without a previous stage ends the loop and is added last, so
                        // it comes first after Reverse.
                        newStagesList.Add(currentStage);
                        newStagesList.Reverse();
                        rptStagesAgreement.DataSource = newStagesList;
                        rptStagesAgreement.DataBind();
                    }
                    else
                    {
                        // Shown when the process list returns no entities; in that case the stage
                        // repeater stays unbound.
                        lblCheckProcessAgreement.Text =
                            "Не создан хотя бы один процесс согласования. " +
                            "Перейдите к списку \"Процессы согласования\" и создайте процесс согласования.";
                    }
                }
                catch (Exception error)
                {
                    // Any failure during loading ends up here and is shown as the exception
                    // message in red. Examples are a duplicate stage ID in ToDictionary or a
                    // lookup ID with no matching stage.
                    SetErrorMessage(error.Message, Color.Red);
                }

            }
        }

        /// <summary>
        /// Writes the message to the error label in the given colour.
        /// </summary>
        private void SetErrorMessage(string message, System.Drawing.Color color)
        {
            lblError.ForeColor = color;
            lblError.Text = message;
        }
    }
}
