/*
 * Queries the car booking list for one car's entries, narrowed by two date conditions. It uses the
 * accessor that ReservationsAutoModule attaches to this repository.
 */
using System;
using System.Linq;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.Caml;

using Microsoft.SharePoint.Administration;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозиторий для работы со списком - Бронирование автотранспорта
    /// </summary>
    public class ReservationsAutoMachinesRepository : BaseEntityRepository<ReservationsAutoMachinesEntity>
    {
        /// <summary>
        /// Возвращает массив элементов бронирования, удовлетворящих указанным критериям
        /// </summary>
        /// <param name="machineId">Идентификатор автомобиля</param>
        /// <param name="beginEvent">Дата начала события</param>
        /// <param name="endEvent">Дата конца события</param>
        public ReservationsAutoMachinesEntity[] GetMachinesEventByMachinesAndDateTime(SPWeb web, int machineId, DateTime beginEvent, DateTime endEvent)
        {

            // Car is a lookup field on the entity, so machineId is compared as a lookup value
            // rather than as text.
            Filter carFilter = new Filter(FilterType.Eq, "Car", machineId, FilterValueType.Lookup);
            // A booking overlaps when it ends on or after beginEvent and starts before endEvent;
            // both compare as DateTime values.
            Filter min = new Filter(FilterType.Geq, "EndDate", beginEvent, FilterValueType.DateTime);
            Filter max = new Filter(FilterType.Lt, "EventDate", endEvent, FilterValueType.DateTime);
            return ListItemAccessor.GetEntities(carFilter * min * max, web, false, 0);
        }

    }
}
