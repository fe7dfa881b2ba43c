/*
 * Get-IPByInterface reads the DHCP snooping records and returns the IP of the first record on the
 * given interface whose IP is non-empty, or null when no record qualifies.
 */
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System.Management.Automation;

namespace Juniper
{
  [Cmdlet(VerbsCommon.Get, "IPByInterface")]
  public class GetIPByInterface : JuniperGetBaseCmdlet
  {
    [Parameter(ValueFromPipeline=true,Mandatory=true)]
    public string Interface { get; set; }
    
    protected override object ExecuteCommand(JuniperRpcProxy juniperRpcProxy)
    {
      DhcpSnoopingResponse info = juniperRpcProxy.GetDhcpSnoopingInformation();

      foreach (DhcpSnoopingResponse.DhcpSnoopingInformation record in info.Records)
      {
        // Interface names must match exactly, because string == is ordinal and case-sensitive.
        if ((record.Interface == Interface) && !string.IsNullOrEmpty(record.IP))
          return record.IP;
      }
      return null;
    }
  }
}
