/*
 * Abstract base holding the four mandatory connection parameters (host name, port, login and
 * password) that derived cmdlets use to reach the device and authenticate.
 */
using RenteVik.Dcm.Juniper.Connection;
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System.Management.Automation;

namespace Juniper
{
  public abstract class JuniperBaseCmdlet:Cmdlet
  {
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string hostName { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public int hostPort { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string login { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string password { get; set; }
  }
}
