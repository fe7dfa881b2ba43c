/*
 * Order entity holding its creation time, a StationeryStatusType status and the author's user
 * value.
 */
using System;
using DALTEDOR.Repository.Entities;
using DALTEDOR.OrderStationery.SharePointDataModel;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryOrdersEntity : BaseEntity
    {
        public DateTime Created { get; set; }
        public StationeryStatusType Status { get; set; }
        public SPFieldUserValue Author { get; set; }
    }
}
