namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Specifies the group of consumer connection point IDs.
    /// </summary>
    public enum ConsumerConnectionPointIDs
    {
        /// <summary>
        /// Specifies the ID for the parameter connection point
        /// </summary>
        Parameter,

        /// <summary>
        /// Specifies the ID for the filter connection point
        /// </summary>
        Filter,
    }
}
