/*
 * Gives each newly added section item a link to the catalog filtered by that section. After the
 * item is added, the receiver reads the section through the repository. It builds a URL to the
 * "Каталог товаров" view of the Catalog list, with the section's ID as sectionId and its title as
 * the link text. It then saves the item back with event firing switched off.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using DALTEDOR.Logging;
using DALTEDOR.OrderStationery.Repository;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.OrderStationery.StationerySectionsReceiver
{
    /// <summary>
    /// List Item Events
    /// </summary>
    public class StationerySectionsReceiver : SPItemEventReceiver
   {
      private ILog log;
      private StationerySectionsRepository stationeryRepository;
      private ListService listService;

      public StationerySectionsReceiver()
         : base()
      {
         this.listService = new ListService();
         log = new Logger { ApplicationName = "DALTEDOR.OrderStationery" };
         var factory = new StationeryDataModelRepositoryFactory();
         stationeryRepository = factory.StationeryModule.SectionsRepository;
         log.Info("StationerySectionsReceiver created", String.Empty);
      }

      // added section event receiver
      // occurs when added section to Sections list
      public override void ItemAdded(SPItemEventProperties properties)
      {
         base.ItemAdded(properties);

         var catalogList = listService.GetByInternalName(properties.Web, "Catalog");

         // disable event receiver
         this.EventFiringEnabled = false;

         StationerySectionsEntity entity = this.stationeryRepository.GetEntity(properties.Web, properties);

         entity.CatalogLink = new SPFieldUrlValue();
         // For example, section ID 5 gives <web url>/<view url>?sectionId=5.
         entity.CatalogLink.Url = SPUtility.ConcatUrls(properties.Web.Url, catalogList.Views["Каталог товаров"].Url + "?sectionId=" + entity.ID);
         entity.CatalogLink.Description = entity.Title;

         this.stationeryRepository.Update(entity, properties.Web, false);

         this.EventFiringEnabled = true;
      }
   }
}
