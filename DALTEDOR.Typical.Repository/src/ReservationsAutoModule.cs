/*
 * Hands out ready-to-use repositories for the car catalogue list and the car booking list. Each
 * property getter creates a new repository, gives it a ListItemAccessor that holds the list name
 * and how list fields map to entity properties, and returns it. Nothing is cached, so every read
 * builds fresh objects. Repository methods such as GetMachinesEventByMachinesAndDateTime query
 * through that accessor, so it must be set before they are called.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозитории модуля DALTEDOR.Typical.Repository.ReservationsAuto.ReservationsAuto
    /// </summary>
    public class ReservationsAutoModule
    {


        #region Репозиторий ReservationsAutoMachinesListRepository: список - Справочник автомобилей

        /// <summary>
        /// Репозиторий для работы со списком - Справочник автомобилей
        /// </summary>
        public ReservationsAutoMachinesListRepository MachinesListRepository
        {
            // Runs on every access, so two reads of this property give two separate repository
            // instances.
            get
            {

                var machinesListRepository = new ReservationsAutoMachinesListRepository();
                // Each mapping pairs a list field name with an entity property name; here they
                // match one to one, and every property named must exist on
                // ReservationsAutoMachinesListEntity. Only the ID mapping passes true.
                machinesListRepository.ListItemAccessor =
                                        new ListItemAccessor<ReservationsAutoMachinesListEntity>
                                        {
                                            ListItemFieldMapper = new ListItemFieldMapper(
                                                new FieldToEntityPropertyMapping("ID", "ID", true),
                                                new FieldToEntityPropertyMapping("Title", "Title", false),
                                                new FieldToEntityPropertyMapping("Description", "Description", false),
                                                new FieldToEntityPropertyMapping("Photo", "Photo", false)),
                                            ListName = "Справочник автомобилей"
                                        };
                return machinesListRepository;
            }
        }

        #endregion

        #region Репозиторий ReservationsAutoMachinesRepository: список - Бронирование автотранспорта

        /// <summary>
        /// Репозиторий для работы со списком - Бронирование автотранспорта
        /// </summary>
        public ReservationsAutoMachinesRepository MachinesRepository
        {
            get
            {

                var machinesRepository = new ReservationsAutoMachinesRepository();
                // Car fills the SPFieldLookupValue property of the entity, and
                // GetMachinesEventByMachinesAndDateTime filters on the same field name, so a
                // rename must be made in both places.
                machinesRepository.ListItemAccessor =
                                        new ListItemAccessor<ReservationsAutoMachinesEntity>
                                        {
                                            ListItemFieldMapper = new ListItemFieldMapper(
                                                new FieldToEntityPropertyMapping("ID", "ID", true),
                                                new FieldToEntityPropertyMapping("EventDate", "EventDate", false),
                                                new FieldToEntityPropertyMapping("EndDate", "EndDate", false),
                                                new FieldToEntityPropertyMapping("Location", "Location", false),
                                                new FieldToEntityPropertyMapping("Car", "Car", false)),
                                            ListName = "Бронирование автотранспорта"
                                        };
                return machinesRepository;
            }
        }

        #endregion

    }
}
