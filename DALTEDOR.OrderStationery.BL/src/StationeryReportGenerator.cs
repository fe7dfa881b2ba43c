/*
 * Builds a stationery order form as a byte array. Order elements, the ordering user's name, their
 * department and catalog descriptions are flattened into a string DataTable, one row per element.
 * ReportGenerator then fills the SharePoint template file with that table and a dated title
 * parameter. FillOrderData does all repository reads: one bulk element fetch, then per order an
 * order lookup, a user lookup and one catalog lookup.
 */
using Microsoft.SharePoint;
using ReportGenerating;
using DALTEDOR.OrderStationery.Repository;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.Phones.Repository;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePointDataModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using DALTEDOR.Logging;
using DALTEDOR.Logging.SPLogger;

namespace DALTEDOR.OrderStationery.BL
{
    public class StationeryReportGenerator
    {



        /// <summary>
        /// Gets the binary (the file) to be reported
        /// </summary>
        /// <param name="templateFile">SharePoint File Object - template that will be used for report generation</param>
        /// <param name="ordersIds">array of integers - what orders will be passed to report</param>
        /// <returns>binary data {byte[]}</returns>
        public byte[] GetOrderFile(SPFile templateFile, int[] ordersIds, SPWeb web)
        {
            ReportGenerator generator = new ReportGenerator();
            // Both streams are disposed when the method returns; the result is copied out with
            // ToArray before that happens.
            using (Stream templateStream = templateFile.OpenBinaryStream())
            using (MemoryStream stream = new MemoryStream())
            {
                DataTable dataSource = FillOrderData(ordersIds, web);
                // The title holds the current date as two-digit day, two-digit month and
                // four-digit year, separated by dots.
                string title = string.Format("Бланк заказа от {0:dd.MM.yyyy}", DateTime.Now);

                // The parameter must be added before GenerateReport runs so that generation can
                // use the value named Title.
                generator.ReportParameters.Add(new ReportParameter() { Name = "Title", Value = title });//добавляем в отчет значение из параметра
                generator.GenerateReport(templateStream, stream, dataSource);
                // ToArray copies everything written to the stream, whatever its current position.
                return stream.ToArray();
            }
        }
        /// <summary>
        /// Filles the DataTable with data from the system, to pass it then to report
        /// </summary>
        private DataTable FillOrderData(int[] ordersIds, SPWeb web)
        {
            DataTable dataTable = new DataTable();

            // Every column is created with no type, so each cell is filled with a string below;
            // these names are the keys the row assignments use.
            string[] Columns = new string[] { "Title", "Nomenclature", "Number", "Price", "UserName", "Department", "Description" };
            foreach (string columnName in Columns)
                dataTable.Columns.Add(columnName);

            var orderstationeryRepo = new OrderStationery.Repository.StationeryDataModelRepositoryFactory();
            var phonesRepo = new Phones.Repository.DALTEDORPhonesRepositoryFactory();
            var orderElementRepository = orderstationeryRepo.StationeryModule.OrdersElementsRepository;
            var userPhoneRepository = phonesRepo.PhonesModule.PhonesRepository;
            var className = "StationeryReportGenerator";

            var logger = new DALTEDOR.Logging.Logger(className);
            logger.InfoFormat("orderIds.Length={0}", className, ordersIds.Length);
            // Elements for all requested orders are fetched in one call and split per order in
            // memory below.
            var elements = orderElementRepository.GetOrderElementsByOrders(web, ordersIds);

            // Rows appear grouped by order, in the order of ordersIds; an id listed twice adds its
            // rows twice.
            foreach (var orderId in ordersIds)
            {
                logger.InfoFormat("orderId={0}", className, orderId);
                var order = orderstationeryRepo.StationeryModule.OrdersRepository.GetEntityById(web, orderId);
                order.LogProperties();
                // The user is looked up in the parent web, not in the current one, by the order
                // author's user.
                var user = phonesRepo.PhonesModule.PhonesRepository.GetEntityByUser(web.ParentWeb, order.Author.User);
                if (user != null)
                    user.LogProperties();
                else
                    logger.Info("user == null", className);
                // With no user record, the Department column gets a fixed placeholder text instead
                // of a lookup value.
                var department = user != null ? user.DepartmentLookup.LookupValue : "Подразделение не задано";

                var list = elements.Where(i => i.StationeryOrder.LookupId == orderId).ToList();
                // The catalog description map is built separately for each order, so there is one
                // catalog query per order.
                var catalogNameToDescription = GetCatalogElementDictionary(web, list);
                foreach (var element in list)
                {
                    logger.Info("Added sheet element", className);
                    DataRow row = dataTable.NewRow();

                    row["Title"] = element.CatalogElement != null ? element.CatalogElement.LookupValue : "";
                    row["Nomenclature"] = element.Nomenclature != null ? element.Nomenclature.LookupValue : "";
                    row["Number"] = element.Number.ToString();
                    // Price is always written as an empty string.
                    row["Price"] = "";
                    row["UserName"] = order.Author.User.Name;
                    row["Department"] = department;
                    // Description is empty when the element has no catalog item or its catalog id
                    // is missing from the map.
                    row["Description"] = element.CatalogElement != null ? GetCatalogDescriptionByID(catalogNameToDescription, element.CatalogElement.LookupId) : "";
                    dataTable.Rows.Add(row);
                }
            }

            return dataTable;
        }

        private Dictionary<int, string> GetCatalogElementDictionary(SPWeb web, List<StationeryOrdersElementsEntity> elementsList)
        {
            var stationeryDataModelRepositoryFactory = new StationeryDataModelRepositoryFactory();
            var catalogRepository = stationeryDataModelRepositoryFactory.StationeryModule.CatalogRepository;
            // Elements without a catalog lookup are skipped; the same catalog id can appear more
            // than once when two elements share an item.
            var catalogElementsIds = elementsList.Where(orderEntity => orderEntity.CatalogElement != null).Select(orderEntity => orderEntity.CatalogElement.LookupId).ToArray();
            var catalogElementsEntities = catalogRepository.GetEntitiesByIds(web, catalogElementsIds);
            // ToDictionary throws ArgumentException if the returned entities contain the same ID
            // twice.
            var catalogElementIdToDescriptionDict = catalogElementsEntities.ToDictionary(catalog => catalog.ID, catalog => catalog.Description);
            return catalogElementIdToDescriptionDict;
        }

        private string GetCatalogDescriptionByID(Dictionary<int, string> catalogIDToDescriptionDict, int catalogID)
        {
            // Returns an empty string for an unknown id instead of throwing as the indexer alone
            // would.
            if (catalogIDToDescriptionDict.ContainsKey(catalogID))
                return catalogIDToDescriptionDict[catalogID];
            else return "";
        }

        private class ReportElement
        {
            public string UserName { get; set; }
            public string Title { get; set; }
            public string Nomenclature { get; set; }
            public string Price { get; set; }
            public string Number { get; set; }
            public string Department { get; set; }
            public string Description { get; set; }
        }


    }
}
