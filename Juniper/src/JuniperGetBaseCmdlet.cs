/*
 * Base for read-only cmdlets: ProcessRecord connects, logs in, runs the derived ExecuteCommand,
 * ends the session and writes the result, taking no configuration lock.
 */
using RenteVik.Dcm.Juniper.Connection;
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System;
using System.Management.Automation;

namespace Juniper
{
  public abstract class JuniperGetBaseCmdlet : JuniperBaseCmdlet
  {
    /// <summary>
    /// These properties redeclare the inherited ones with the same names and hide them, so
    /// ProcessRecord in this class reads these copies.
    /// </summary>
    [Parameter(ValueFromPipeline=true,Mandatory=true)]
    public string hostName { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public int hostPort { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string login { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string password { get; set; }

    protected override void ProcessRecord()
    {
      using (JRpcConnection conn = new JRpcConnection(hostName, hostPort))
      {
        JuniperRpcProxy proxy = new JuniperRpcProxy(conn);
        LoginSuccessResponse response = proxy.RequestLogin(login, password);
        // A failed login throws an ApplicationException, so ExecuteCommand is never called, and
        // the using block still disposes the connection.
        if (response.Status == LoginSuccessResponse.LoginStatus.Fail)
          throw new ApplicationException("Неверное имя пользователя или пароль");
        object result = ExecuteCommand(proxy);
        proxy.EndSession();
        WriteObject(result);
      }
    }

    protected abstract object ExecuteCommand(JuniperRpcProxy juniperRpcProxy);
  }
}
