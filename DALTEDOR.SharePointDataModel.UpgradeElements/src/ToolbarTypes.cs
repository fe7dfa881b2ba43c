/*
 * Holds a named toolbar-type string constant, currently only "None".
 */
namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public static class ToolbarTypes
    {
        public static readonly string None = "None";
    }
}
