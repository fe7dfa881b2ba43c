using System.ComponentModel;

namespace DALTEDOR.OrderStationery.SharePointDataModel
{
    /// <summary>
    /// Статус заявки
    /// </summary>
    public enum StationeryStatusType
    {
        /// <summary>
        /// Новый
        /// </summary>
        [Description("Новый")]
        New,

        /// <summary>
        /// Анулирован пользователем
        /// </summary>
        [Description("Отменен")]
        CanceledByUser,

        /// <summary>
        /// Анулирован владельцем
        /// </summary>
        [Description("Отклонен")]
        CanceledByOwner,

        /// <summary>
        /// принят
        /// </summary>
        [Description("Принят")]
        Approved,

        /// <summary>
        /// Выполнен
        /// </summary>
        [Description("Выполнен")]
        Done
    }
}
