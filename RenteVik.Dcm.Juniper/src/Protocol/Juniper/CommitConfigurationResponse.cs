/*
 * Maps the <commit-results> reply for XmlSerializer: one <routing-engine> holding its <name> and
 * two empty marker elements. The serializer reads and writes the underscored EmptyTag properties,
 * which convert to and from the XmlIgnore bool properties that callers use.
 */
using RenteVik.Dcm.Juniper.Protocol;
using System.Xml.Serialization;

namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    [XmlRoot("commit-results")]
    public class CommitConfigurationResponse
    {

        [XmlElement("routing-engine")]
        public RoutingEngineElt RoutingEngine
        {
            get;set;
        }

        public class RoutingEngineElt
        {
            [XmlElement("name")]
            public string Name { get; set; }

            /// <summary>
            /// These casts rely on conversions between bool and EmptyTag that EmptyTag defines.
            /// </summary>
            [XmlElement("commit-check-success")]
            public EmptyTag __CommitCheckSuccess
            {
                get
                {
                    return (EmptyTag)CommitCheckSuccess;
                }
                set
                {
                    CommitCheckSuccess = (bool)value;
                }
            }

            [XmlIgnore]
            public bool CommitCheckSuccess { get; set; }

            [XmlElement("commit-success")]
            public EmptyTag __CommitSuccess
            {
                get
                {
                    return (EmptyTag)CommitSuccess;
                }
                set
                {
                    CommitSuccess = (bool)value;
                }
            }

            [XmlIgnore]
            public bool CommitSuccess { get; set; }

        }
    }
}
