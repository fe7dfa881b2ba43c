/*
 * Code-behind of the order-entry control. A hidden field carries the chosen catalog items and
 * quantities. The Create button turns them into one order item plus one order-element item per
 * catalog id, then redirects to the new order's display form. The repositories for both lists come
 * from a factory created for each control instance.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DALTEDOR.OrderStationery.Repository;
using Microsoft.SharePoint;
using DALTEDOR.OrderStationery.SharePointDataModel;

namespace DALTEDOR.OrderStationery.StationeryWP
{
    public class StationeryWPUserControl : UserControl
    {
        private StationeryOrdersRepository StationeryOrdersRepository;
        private StationeryOrdersElementsRepository StationeryOrdersElementsRepository;

        protected HiddenField hdnOrder;
        protected LinkButton btnCreate;

        public StationeryWPUserControl()
            : base()
        {
            StationeryDataModelRepositoryFactory factory = new StationeryDataModelRepositoryFactory();
            this.StationeryOrdersRepository = factory.StationeryModule.OrdersRepository;
            this.StationeryOrdersElementsRepository = factory.StationeryModule.OrdersElementsRepository;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // Nothing is created when no items were chosen.
            if (String.IsNullOrEmpty(hdnOrder.Value)) return;

            // order like: "2,3,0;4,1,0;"
            // parsing string to list  
            Dictionary<int, int> catalogIdsCountPairs = ParseOrder(hdnOrder.Value);

            StationeryOrdersEntity order = new StationeryOrdersEntity();
            order.Created = DateTime.Now;
            // The order is added first because each element below refers to it through order.ID,
            // which is read only after Add.
            this.StationeryOrdersRepository.Add(order, SPContext.Current.Web);

            foreach (KeyValuePair<int, int> pair in catalogIdsCountPairs)
            {
                StationeryOrdersElementsEntity element = new StationeryOrdersElementsEntity();
                element.CatalogElement = new SPFieldLookupValue(pair.Key, String.Empty);
                element.Number = pair.Value;
                element.StationeryOrder = new SPFieldLookupValue(order.ID, String.Empty);
                this.StationeryOrdersElementsRepository.Add(element, SPContext.Current.Web);
            }

            var ol = this.StationeryOrdersRepository.GetList(SPContext.Current.Web);
            // For example, order 12 opens the list's default display form with ?ID=12 appended.
            var displayFormUrl = ol.DefaultDisplayFormUrl + "?ID=" + order.ID;

            // navigate to display form
            Response.Redirect(displayFormUrl);
        }

        private Dictionary<int, int> ParseOrder(string hdnOrderValue)
        {
            Dictionary<int, int> catalogIdsCountPairs = new Dictionary<int, int>();

            // For example, "2,3,0;4,1,0;" gives {2:3, 4:1}. The empty piece after the trailing ';'
            // is skipped, and the third number in each piece is ignored.
            var catalogIdsCounts = hdnOrderValue.Split(';');
            foreach (var item in catalogIdsCounts)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    int catalogId = Int32.Parse(item.Split(',')[0]);
                    int count = Int32.Parse(item.Split(',')[1]);

                    // A catalog id that appears twice in the string makes Dictionary.Add throw
                    // ArgumentException.
                    catalogIdsCountPairs.Add(catalogId, count);
                }
            }

            return catalogIdsCountPairs;
        }

    }
}
