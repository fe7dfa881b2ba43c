/*
 * Lists the kinds of change a configuration operation can request, from none to delete.
 */
namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    public enum ConfigurationOperation
    {
        NoAction,
        Merge,
        Replace,
        Create,
        ReplaceIfChanged,
        Delete,
    }
}
