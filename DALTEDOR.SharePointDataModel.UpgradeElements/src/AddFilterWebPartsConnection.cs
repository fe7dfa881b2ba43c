/*
 * Connects a filter web part to an XSLT list view web part on one page, so that the filter's value
 * is fed into a field of the view. Apply opens the page's shared web part manager and finds both
 * parts by display title. It maps the provider parameter to the consumer field through a
 * TransformableFilterValuesToParametersTransformer and creates the connection. The new
 * connection's ID is kept in a field of this instance, and the connection itself is added to the
 * shared context under that ID. Rollback uses the field to find and remove the connection.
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
    public class AddFilterWebPartsConnection : IUpgardeElement
    {
        public string DestPageRelativeUrl { get; set; }
        public string ConnectionProviderID { get; set; }
        public string FilterParameter { get; set; }
        public string FieldName { get; set; }
        public string ListViewWebpartTitle { get; set; }
        public string FilterWebpartTitle { get; set; }
        public ConsumerConnectionPointIDs ConsumerType { get; set; }

        /// <summary>
        /// Only Apply sets this field; Rollback on an instance whose Apply did not finish finds it
        /// null and does nothing.
        /// </summary>
        private string connectionId;

        public AddFilterWebPartsConnection()
        {
            ConsumerType = ConsumerConnectionPointIDs.Filter;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var pageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, DestPageRelativeUrl);
            using (SPLimitedWebPartManager mngr = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                // Single throws unless exactly one web part has the given display title; the
                // destination lookup below applies the same rule to XsltListViewWebPart instances
                // only.
                var filterWebPart = mngr.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>().Where(webPart => webPart.DisplayTitle == FilterWebpartTitle).Single();
                var destWebPart = mngr.WebParts.OfType<XsltListViewWebPart>().Where(webPart => webPart.DisplayTitle == ListViewWebpartTitle).Single();
                var filterTransformer = new TransformableFilterValuesToParametersTransformer();
                filterTransformer.ConsumerFieldNames = new[] { FieldName };
                filterTransformer.ProviderFieldNames = new[] { FilterParameter };
                ProviderConnectionPoint providerConnectionPoint = mngr.GetProviderConnectionPoints(filterWebPart)[ConnectionProviderID];
                string consumerID = "";
                // Filter selects the view's filter consumer point; any other ConsumerType selects
                // the parameter consumer point.
                if (ConsumerType == ConsumerConnectionPointIDs.Filter)
                    consumerID = "DFWP Filter Consumer ID";
                else
                    consumerID = "DFWP Parameter Consumer ID";
                ConsumerConnectionPoint consumerConnectionPoint = mngr.GetConsumerConnectionPoints(destWebPart)[consumerID];

                SPWebPartConnection webPartConnection = mngr.SPConnectWebParts(filterWebPart, providerConnectionPoint, destWebPart, consumerConnectionPoint, filterTransformer);
                connectionId = webPartConnection.ID;
                context.Add(webPartConnection.ID, webPartConnection);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var pageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, DestPageRelativeUrl);
            using (SPLimitedWebPartManager mngr = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                if (connectionId == null)
                    return;
                // The ID is searched among the page's current connections, so a connection that is
                // already gone is skipped instead of being disconnected again.
                var connection = mngr.SPWebPartConnections.Cast<SPWebPartConnection>().FirstOrDefault(c => c.ID == connectionId);
                if (connection != null)
                    mngr.SPDisconnectWebParts(connection);
            }
        }
    }
}
