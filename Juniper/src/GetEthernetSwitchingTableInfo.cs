/*
 * Get-EthernetSwitchingTableInfo logs in through the base class and asks the device for its
 * Ethernet switching table, passing the optional mode only when one is given.
 */
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System.Management.Automation;

namespace Juniper
{
  [Cmdlet(VerbsCommon.Get, "EthernetSwitchingTableInfo")]
  public class GetEthernetSwitchingTableInfo : JuniperGetBaseCmdlet
  {
    [Parameter(ValueFromPipeline=true,Mandatory=false)]
    public EthernetSwitchingTableInformationMode? mode { get; set; }

    protected override object ExecuteCommand(JuniperRpcProxy juniperRpcProxy)
    {
      // A bound mode selects the overload that takes it, and an unbound one falls back to the
      // parameterless request.
      if(mode != null || mode != null)
        return juniperRpcProxy.GetEthernetSwitchingTableInformation(mode.Value);
      else
        return juniperRpcProxy.GetEthernetSwitchingTableInformation();
    }
  }
}
