/*
 * Get-MACAddressesByInterface reads the DHCP snooping records and collects the MAC of every record
 * whose interface equals the given name, returning them as a string array.
 */
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Juniper
{
  [Cmdlet(VerbsCommon.Get, "MACAddressesByInterface")]
  public class GetMACAddressesByInterface : JuniperGetBaseCmdlet
  {
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string Interface { get; set; }
    protected override object ExecuteCommand(JuniperRpcProxy juniperRpcProxy)
    {
      DhcpSnoopingResponse info = juniperRpcProxy.GetDhcpSnoopingInformation();
      List<string> identities = new List<string>();
      foreach (DhcpSnoopingResponse.DhcpSnoopingInformation record in info.Records)
      {
        if (record.Interface == Interface)
        {
          identities.Add(record.Mac);
        }
      }
      // Returns an empty array, not null, when nothing matches, and a MAC found in several records
      // appears once per record.
      return identities.ToArray();
    }
  }
}
