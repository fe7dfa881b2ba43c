/*
 * Connects a provider web part to a consumer web part on one page through an
 * SPRowToParametersTransformer, which can carry several provider values into several consumer
 * fields. Apply opens the shared web part manager, locates both parts, picks the consumer
 * connection point by ConsumerType and creates the connection. The connection's ID is kept in a
 * field, and the connection object is stored in the shared context under that ID. Rollback needs
 * both: it reads the connection back from the context using the stored ID and disconnects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using WebPart = Microsoft.SharePoint.WebPartPages.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddMultipleFilterWebPartsConnection : IUpgardeElement
    {
        public string DestPageRelativeUrl { get; set; }
        public string ConnectionProviderID { get; set; }
        public string[] FilterParameters { get; set; }
        public string[] FieldNames { get; set; }
        public string ListViewWebpartTitle { get; set; }
        public string FilterWebpartTitle { get; set; }
        public ConsumerConnectionPointIDs ConsumerType { get; set; }

        private string connectionId;

        public AddMultipleFilterWebPartsConnection()
        {
            ConsumerType = ConsumerConnectionPointIDs.Filter;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            string pageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, DestPageRelativeUrl);
            using (SPLimitedWebPartManager mngr = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                var filterTransformer = new SPRowToParametersTransformer();
                // The two arrays are handed to the transformer as given: provider names from
                // FilterParameters and consumer names from FieldNames.
                filterTransformer.ProviderFieldNames = FilterParameters;
                filterTransformer.ConsumerFieldNames = FieldNames;
                string consumerWebPartTitle = ListViewWebpartTitle;

                SPFile page = web.GetFile(pageUrl);

                // With no FilterWebpartTitle, the first part that still carries the default
                // untitled display title, in Russian or English, is taken as the provider.
                System.Web.UI.WebControls.WebParts.WebPart filterWebpart = !String.IsNullOrEmpty(FilterWebpartTitle) ?
                    mngr.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>().FirstOrDefault(webPart => webPart.DisplayTitle == FilterWebpartTitle) :
                    mngr.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>().FirstOrDefault(webPart => webPart.DisplayTitle == "Без имени" || webPart.DisplayTitle == "Untitled");
                // The consumer is matched on Title, not on DisplayTitle as the provider is, and
                // FirstOrDefault yields null when no part matches.
                System.Web.UI.WebControls.WebParts.WebPart consumerWP = mngr.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>()
                                                                            .FirstOrDefault(w => w.Title == consumerWebPartTitle);
                string consumerID = "";
                if (ConsumerType == ConsumerConnectionPointIDs.Filter)
                    consumerID = "DFWP Filter Consumer ID";
                else
                    consumerID = "DFWP Parameter Consumer ID";
                ProviderConnectionPoint providerConnectionPoint = mngr.GetProviderConnectionPoints(filterWebpart)[ConnectionProviderID];
                ConsumerConnectionPoint consumerConnectionPoint = mngr.GetConsumerConnectionPoints(consumerWP)[consumerID];

                SPWebPartConnection webPartConnection = mngr.SPConnectWebParts(filterWebpart, providerConnectionPoint, consumerWP, consumerConnectionPoint, filterTransformer);
                connectionId = webPartConnection.ID;
                context.Add(connectionId, webPartConnection);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            using (SPLimitedWebPartManager mngr = web.GetLimitedWebPartManager(DestPageRelativeUrl, PersonalizationScope.Shared))
            {
                // This works only on the same instance and context that Apply used, since both
                // connectionId and the stored connection come from that call.
                mngr.SPDisconnectWebParts((SPWebPartConnection)context[connectionId]);
            }
        }
    }
}
