/*
 * Adds a date/time column to a list, carrying a default-to-today flag, a display format and a
 * friendly format into the field service's CreateDate call. The constructors copy these three
 * settings from a DateTimeColumnDefinition after the base class has taken the common column data.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddDateTimeColumnToList : AddColumnToList
    {
        public bool IsTodayDefaultValue { get; set; }

        public SPDateTimeFieldFormatType DateFormat { get; set; }

        public SPDateTimeFieldFriendlyFormatType FriendlyFormat { get; set; }

        #region constructor
        public AddDateTimeColumnToList()
        {
        }

        /// <summary>
        /// The base constructor receives the definition first; the date-specific settings are
        /// copied here.
        /// </summary>
        public AddDateTimeColumnToList(DateTimeColumnDefinition columnDefinition) :base(columnDefinition)
        {
            DateFormat = columnDefinition.DateTimeFieldFormatType;
            FriendlyFormat = columnDefinition.DateTimeFieldFriendlyFormat;
            IsTodayDefaultValue = columnDefinition.IsTodayDefaultValue;
        }

        /// <summary>
        /// The same as the constructor above, but it also passes the list definition to the base
        /// class.
        /// </summary>
        public AddDateTimeColumnToList(ListDefinition listDefinition, DateTimeColumnDefinition columnDefinition) 
            :base(listDefinition, columnDefinition)
        {
            DateFormat = columnDefinition.DateTimeFieldFormatType;
            FriendlyFormat = columnDefinition.DateTimeFieldFriendlyFormat;
            IsTodayDefaultValue = columnDefinition.IsTodayDefaultValue;
        }
        #endregion

        /// <summary>
        /// Called by the base class's add flow with the list it has already resolved.
        /// </summary>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            ListFieldServiceInst.CreateDate(web, list, InternalName, DisplayName, IsTodayDefaultValue, DateFormat, FriendlyFormat);
        }
    }
}
