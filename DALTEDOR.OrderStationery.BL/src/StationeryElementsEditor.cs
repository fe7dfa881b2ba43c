/*
 * Sets one status on every order whose id is given, reading the orders through the stationery
 * orders repository and saving each one back.
 */
using Microsoft.SharePoint;
using DALTEDOR.OrderStationery.Repository;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderStationery.BL
{
    public static class StationeryElementsEditor
    {


        public static void SetOrdersStatus(SPWeb web, int[] ids, StationeryStatusType status)
        {
            // A new factory is created on each call rather than injected, so this static method
            // needs no container.
            StationeryDataModelRepositoryFactory factory = new StationeryDataModelRepositoryFactory();
            StationeryOrdersRepository OrdersRepository = factory.StationeryModule.OrdersRepository;

            var orders = OrdersRepository.GetOrderElementsIds(web, ids);
            // When no orders match the ids, the loop does not run and nothing is saved.
            foreach (var order in orders)
            {
                order.Status = status;
                OrdersRepository.Update(order, web, false);
            }
        }

    }
}
