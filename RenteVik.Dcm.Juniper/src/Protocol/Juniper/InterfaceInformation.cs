/*
 * Maps an interface-information reply onto objects through XmlSerializer attributes. The root
 * holds one physical-interface element, whose child elements fill string, int and enum properties,
 * and enum values are matched by their XmlEnum text. A missing element leaves an int at 0 and an
 * enum at its first member, for example SourceFiltering at Enabled. Enum text with no matching
 * XmlEnum, or int text that is not a number, makes deserialization fail.
 */
using System;

using System.Xml;
using System.Xml.Serialization;

using Flags = System.FlagsAttribute;

namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    [XmlRoot("interface-information")]
    public class InterfaceInformation
    {
        [XmlElement("physical-interface")]
        public PhysicalInterfaceInfo PhysicalInterface { get; set; }


        public class PhysicalInterfaceInfo
        {
            [XmlElement("name")]
            public string Name { get; set; }
            [XmlElement("admin-status")]
            public string AdminStatus { get; set; }
            [XmlElement("oper-status")]
            public string OperStatus { get; set; }

            /// <summary>
            /// Both indexes are ints, so the serializer needs plain numeric text here.
            /// </summary>
            [XmlElement("local-index")]
            public int LocalIndex { get; set; }
            [XmlElement("snmp-index")]
            public int SnmpIndex { get; set; }

            [XmlElement("description")]
            public string Description { get; set; }
            [XmlElement("link-level-type")]
            public string LinkLevelType { get; set; }
            [XmlElement("mtu")]
            public int MTU { get; set; }

            [XmlElement("source-filtering")]
            public EnableDisableFlag SourceFiltering { get; set; }
            [XmlElement("speed")]
            public string Speed { get; set; }
            [XmlElement("duplex")]
            public string Duplex { get; set; }
            [XmlElement("bpdu-error")]
            public string BpduError { get; set; }
            [XmlElement("l2pt-error")]
            public string L2ptError { get; set; }
            [XmlElement("loopback")]
            public EnableDisableFlag Loopback { get; set; }
            [XmlElement("if-flow-control")]
            public EnableDisableFlag IfFlowControl { get; set; }
            [XmlElement("if-auto-negotiation")]
            public EnableDisableFlag IfAutoNegotiation { get; set; }
            [XmlElement("if-remote-fault")]
            public OnlineOfflineFlag IfRemoteFault { get; set; }
            [XmlElement("if-device-flags")]
            public IfDeviceFlag IfDeviceFlags { get; set; }
        }


        /// <summary>
        /// XmlSerializer reads a flags enum as a space-separated list, so "ifdf-present
        /// ifdf-running" becomes Present | Running, value 3, and an absent element leaves 0, which
        /// has no named member.
        /// </summary>
        [@Flags]
        public enum IfDeviceFlag
        {
            [XmlEnum("ifdf-present")]
            Present = 0x0001,
            [XmlEnum("ifdf-running")]
            Running = 0x0002,
        }
    }
}
