namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    /// <remarks/>
    public enum CalendarType
    {
        /// <remarks/>
        SharePoint,

        /// <remarks/>
        Exchange,
    }
}
