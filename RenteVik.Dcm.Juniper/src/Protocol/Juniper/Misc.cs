/*
 * Defines enums for two-state interface fields, read by their XmlEnum text, and for the detail
 * level of a switching-table query.
 */
using System.Xml.Serialization;

namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    public enum EnableDisableFlag
    {
        [XmlEnum("enabled")] Enabled,
        [XmlEnum("disabled")] Disabled,
    }

    public enum OnlineOfflineFlag
    {
        [XmlEnum("online")] Online,
        [XmlEnum("offline")] Offline,
    }

    public enum EthernetSwitchingTableInformationMode
    {
        summary,
        brief,
        detail,
        extensive,
    }
}
