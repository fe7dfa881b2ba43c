/*
 * Set-Interface puts an interface into access mode on a given VLAN: it builds a configuration
 * request for unit 0 with Ethernet switching, loads it, commits it with a descriptive comment and
 * returns the device's commit information. The base class holds the configuration lock around this
 * work.
 */
using RenteVik.Dcm.Juniper.Protocol.Juniper;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace Juniper
{
  [Cmdlet(VerbsCommon.Set, "Interface")]
  public class SetInterface : JuniperChangeConfigBaseCmdlet
  {
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string Interface { get; set; }
    [Parameter(ValueFromPipeline = true, Mandatory = true)]
    public string VLANID { get; set; }
    
    protected override object ExecuteCommand(JuniperRpcProxy juniperRpcProxy)
    {
      ConfigurationRequest req = new ConfigurationRequest();
      // Only unit 0 of the named interface is configured.
      var intConfig = new ConfigurationRequest.InterfaceCnfg {Unit = new ConfigurationRequest.InterfaceUnitCnfg { Name = "0" }};
      intConfig.Name = Interface;
      intConfig.Unit.Family = new ConfigurationRequest.InterfaceFamilyCnfg();
      intConfig.Unit.Family.EthernetSwitching = new ConfigurationRequest.InterfaceEthernetSwitchingCnfg();
      intConfig.Unit.Family.EthernetSwitching.PortMode = ConfigurationRequest.InterfaceEthernetSwitchingCnfg.PortModeCnfg.Access;
      // VLANID goes to the native VLAN setting unchanged, as a string; for example, VLANID "100"
      // on ge-0/0/1 gives access mode with native VLAN 100.
      intConfig.Unit.Family.EthernetSwitching.NativeVlanId = VLANID;
      
      req.Interfaces = new List<ConfigurationRequest.InterfaceCnfg>();
      req.Interfaces.Add(intConfig);
      LoadConfigurationResponse loadConfigResponse = juniperRpcProxy.LoadConfiguration(req);
      // Load errors stop the cmdlet before any commit, and the error count goes into the message.
      if (!loadConfigResponse.LoadSuccess)
        throw new ApplicationException(string.Format("Загрузка конфигурации завершилась с ошибкой. Количество ошибок: {0}", loadConfigResponse.LoadErrorCount));
      String comment = String.Format("Изменение настроек VLAN (на ID={0}) на интерфейсе {1}", VLANID, Interface);
      CommitConfigurationResponse commitResponse = juniperRpcProxy.CommitConfiguration(comment, false);
      // A response without routing-engine data counts as a failure, as does an unsuccessful
      // commit.
      if (commitResponse.RoutingEngine == null || !commitResponse.RoutingEngine.CommitSuccess)
        throw new ApplicationException("Фиксация конфигурации завершилась с ошибкой");

      return juniperRpcProxy.GetCommitInformation();
    }
  }
}
