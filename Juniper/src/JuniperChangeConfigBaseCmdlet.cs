/*
 * Base for cmdlets that change device configuration: ProcessRecord opens a connection, logs in,
 * locks the configuration, runs the derived ExecuteCommand, unlocks, ends the session and writes
 * the result to the pipeline. The using block disposes the connection when ProcessRecord leaves
 * it.
 */
using RenteVik.Dcm.Juniper.Connection;
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System;
using System.Management.Automation;

namespace Juniper
{
  public abstract class JuniperChangeConfigBaseCmdlet:JuniperBaseCmdlet
  {
    protected override void ProcessRecord()
    {
      using (JRpcConnection conn = new JRpcConnection(hostName, hostPort))
      {
        JuniperRpcProxy proxy = new JuniperRpcProxy(conn);
        LoginSuccessResponse response = proxy.RequestLogin(login, password);
        // A failed login throws before the configuration lock is requested.
        if (response.Status == LoginSuccessResponse.LoginStatus.Fail)
          throw new ApplicationException("Неверное имя пользователя или пароль");

        proxy.LockConfiguration();
        object result = ExecuteCommand(proxy);
        proxy.UnlockConfiguration();
        proxy.EndSession();
        WriteObject(result);
      }
    }

    protected abstract object ExecuteCommand(JuniperRpcProxy juniperRpcProxy);
  }
}
