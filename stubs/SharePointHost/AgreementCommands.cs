// The example host's commands for the agreement feature (DALTEDOR.Agreement.*): the approval workflow (WF3) does not run on Mono, so
// its notifications are raised as its code activities raise them (AgreementWorkflow.stageStarted_ExecuteCode and
// processCompletedActivityCode_ExecuteCode: the agreement container's EmailNotifier and policy), and the mail the
// stand-in drops (SPUtility.SendEmail: SP_MAIL_DROP, else "mail" beside the program) is shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALTEDOR.Agreement.Initialization;
using DALTEDOR.Agreement.Repository;
using DALTEDOR.Notification;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using SharePointStandIn;

namespace SharePointHost
{
    internal static partial class Program
    {
        /// <summary>
        /// Raises the approval workflow's stage-started and process-completed notifications by
        /// hand: it builds the NotificationContext the workflow's code activities build and hands
        /// it to the agreement container's EmailNotifier with the agreement policy. show-mail
        /// prints each file in the mail folder in name order.
        /// </summary>
        private const string AgreementHelp =
            "  agreement-notify <url> stage|process <id> <initiator login>   mail as the approval workflow does when the stage\n" +
            "                                            <id> starts (StageChanged) or the process <id> completes (ProcessCompleted)\n" +
            "  show-mail                                 show the mail in the mail folder\n";

        private static bool RunAgreement(List<string> words)
        {
            string Arg(int i) => words.Count > i ? words[i] : throw new ArgumentException(Help + AgreementHelp);
            switch (words[0])
            {
                case "agreement-notify":
                    OnWeb(Arg(1), web =>
                    {
                        UnityContainers.Ensure(AgreementUnityConfiguration.UnityContainerName);
                        AgreementUnityConfiguration.EnsureConfigured();
                        var container = UnityLocator.GetUnityContainer(AgreementUnityConfiguration.UnityContainerName);
                        var module = new AgreementModule();
                        var context = new NotificationContext { Web = web, Site = web.Site };
                        if (Arg(2) == "stage")
                        {
                            var stage = module.StagesAgreementRepository.GetEntityById(web, int.Parse(Arg(3)));
                            context.CurrentEntity = stage;
                            context.CustomObjects.Add("StartDay", DateTime.Today);
                            context.CustomObjects.Add("EndDay", DateTime.Today.AddDays(stage.MaxDuration));
                            context.EventType = "Началась стадия согласования";
                        }
                        else
                        {
                            context.CurrentEntity = module.ProcessAgreementRepository.GetEntityById(web, int.Parse(Arg(3)));
                            context.EventType = "Завершен процесс согласования";
                        }
                        context.CustomObjects.Add("Initiator", web.EnsureUser(Arg(4)));
                        context.CustomObjects.Add("WorkflowUrl", web.Url + "/_layouts/15/WrkStat.aspx");
                        container.Resolve<EmailNotifier>().Notify(container.Resolve<NotificationPolicy>(AgreementUnityConfiguration.AgreementNotificationPolicyName), context, null, "", null);
                        Console.WriteLine("notified: " + context.EventType);
                    });
                    return true;
                case "show-mail":
                    foreach (var file in Directory.Exists(MailDrop.Folder) ? Directory.GetFiles(MailDrop.Folder).OrderBy(f => f) : Enumerable.Empty<string>())
                        Console.WriteLine("== " + file + "\n" + File.ReadAllText(file) + "\n");
                    return true;
                default:
                    return false;
            }
        }
    }
}
