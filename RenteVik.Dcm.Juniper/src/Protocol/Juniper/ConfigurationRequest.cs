/*
 * Defines an XML object model for device configuration requests and RPC replies, built on
 * System.Xml.Serialization attributes. ConfigurationRequest serializes to a "configuration" tree
 * with three sections: login classes, interfaces and ethernet-switching firewall filters. Nested
 * classes map one-to-one to nested elements. Flags that the XML expresses as the presence of an
 * empty element are public bool properties marked XmlIgnore, mirrored by EmptyTag or string shadow
 * properties that return a value or null, so the serializer writes the element or leaves it out.
 * The response classes are read back from load results, DHCP snooping bindings and the ethernet
 * switching table.
 */
namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
	#region Requests

	[System.Xml.Serialization.XmlRoot("configuration")]
	public class ConfigurationRequest
	{
		#region Public properties

		//Sections 
		[System.Xml.Serialization.XmlElement("system")]
		public SystemCnfg System { get; set; }

		/// <summary>
		/// XmlArray with XmlArrayItem writes one interfaces wrapper holding an interface child per
		/// list entry; a null list leaves the wrapper out entirely.
		/// </summary>
		[System.Xml.Serialization.XmlArray("interfaces")]
		[System.Xml.Serialization.XmlArrayItem("interface")]
		public System.Collections.Generic.List<InterfaceCnfg> Interfaces { get; set; }

		[System.Xml.Serialization.XmlElement("firewall")]
		public FirewallCnfg Firewall { get; set; }

		#endregion

		#region Typedefs

		#region System Configuration

		public class SystemCnfg
		{
			[System.Xml.Serialization.XmlElement("login")]
			public LoginCnfg Login { get; set; }
		}

		public class LoginCnfg
		{
			[System.Xml.Serialization.XmlElement("class")]
			public ClassCnfg Class { get; set; }
		}

		public class ClassCnfg
		{
			[System.Xml.Serialization.XmlElement("name")]
			public string Name { get; set; }

			/// <summary>
			/// With XmlElement on an array and no XmlArray, each string becomes its own sibling
			/// permissions element directly under class, with no wrapper element.
			/// </summary>
			[System.Xml.Serialization.XmlElement("permissions")]
			public string[] Parmissions { get; set; }
		}

		#endregion

		#region Base configuration elements

		public class ConfigurationElement
		{
			/// <summary>
			/// Shadow of Delete for the delete attribute. The getter yields "delete" or null, and a
			/// null attribute is not written. The setter ignores case, so delete="DELETE" sets
			/// true, while delete="yes" or a missing attribute leaves false.
			/// </summary>
			[System.Xml.Serialization.XmlAttribute("delete")]
			public string __delete
			{
				get { return this.Delete ? "delete" : null; }
				set { this.Delete = string.Equals(value, "delete", global::System.StringComparison.OrdinalIgnoreCase); }
			}

			[System.Xml.Serialization.XmlIgnore]
			public bool Delete { get; set; }
		}

		/// <summary>
		/// The parameterless constructor is what XmlSerializer uses; the name constructor is a
		/// shortcut for building requests in code.
		/// </summary>
		public class NamedConfigurationElement : ConfigurationElement
		{
			public NamedConfigurationElement()
			{
			}

			public NamedConfigurationElement(string name)
			{
				this.Name = name;
			}

			[System.Xml.Serialization.XmlElement("name")]
			public string Name { get; set; }

			public override string ToString()
			{
				// Falls back to the type name when Name is null, so unnamed elements still print
				// something.
				return this.Name ?? base.ToString();
			}
		}

		#endregion

		#region Interfaces

		public class InterfaceCnfg : NamedConfigurationElement
		{
			[System.Xml.Serialization.XmlElement("description")]
			public string Description { get; set; }

			/// <summary>
			/// A disable element on input makes the serializer create an EmptyTag, which is
			/// non-null, so Disable becomes true; on output a false Disable returns null and no
			/// element is written.
			/// </summary>
			[System.Xml.Serialization.XmlElement("disable")]
			public EmptyTag __disable
			{
				get { return this.Disable ? EmptyTag.Instance : null; }
				set { this.Disable = value != null; }
			}

			[System.Xml.Serialization.XmlIgnore]
			public bool Disable { get; set; }

			[System.Xml.Serialization.XmlElement("unit")]
			public InterfaceUnitCnfg Unit { get; set; }

			/// <summary>
			/// Resets every flag and child except Name, so the same object can be reserialized for
			/// the same interface with nothing else set.
			/// </summary>
			public void Clear()
			{
				this.Delete = false;
				this.Disable = false;
				this.Description = null;
				this.Unit = null;
			}
		}

		public class InterfaceUnitCnfg
		{
			[System.Xml.Serialization.XmlElement("name")]
			public string Name { get; set; }

			[System.Xml.Serialization.XmlElement("family")]
			public InterfaceFamilyCnfg Family { get; set; }
		}

		public class InterfaceFamilyCnfg
		{
			[System.Xml.Serialization.XmlElement("inet")]
			public InterfaceInetCnfg Inet { get; set; }

			[System.Xml.Serialization.XmlElement("ethernet-switching")]
			public InterfaceEthernetSwitchingCnfg EthernetSwitching { get; set; }
		}

		public class InterfaceInetCnfg
		{
			[System.Xml.Serialization.XmlElement("address")]
			public InterfaceAddressCnfg Address { get; set; }
		}

		public class InterfaceAddressCnfg
		{
			[System.Xml.Serialization.XmlElement("name")]
			public string Name { get; set; }
		}

		public class InterfaceEthernetSwitchingCnfg
		{
			/// <summary>
			/// NotSet has no XmlEnum name; together with DefaultValue(NotSet) on PortMode, the
			/// serializer skips port-mode whenever the value is NotSet.
			/// </summary>
			public enum PortModeCnfg
			{
				NotSet,
				[System.Xml.Serialization.XmlEnum("access")]
				Access,
				[System.Xml.Serialization.XmlEnum("trunk")]
				Trunk
			}

			[System.Xml.Serialization.XmlElement("port-mode")]
			[System.ComponentModel.DefaultValue(PortModeCnfg.NotSet)]
			public PortModeCnfg PortMode { get; set; }

			[System.Xml.Serialization.XmlElement("native-vlan-id")]
			public string NativeVlanId { get; set; }

			/// <summary>
			/// Writes a vlan wrapper with one members child per entry. The constructor sets an
			/// empty list, so Add works on a new instance.
			/// </summary>
			[System.Xml.Serialization.XmlArray("vlan")]
			[System.Xml.Serialization.XmlArrayItem("members")]
			public System.Collections.Generic.List<VlanMemberCnfg> VlanMembers { get; set; }

			[System.Xml.Serialization.XmlElement("filter")]
			public FilterCnfg Filter { get; set; }

			public class FilterCnfg
			{
				[System.Xml.Serialization.XmlElement("input")]
				public string Input { get; set; }

				[System.Xml.Serialization.XmlElement("output")]
				public string Output { get; set; }
			}

			/// <summary>
			/// Value is the element text and the inherited delete attribute marks a single member,
			/// e.g. Value "100" with Delete true writes &lt;members
			/// delete="delete"&gt;100&lt;/members&gt;.
			/// </summary>
			public class VlanMemberCnfg : ConfigurationElement
			{
				[System.Xml.Serialization.XmlText]
				public string Value { get; set; }
			}

			public InterfaceEthernetSwitchingCnfg()
			{
				this.VlanMembers = new System.Collections.Generic.List<VlanMemberCnfg>();
			}
		}

		#endregion

		#region Firewall

		public class FirewallCnfg
		{
			[System.Xml.Serialization.XmlElement("family")]
			public FirewallFamilyCnfg Family { get; set; }
		}

		public class FirewallFamilyCnfg
		{
			[System.Xml.Serialization.XmlElement("ethernet-switching")]
			public FirewallEthernetSwitchingCnfg EthernetSwitching { get; set; }
		}

		public class FirewallEthernetSwitchingCnfg
		{
			[System.Xml.Serialization.XmlElement("name")]
			public string Name { get; set; }

			[System.Xml.Serialization.XmlElement("filter")]
			public FirewallEnternetFilterCnfg Filter { get; set; }
		}

		/// <summary>
		/// Terms uses XmlElement on a list, so each term is a sibling term element under filter
		/// with no wrapper; interface-specific follows the same empty-element pattern as disable.
		/// </summary>
		public class FirewallEnternetFilterCnfg : NamedConfigurationElement
		{
			[System.Xml.Serialization.XmlElement("interface-specific")]
			public EmptyTag __InterfaceSpecific
			{
				get { return this.InterfaceScpecific ? EmptyTag.Instance : null; }
				set { this.InterfaceScpecific = value != null; }
			}

			[System.Xml.Serialization.XmlIgnore]
			public bool InterfaceScpecific { get; set; }

			[System.Xml.Serialization.XmlElement("term")]
			public System.Collections.Generic.List<TermCnfg> Terms { get; set; }

			public class TermCnfg : NamedConfigurationElement
			{
				/// <summary>
				/// Each action is its own bit so several can be held at once, e.g. Accept | Log is
				/// 0x5 and writes both accept and log. ThenCnfg maps one bit to each empty-element
				/// property.
				/// </summary>
				[System.Flags]
				public enum TermAction
				{
					None = 0x0,
					Accept = 0x1,
					Discard = 0x2,
					Log = 0x4,
					Syslog = 0x8
				}

				[System.Xml.Serialization.XmlElement("from")]
				public FromCnfg From { get; set; }

				[System.Xml.Serialization.XmlElement("then")]
				public ThenCnfg Then { get; set; }

				public class FromCnfg
				{
					[System.Xml.Serialization.XmlElement("source-mac-address")]
					public System.Collections.Generic.List<MacAddressCnfg> SourceMacAddress { get; set; }
				}

				public class MacAddressCnfg : NamedConfigurationElement
				{
				}

				public class ThenCnfg
				{
					/// <summary>
					/// The getter tests its bit with HasFlag. The setter ORs the bit in for a
					/// non-null tag and masks it out with ~ for null. Each property touches only
					/// its own bit, so tags can arrive in any order: Action Discard (0x2) plus an
					/// accept tag gives 0x3.
					/// </summary>
					[System.Xml.Serialization.XmlElement("accept")]
					public EmptyTag __Accept
					{
						get
						{
							return this.Action.HasFlag(TermAction.Accept)
								? EmptyTag.Instance
								: null;
						}
						set
						{
							if (value != null)
								this.Action |= TermAction.Accept;
							else
								this.Action &= ~TermAction.Accept;
						}
					}

					[System.Xml.Serialization.XmlElement("discard")]
					public EmptyTag __Discard
					{
						get
						{
							return this.Action.HasFlag(TermAction.Discard)
								? EmptyTag.Instance
								: null;
						}
						set
						{
							if (value != null)
								this.Action |= TermAction.Discard;
							else
								this.Action &= ~TermAction.Discard;
						}
					}

					[System.Xml.Serialization.XmlElement("log")]
					public EmptyTag __Log
					{
						get
						{
							return this.Action.HasFlag(TermAction.Log)
								? EmptyTag.Instance
								: null;
						}
						set
						{
							if (value != null)
								this.Action |= TermAction.Log;
							else
								this.Action &= ~TermAction.Log;
						}
					}

					[System.Xml.Serialization.XmlElement("syslog")]
					public EmptyTag __Syslog
					{
						get
						{
							return this.Action.HasFlag(TermAction.Syslog)
								? EmptyTag.Instance
								: null;
						}
						set
						{
							if (value != null)
								this.Action |= TermAction.Syslog;
							else
								this.Action &= ~TermAction.Syslog;
						}
					}

					[System.Xml.Serialization.XmlIgnore]
					public TermAction Action { get; set; }
				}
			}
		}

		#endregion

		#endregion
	}

	#endregion

	#region Responses

	#region Load Configuration

	[System.Xml.Serialization.XmlRoot("load-configuration-results")]
	public class LoadConfigurationResponse
	{
		/// <summary>
		/// LoadSuccess is true when a load-success element is present. LoadErrorCount stays 0 when
		/// its element is absent, and DefaultValue(0) keeps a zero count out of serialized output.
		/// </summary>
		[System.Xml.Serialization.XmlElement("load-success")]
		public EmptyTag __loadSuccess
		{
			get { return this.LoadSuccess ? EmptyTag.Instance : null; }
			set { this.LoadSuccess = value != null; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool LoadSuccess { get; set; }

		[System.ComponentModel.DefaultValue(0)]
		[System.Xml.Serialization.XmlElement("load-error-count")]
		public int LoadErrorCount { get; set; }
	}

	#endregion

	#region Base

	/// <summary>
	/// The constructor sets Recurse to true to match its DefaultValue, so recurse is only written
	/// when set to false; likewise action is omitted while it equals NoAction.
	/// </summary>
	public abstract class ConfigurationContainer
	{
		public ConfigurationContainer()
		{
			this.Recurse = true;
		}

		[System.ComponentModel.DefaultValue(ConfigurationOperation.NoAction)]
		[System.Xml.Serialization.XmlAttribute("action")]
		public ConfigurationOperation Action { get; set; }

		[System.Xml.Serialization.XmlElement("name")]
		public string Name { get; set; }

		[System.ComponentModel.DefaultValue(true)]
		[System.Xml.Serialization.XmlAttribute("recurse")]
		public bool Recurse { get; set; }
	}

	#endregion

	#region DHCP-SNOOPING

	[System.Xml.Serialization.XmlRoot("dhcp-snooping")]
	public class DhcpSnoopingResponse
	{
		[System.Xml.Serialization.XmlElement("dhcp-snooping-information")]
		public DhcpSnoopingInformation[] Records { get; set; }

		/// <summary>
		/// Unknown has no XmlEnum name and is what Type holds when dhcp-type is absent. Text other
		/// than "static" or "dynamic" makes XmlSerializer throw rather than fall back to Unknown.
		/// </summary>
		public enum DhcpSnoopingRecordType
		{
			Unknown,

			[System.Xml.Serialization.XmlEnum("static")]
			Static,

			[System.Xml.Serialization.XmlEnum("dynamic")]
			Dynamic
		}

		public class DhcpSnoopingInformation
		{
			[System.Xml.Serialization.XmlElement("dhcp-mac")]
			public string Mac { get; set; }

			[System.Xml.Serialization.XmlElement("dhcp-ip")]
			public string IP { get; set; }

			[System.Xml.Serialization.XmlElement("dhcp-lease")]
			public string Lease { get; set; }

			[System.Xml.Serialization.XmlElement("dhcp-vlan")]
			public string Vlan { get; set; }

			[System.Xml.Serialization.XmlElement("dhcp-type")]
			[System.ComponentModel.DefaultValue(DhcpSnoopingRecordType.Unknown)]
			public DhcpSnoopingRecordType Type { get; set; }

			[System.Xml.Serialization.XmlElement("dhcp-interface")]
			public string Interface { get; set; }
		}
	}

	#endregion

	#region Ethernet switching table information

	[System.Xml.Serialization.XmlRoot("ethernet-switching-table-information")]
	public class EthernetSwitchingTableInformation
	{
		[System.Xml.Serialization.XmlElement("ethernet-switching-table")]
		public EthernetSwitchingTableInfo EthernetSwitchingTable { get; set; }

		/// <summary>
		/// These members have no XmlEnum names, so mac-type text must match a member name exactly,
		/// e.g. "Learn"; any other text makes deserialization fail.
		/// </summary>
		public enum MacType
		{
			Unknown,
			Static,
			Flood,
			Learn,
			Persistent,
			Installed,
			Uninstalled
		}

		public class EthernetSwitchingTableInfo
		{
			[System.Xml.Serialization.XmlElement("mac-table-count")]
			public int MacTableCount { get; set; }

			[System.Xml.Serialization.XmlElement("mac-table-learned")]
			public int MacTableLearned { get; set; }

			/// <summary>
			/// Every sibling mac-table-entry element is collected into this array; it stays null
			/// when none are present.
			/// </summary>
			[System.Xml.Serialization.XmlElement("mac-table-entry")]
			public MacTableEntry[] Entries { get; set; }
		}

		public class MacTableEntry
		{
			[System.Xml.Serialization.XmlElement("mac-vlan")]
			public string MacVLan { get; set; }

			[System.Xml.Serialization.XmlElement("mac-address")]
			public string MacAddress { get; set; }

			[System.Xml.Serialization.XmlElement("mac-type")]
			public MacType MacType { get; set; }

			[System.Xml.Serialization.XmlElement("mac-age")]
			public string MacAge { get; set; }

			/// <summary>
			/// Reads a mac-interfaces-list wrapper whose mac-interfaces children each become one
			/// string.
			/// </summary>
			[System.Xml.Serialization.XmlArray("mac-interfaces-list")]
			[System.Xml.Serialization.XmlArrayItem("mac-interfaces")]
			public string[] MacInterfacesList { get; set; }
		}
	}

	#endregion

	#endregion

	/// <summary>
	/// Has no members, so it serializes as an empty element. Shadow getters return the shared
	/// Instance to write the element and null to omit it. The implicit conversions map true to
	/// Instance, false to null, and any non-null tag to true.
	/// </summary>
	public class EmptyTag
	{
		public static readonly EmptyTag Instance = new EmptyTag();

		public static implicit operator EmptyTag(bool value)
		{
			return value ? Instance : null;
		}

		public static implicit operator bool(EmptyTag value)
		{
			return value != null;
		}
	}
}
