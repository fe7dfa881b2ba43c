/*
 * Holds a stationery repository factory that Unity sets through property injection, and an order
 * deletion method that takes a SharePoint web and an integer.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OrderStationery.Repository;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderStationery.BL
{
    public class OrdersUpdater
    {


        /// <summary>
        /// Unity assigns this only when it builds or builds up the instance, so the property stays
        /// null after a plain new.
        /// </summary>
        [Dependency]
        //initialize repositories
        public StationeryDataModelRepositoryFactory RepositoryFactory { get; set; }

        

       public void OrderDelete(SPWeb sPWeb, int p)
        {
           
        }
       
       
    }

}
