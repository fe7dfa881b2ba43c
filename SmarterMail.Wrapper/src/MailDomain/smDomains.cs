namespace SmarterMail.Wrapper.MailDomain {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="MailDomain.svcDomainAdminSoap")]
    public interface svcDomainAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/AddDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.AddDomainResponse AddDomain(SmarterMail.Wrapper.MailDomain.AddDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainResponse> AddDomainAsync(SmarterMail.Wrapper.MailDomain.AddDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainEx", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/AddDomainEx", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.AddDomainExResponse AddDomainEx(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainEx", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainExResponse> AddDomainExAsync(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomainNameAndPath", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/UpdateDomainNameAndPath", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse UpdateDomainNameAndPath(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomainNameAndPath", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse> UpdateDomainNameAndPathAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateDomainKeysCert", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GenerateDomainKeysCert", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse GenerateDomainKeysCert(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateDomainKeysCert", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse> GenerateDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainKeysCert", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainKeysCert", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse GetDomainKeysCert(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainKeysCert", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse> GetDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RenameDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/RenameDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.RenameDomainResponse RenameDomain(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RenameDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.RenameDomainResponse> RenameDomainAsync(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReloadDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/ReloadDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.ReloadDomainResponse ReloadDomain(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReloadDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.ReloadDomainResponse> ReloadDomainAsync(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/UpdateDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.UpdateDomainResponse UpdateDomain(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainResponse> UpdateDomainAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainDefaults", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetRequestedDomainDefaults", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse GetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse> GetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainSettings", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetRequestedDomainSettings", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse GetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse> GetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainDefaults", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetRequestedDomainDefaults", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse SetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse> SetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainSettings", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetRequestedDomainSettings", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse SetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse> SetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/DeleteDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainResponse DeleteDomain(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainResponse> DeleteDomainAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainsWithProperties", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomainsWithProperties", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse GetAllDomainsWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainsWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse> GetAllDomainsWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomains", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomains", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse GetAllDomains(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomains", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse> GetAllDomainsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainCounts", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainCounts", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse GetDomainCounts(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainCounts", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse> GetDomainCountsAsync(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliasesWithProperties", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomainAliasesWithProperties", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse GetAllDomainAliasesWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliasesWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse> GetAllDomainAliasesWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliases", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomainAliases", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse GetAllDomainAliases(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliases", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse> GetAllDomainAliasesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainUsersWithProperties", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomainUsersWithProperties", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse GetAllDomainUsersWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainUsersWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse> GetAllDomainUsersWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainUsers", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainUsers", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse GetDomainUsers(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainUsers", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse> GetDomainUsersAsync(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainStatistics", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainStatistics", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse GetDomainStatistics(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainStatistics", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse> GetDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainStatistics", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetAllDomainStatistics", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse GetAllDomainStatistics(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainStatistics", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse> GetAllDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPrimaryDomainAdmin", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetPrimaryDomainAdmin", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse GetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPrimaryDomainAdmin", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse> GetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetPrimaryDomainAdmin", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetPrimaryDomainAdmin", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse SetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetPrimaryDomainAdmin", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse> SetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainDefaults", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainDefaults", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse GetDomainDefaults(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse> GetDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DisableDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/DisableDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.DisableDomainResponse DisableDomain(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DisableDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DisableDomainResponse> DisableDomainAsync(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EnableDomain", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/EnableDomain", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.EnableDomainResponse EnableDomain(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EnableDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.EnableDomainResponse> EnableDomainAsync(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainInfo", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainInfo", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse GetDomainInfo(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse> GetDomainInfoAsync(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainSettings", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainSettings", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse GetDomainSettings(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse> GetDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwarding", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainForwarding", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse GetDomainForwarding(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwarding", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse> GetDomainForwardingAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlock", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainForwardingBlock", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse GetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse> GetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/GetDomainForwardingBlockByTargetAddress", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse GetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse> GetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlock", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetDomainForwardingBlock", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse SetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse> SetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetDomainForwardingBlockByTargetAddress", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse SetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse> SetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainForwardingBlock", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/AddDomainForwardingBlock", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse AddDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse> AddDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardingBlock", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/DeleteDomainForwardingBlock", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse DeleteDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse> DeleteDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardBlockByTargetAddress", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/DeleteDomainForwardBlockByTargetAddress", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse DeleteDomainForwardBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse> DeleteDomainForwardBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainArchiveRule", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SmarterMail.Wrapper.MailDomain.APIFaultException), Action="http://tempuri.org/SetDomainArchiveRule", Name="APIFaultException")]
        SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse SetDomainArchiveRule(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainArchiveRule", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse> SetDomainArchiveRuleAsync(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class svcDomainAdminSoapClient : System.ServiceModel.ClientBase<SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap>, SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap {
        
        public svcDomainAdminSoapClient() {
        }
        
        public svcDomainAdminSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public svcDomainAdminSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcDomainAdminSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcDomainAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.AddDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomain(SmarterMail.Wrapper.MailDomain.AddDomainRequest request) {
            return base.Channel.AddDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult AddDomain(string AuthUserName, string AuthPassword, string DomainName, string Path, string PrimaryDomainAdminUserName, string PrimaryDomainAdminPassword, string PrimaryDomainAdminFirstName, string PrimaryDomainAdminLastName, string IP, int ImapPort, int PopPort, int SmtpPort, int MaxAliases, int MaxDomainSizeInMB, int MaxDomainUsers, int MaxMailboxSizeInMB, int MaxMessageSize, int MaxRecipients, int MaxDomainAliases, int MaxLists, bool ShowDomainAliasMenu, bool ShowContentFilteringMenu, bool ShowSpamMenu, bool ShowStatsMenu, bool RequireSmtpAuthentication, bool ShowListMenu, string ListCommandAddress) {
            SmarterMail.Wrapper.MailDomain.AddDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Path = Path;
            inValue.Body.PrimaryDomainAdminUserName = PrimaryDomainAdminUserName;
            inValue.Body.PrimaryDomainAdminPassword = PrimaryDomainAdminPassword;
            inValue.Body.PrimaryDomainAdminFirstName = PrimaryDomainAdminFirstName;
            inValue.Body.PrimaryDomainAdminLastName = PrimaryDomainAdminLastName;
            inValue.Body.IP = IP;
            inValue.Body.ImapPort = ImapPort;
            inValue.Body.PopPort = PopPort;
            inValue.Body.SmtpPort = SmtpPort;
            inValue.Body.MaxAliases = MaxAliases;
            inValue.Body.MaxDomainSizeInMB = MaxDomainSizeInMB;
            inValue.Body.MaxDomainUsers = MaxDomainUsers;
            inValue.Body.MaxMailboxSizeInMB = MaxMailboxSizeInMB;
            inValue.Body.MaxMessageSize = MaxMessageSize;
            inValue.Body.MaxRecipients = MaxRecipients;
            inValue.Body.MaxDomainAliases = MaxDomainAliases;
            inValue.Body.MaxLists = MaxLists;
            inValue.Body.ShowDomainAliasMenu = ShowDomainAliasMenu;
            inValue.Body.ShowContentFilteringMenu = ShowContentFilteringMenu;
            inValue.Body.ShowSpamMenu = ShowSpamMenu;
            inValue.Body.ShowStatsMenu = ShowStatsMenu;
            inValue.Body.RequireSmtpAuthentication = RequireSmtpAuthentication;
            inValue.Body.ShowListMenu = ShowListMenu;
            inValue.Body.ListCommandAddress = ListCommandAddress;
            SmarterMail.Wrapper.MailDomain.AddDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomain(inValue);
            return retVal.Body.AddDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomainAsync(SmarterMail.Wrapper.MailDomain.AddDomainRequest request) {
            return base.Channel.AddDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainResponse> AddDomainAsync(string AuthUserName, string AuthPassword, string DomainName, string Path, string PrimaryDomainAdminUserName, string PrimaryDomainAdminPassword, string PrimaryDomainAdminFirstName, string PrimaryDomainAdminLastName, string IP, int ImapPort, int PopPort, int SmtpPort, int MaxAliases, int MaxDomainSizeInMB, int MaxDomainUsers, int MaxMailboxSizeInMB, int MaxMessageSize, int MaxRecipients, int MaxDomainAliases, int MaxLists, bool ShowDomainAliasMenu, bool ShowContentFilteringMenu, bool ShowSpamMenu, bool ShowStatsMenu, bool RequireSmtpAuthentication, bool ShowListMenu, string ListCommandAddress) {
            SmarterMail.Wrapper.MailDomain.AddDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Path = Path;
            inValue.Body.PrimaryDomainAdminUserName = PrimaryDomainAdminUserName;
            inValue.Body.PrimaryDomainAdminPassword = PrimaryDomainAdminPassword;
            inValue.Body.PrimaryDomainAdminFirstName = PrimaryDomainAdminFirstName;
            inValue.Body.PrimaryDomainAdminLastName = PrimaryDomainAdminLastName;
            inValue.Body.IP = IP;
            inValue.Body.ImapPort = ImapPort;
            inValue.Body.PopPort = PopPort;
            inValue.Body.SmtpPort = SmtpPort;
            inValue.Body.MaxAliases = MaxAliases;
            inValue.Body.MaxDomainSizeInMB = MaxDomainSizeInMB;
            inValue.Body.MaxDomainUsers = MaxDomainUsers;
            inValue.Body.MaxMailboxSizeInMB = MaxMailboxSizeInMB;
            inValue.Body.MaxMessageSize = MaxMessageSize;
            inValue.Body.MaxRecipients = MaxRecipients;
            inValue.Body.MaxDomainAliases = MaxDomainAliases;
            inValue.Body.MaxLists = MaxLists;
            inValue.Body.ShowDomainAliasMenu = ShowDomainAliasMenu;
            inValue.Body.ShowContentFilteringMenu = ShowContentFilteringMenu;
            inValue.Body.ShowSpamMenu = ShowSpamMenu;
            inValue.Body.ShowStatsMenu = ShowStatsMenu;
            inValue.Body.RequireSmtpAuthentication = RequireSmtpAuthentication;
            inValue.Body.ShowListMenu = ShowListMenu;
            inValue.Body.ListCommandAddress = ListCommandAddress;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.AddDomainExResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomainEx(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request) {
            return base.Channel.AddDomainEx(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult AddDomainEx(string AuthUserName, string AuthPassword, string DomainName, string Path, string PrimaryDomainAdminUserName, string PrimaryDomainAdminPassword, string PrimaryDomainAdminFirstName, string PrimaryDomainAdminLastName, string IP) {
            SmarterMail.Wrapper.MailDomain.AddDomainExRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainExRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainExRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Path = Path;
            inValue.Body.PrimaryDomainAdminUserName = PrimaryDomainAdminUserName;
            inValue.Body.PrimaryDomainAdminPassword = PrimaryDomainAdminPassword;
            inValue.Body.PrimaryDomainAdminFirstName = PrimaryDomainAdminFirstName;
            inValue.Body.PrimaryDomainAdminLastName = PrimaryDomainAdminLastName;
            inValue.Body.IP = IP;
            SmarterMail.Wrapper.MailDomain.AddDomainExResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomainEx(inValue);
            return retVal.Body.AddDomainExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainExResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomainExAsync(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request) {
            return base.Channel.AddDomainExAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainExResponse> AddDomainExAsync(string AuthUserName, string AuthPassword, string DomainName, string Path, string PrimaryDomainAdminUserName, string PrimaryDomainAdminPassword, string PrimaryDomainAdminFirstName, string PrimaryDomainAdminLastName, string IP) {
            SmarterMail.Wrapper.MailDomain.AddDomainExRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainExRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainExRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Path = Path;
            inValue.Body.PrimaryDomainAdminUserName = PrimaryDomainAdminUserName;
            inValue.Body.PrimaryDomainAdminPassword = PrimaryDomainAdminPassword;
            inValue.Body.PrimaryDomainAdminFirstName = PrimaryDomainAdminFirstName;
            inValue.Body.PrimaryDomainAdminLastName = PrimaryDomainAdminLastName;
            inValue.Body.IP = IP;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomainExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.UpdateDomainNameAndPath(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request) {
            return base.Channel.UpdateDomainNameAndPath(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult UpdateDomainNameAndPath(string AuthUserName, string AuthPassword, string OldDomainName, string NewDomainName, string NewDomainPath) {
            SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest inValue = new SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.OldDomainName = OldDomainName;
            inValue.Body.NewDomainName = NewDomainName;
            inValue.Body.NewDomainPath = NewDomainPath;
            SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).UpdateDomainNameAndPath(inValue);
            return retVal.Body.UpdateDomainNameAndPathResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.UpdateDomainNameAndPathAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request) {
            return base.Channel.UpdateDomainNameAndPathAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse> UpdateDomainNameAndPathAsync(string AuthUserName, string AuthPassword, string OldDomainName, string NewDomainName, string NewDomainPath) {
            SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest inValue = new SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.OldDomainName = OldDomainName;
            inValue.Body.NewDomainName = NewDomainName;
            inValue.Body.NewDomainPath = NewDomainPath;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).UpdateDomainNameAndPathAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GenerateDomainKeysCert(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request) {
            return base.Channel.GenerateDomainKeysCert(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainKeyResult GenerateDomainKeysCert(string AuthUserName, string AuthPassword, string DomainName, int KeySize, string selector) {
            SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest inValue = new SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.KeySize = KeySize;
            inValue.Body.selector = selector;
            SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GenerateDomainKeysCert(inValue);
            return retVal.Body.GenerateDomainKeysCertResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GenerateDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request) {
            return base.Channel.GenerateDomainKeysCertAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse> GenerateDomainKeysCertAsync(string AuthUserName, string AuthPassword, string DomainName, int KeySize, string selector) {
            SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest inValue = new SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.KeySize = KeySize;
            inValue.Body.selector = selector;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GenerateDomainKeysCertAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainKeysCert(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request) {
            return base.Channel.GetDomainKeysCert(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainKeyResult GetDomainKeysCert(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainKeysCert(inValue);
            return retVal.Body.GetDomainKeysCertResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request) {
            return base.Channel.GetDomainKeysCertAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse> GetDomainKeysCertAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainKeysCertAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.RenameDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.RenameDomain(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request) {
            return base.Channel.RenameDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult RenameDomain(string AuthUserName, string AuthPassword, string OldDomainName, string NewDomainName) {
            SmarterMail.Wrapper.MailDomain.RenameDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.RenameDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.RenameDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.OldDomainName = OldDomainName;
            inValue.Body.NewDomainName = NewDomainName;
            SmarterMail.Wrapper.MailDomain.RenameDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).RenameDomain(inValue);
            return retVal.Body.RenameDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.RenameDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.RenameDomainAsync(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request) {
            return base.Channel.RenameDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.RenameDomainResponse> RenameDomainAsync(string AuthUserName, string AuthPassword, string OldDomainName, string NewDomainName) {
            SmarterMail.Wrapper.MailDomain.RenameDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.RenameDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.RenameDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.OldDomainName = OldDomainName;
            inValue.Body.NewDomainName = NewDomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).RenameDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.ReloadDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.ReloadDomain(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request) {
            return base.Channel.ReloadDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult ReloadDomain(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.ReloadDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.ReloadDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.ReloadDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailDomain.ReloadDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).ReloadDomain(inValue);
            return retVal.Body.ReloadDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.ReloadDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.ReloadDomainAsync(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request) {
            return base.Channel.ReloadDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.ReloadDomainResponse> ReloadDomainAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.ReloadDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.ReloadDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.ReloadDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).ReloadDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.UpdateDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.UpdateDomain(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request) {
            return base.Channel.UpdateDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult UpdateDomain(string AuthUserName, string AuthPassword, string DomainName, string ServerIP, int ImapPort, int PopPort, int SmtpPort, int MaxAliases, int MaxDomainSizeInMB, int MaxDomainUsers, int MaxMailboxSizeInMB, int MaxMessageSize, int MaxRecipients, int MaxDomainAliases, int MaxLists, bool ShowDomainAliasMenu, bool ShowContentFilteringMenu, bool ShowSpamMenu, bool ShowStatsMenu, bool RequireSmtpAuthentication, bool ShowListMenu, string ListCommandAddress) {
            SmarterMail.Wrapper.MailDomain.UpdateDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.UpdateDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.UpdateDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.ServerIP = ServerIP;
            inValue.Body.ImapPort = ImapPort;
            inValue.Body.PopPort = PopPort;
            inValue.Body.SmtpPort = SmtpPort;
            inValue.Body.MaxAliases = MaxAliases;
            inValue.Body.MaxDomainSizeInMB = MaxDomainSizeInMB;
            inValue.Body.MaxDomainUsers = MaxDomainUsers;
            inValue.Body.MaxMailboxSizeInMB = MaxMailboxSizeInMB;
            inValue.Body.MaxMessageSize = MaxMessageSize;
            inValue.Body.MaxRecipients = MaxRecipients;
            inValue.Body.MaxDomainAliases = MaxDomainAliases;
            inValue.Body.MaxLists = MaxLists;
            inValue.Body.ShowDomainAliasMenu = ShowDomainAliasMenu;
            inValue.Body.ShowContentFilteringMenu = ShowContentFilteringMenu;
            inValue.Body.ShowSpamMenu = ShowSpamMenu;
            inValue.Body.ShowStatsMenu = ShowStatsMenu;
            inValue.Body.RequireSmtpAuthentication = RequireSmtpAuthentication;
            inValue.Body.ShowListMenu = ShowListMenu;
            inValue.Body.ListCommandAddress = ListCommandAddress;
            SmarterMail.Wrapper.MailDomain.UpdateDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).UpdateDomain(inValue);
            return retVal.Body.UpdateDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.UpdateDomainAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request) {
            return base.Channel.UpdateDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainResponse> UpdateDomainAsync(string AuthUserName, string AuthPassword, string DomainName, string ServerIP, int ImapPort, int PopPort, int SmtpPort, int MaxAliases, int MaxDomainSizeInMB, int MaxDomainUsers, int MaxMailboxSizeInMB, int MaxMessageSize, int MaxRecipients, int MaxDomainAliases, int MaxLists, bool ShowDomainAliasMenu, bool ShowContentFilteringMenu, bool ShowSpamMenu, bool ShowStatsMenu, bool RequireSmtpAuthentication, bool ShowListMenu, string ListCommandAddress) {
            SmarterMail.Wrapper.MailDomain.UpdateDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.UpdateDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.UpdateDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.ServerIP = ServerIP;
            inValue.Body.ImapPort = ImapPort;
            inValue.Body.PopPort = PopPort;
            inValue.Body.SmtpPort = SmtpPort;
            inValue.Body.MaxAliases = MaxAliases;
            inValue.Body.MaxDomainSizeInMB = MaxDomainSizeInMB;
            inValue.Body.MaxDomainUsers = MaxDomainUsers;
            inValue.Body.MaxMailboxSizeInMB = MaxMailboxSizeInMB;
            inValue.Body.MaxMessageSize = MaxMessageSize;
            inValue.Body.MaxRecipients = MaxRecipients;
            inValue.Body.MaxDomainAliases = MaxDomainAliases;
            inValue.Body.MaxLists = MaxLists;
            inValue.Body.ShowDomainAliasMenu = ShowDomainAliasMenu;
            inValue.Body.ShowContentFilteringMenu = ShowContentFilteringMenu;
            inValue.Body.ShowSpamMenu = ShowSpamMenu;
            inValue.Body.ShowStatsMenu = ShowStatsMenu;
            inValue.Body.RequireSmtpAuthentication = RequireSmtpAuthentication;
            inValue.Body.ShowListMenu = ShowListMenu;
            inValue.Body.ListCommandAddress = ListCommandAddress;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).UpdateDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request) {
            return base.Channel.GetRequestedDomainDefaults(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.SettingsRequestResult GetRequestedDomainDefaults(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.requestedSettings = requestedSettings;
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetRequestedDomainDefaults(inValue);
            return retVal.Body.GetRequestedDomainDefaultsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request) {
            return base.Channel.GetRequestedDomainDefaultsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse> GetRequestedDomainDefaultsAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.requestedSettings = requestedSettings;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetRequestedDomainDefaultsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request) {
            return base.Channel.GetRequestedDomainSettings(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.SettingsRequestResult GetRequestedDomainSettings(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.requestedSettings = requestedSettings;
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetRequestedDomainSettings(inValue);
            return retVal.Body.GetRequestedDomainSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request) {
            return base.Channel.GetRequestedDomainSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse> GetRequestedDomainSettingsAsync(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.requestedSettings = requestedSettings;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetRequestedDomainSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request) {
            return base.Channel.SetRequestedDomainDefaults(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult SetRequestedDomainDefaults(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.newSettings = newSettings;
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetRequestedDomainDefaults(inValue);
            return retVal.Body.SetRequestedDomainDefaultsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request) {
            return base.Channel.SetRequestedDomainDefaultsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse> SetRequestedDomainDefaultsAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.newSettings = newSettings;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetRequestedDomainDefaultsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request) {
            return base.Channel.SetRequestedDomainSettings(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult SetRequestedDomainSettings(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.newSettings = newSettings;
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetRequestedDomainSettings(inValue);
            return retVal.Body.SetRequestedDomainSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request) {
            return base.Channel.SetRequestedDomainSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse> SetRequestedDomainSettingsAsync(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.newSettings = newSettings;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetRequestedDomainSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.DeleteDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomain(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request) {
            return base.Channel.DeleteDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomain(string AuthUserName, string AuthPassword, string DomainName, bool DeleteFiles) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DeleteFiles = DeleteFiles;
            SmarterMail.Wrapper.MailDomain.DeleteDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomain(inValue);
            return retVal.Body.DeleteDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomainAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request) {
            return base.Channel.DeleteDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainResponse> DeleteDomainAsync(string AuthUserName, string AuthPassword, string DomainName, bool DeleteFiles) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DeleteFiles = DeleteFiles;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainsWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request) {
            return base.Channel.GetAllDomainsWithProperties(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericPropertyResult GetAllDomainsWithProperties(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.PropertyKeys = PropertyKeys;
            SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainsWithProperties(inValue);
            return retVal.Body.GetAllDomainsWithPropertiesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainsWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request) {
            return base.Channel.GetAllDomainsWithPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse> GetAllDomainsWithPropertiesAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.PropertyKeys = PropertyKeys;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainsWithPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomains(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request) {
            return base.Channel.GetAllDomains(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainListResult GetAllDomains(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomains(inValue);
            return retVal.Body.GetAllDomainsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request) {
            return base.Channel.GetAllDomainsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse> GetAllDomainsAsync(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainCounts(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request) {
            return base.Channel.GetDomainCounts(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainCountInfoResult GetDomainCounts(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainCountsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainCounts(inValue);
            return retVal.Body.GetDomainCountsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainCountsAsync(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request) {
            return base.Channel.GetDomainCountsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse> GetDomainCountsAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainCountsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainCountsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainAliasesWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request) {
            return base.Channel.GetAllDomainAliasesWithProperties(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericPropertyResult GetAllDomainAliasesWithProperties(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.PropertyKeys = PropertyKeys;
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainAliasesWithProperties(inValue);
            return retVal.Body.GetAllDomainAliasesWithPropertiesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainAliasesWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request) {
            return base.Channel.GetAllDomainAliasesWithPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse> GetAllDomainAliasesWithPropertiesAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.PropertyKeys = PropertyKeys;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainAliasesWithPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainAliases(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request) {
            return base.Channel.GetAllDomainAliases(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainAliasInfoResult GetAllDomainAliases(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainAliases(inValue);
            return retVal.Body.GetAllDomainAliasesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainAliasesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request) {
            return base.Channel.GetAllDomainAliasesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse> GetAllDomainAliasesAsync(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainAliasesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainUsersWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request) {
            return base.Channel.GetAllDomainUsersWithProperties(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainUserInfoWithPropertiesResult GetAllDomainUsersWithProperties(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.PropertyKeys = PropertyKeys;
            SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainUsersWithProperties(inValue);
            return retVal.Body.GetAllDomainUsersWithPropertiesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainUsersWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request) {
            return base.Channel.GetAllDomainUsersWithPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse> GetAllDomainUsersWithPropertiesAsync(string AuthUserName, string AuthPassword, string DomainName, SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.PropertyKeys = PropertyKeys;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainUsersWithPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainUsers(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request) {
            return base.Channel.GetDomainUsers(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainUserInfoResult GetDomainUsers(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainUsers(inValue);
            return retVal.Body.GetDomainUsersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainUsersAsync(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request) {
            return base.Channel.GetDomainUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse> GetDomainUsersAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainUsersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainStatistics(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request) {
            return base.Channel.GetDomainStatistics(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.StatInfoResult GetDomainStatistics(string AuthUserName, string AuthPassword, string DomainName, System.DateTime StartDate, System.DateTime EndDate) {
            SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.StartDate = StartDate;
            inValue.Body.EndDate = EndDate;
            SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainStatistics(inValue);
            return retVal.Body.GetDomainStatisticsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request) {
            return base.Channel.GetDomainStatisticsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse> GetDomainStatisticsAsync(string AuthUserName, string AuthPassword, string DomainName, System.DateTime StartDate, System.DateTime EndDate) {
            SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.StartDate = StartDate;
            inValue.Body.EndDate = EndDate;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainStatisticsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainStatistics(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request) {
            return base.Channel.GetAllDomainStatistics(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.AllDomainStatResult GetAllDomainStatistics(string AuthUserName, string AuthPassword, System.DateTime StartDate, System.DateTime EndDate) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.StartDate = StartDate;
            inValue.Body.EndDate = EndDate;
            SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainStatistics(inValue);
            return retVal.Body.GetAllDomainStatisticsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetAllDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request) {
            return base.Channel.GetAllDomainStatisticsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse> GetAllDomainStatisticsAsync(string AuthUserName, string AuthPassword, System.DateTime StartDate, System.DateTime EndDate) {
            SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.StartDate = StartDate;
            inValue.Body.EndDate = EndDate;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetAllDomainStatisticsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request) {
            return base.Channel.GetPrimaryDomainAdmin(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.PrimaryDomainAdminResult GetPrimaryDomainAdmin(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest inValue = new SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetPrimaryDomainAdmin(inValue);
            return retVal.Body.GetPrimaryDomainAdminResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request) {
            return base.Channel.GetPrimaryDomainAdminAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse> GetPrimaryDomainAdminAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest inValue = new SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetPrimaryDomainAdminAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request) {
            return base.Channel.SetPrimaryDomainAdmin(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult SetPrimaryDomainAdmin(string AuthUserName, string AuthPassword, string DomainName, string AdminUserName) {
            SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest inValue = new SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.AdminUserName = AdminUserName;
            SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetPrimaryDomainAdmin(inValue);
            return retVal.Body.SetPrimaryDomainAdminResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request) {
            return base.Channel.SetPrimaryDomainAdminAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse> SetPrimaryDomainAdminAsync(string AuthUserName, string AuthPassword, string DomainName, string AdminUserName) {
            SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest inValue = new SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.AdminUserName = AdminUserName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetPrimaryDomainAdminAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainDefaults(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request) {
            return base.Channel.GetDomainDefaults(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainSettingsResult GetDomainDefaults(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainDefaults(inValue);
            return retVal.Body.GetDomainDefaultsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request) {
            return base.Channel.GetDomainDefaultsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse> GetDomainDefaultsAsync(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainDefaultsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.DisableDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DisableDomain(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request) {
            return base.Channel.DisableDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult DisableDomain(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.DisableDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.DisableDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DisableDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            SmarterMail.Wrapper.MailDomain.DisableDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DisableDomain(inValue);
            return retVal.Body.DisableDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DisableDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DisableDomainAsync(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request) {
            return base.Channel.DisableDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DisableDomainResponse> DisableDomainAsync(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.DisableDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.DisableDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DisableDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DisableDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.EnableDomainResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.EnableDomain(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request) {
            return base.Channel.EnableDomain(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult EnableDomain(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.EnableDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.EnableDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.EnableDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            SmarterMail.Wrapper.MailDomain.EnableDomainResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).EnableDomain(inValue);
            return retVal.Body.EnableDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.EnableDomainResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.EnableDomainAsync(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request) {
            return base.Channel.EnableDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.EnableDomainResponse> EnableDomainAsync(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.EnableDomainRequest inValue = new SmarterMail.Wrapper.MailDomain.EnableDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.EnableDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).EnableDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainInfo(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request) {
            return base.Channel.GetDomainInfo(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainInfoResult GetDomainInfo(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainInfo(inValue);
            return retVal.Body.GetDomainInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainInfoAsync(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request) {
            return base.Channel.GetDomainInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse> GetDomainInfoAsync(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainSettings(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request) {
            return base.Channel.GetDomainSettings(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainSettingsResult GetDomainSettings(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainSettings(inValue);
            return retVal.Body.GetDomainSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request) {
            return base.Channel.GetDomainSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse> GetDomainSettingsAsync(string AuthUserName, string AuthPassword, string domainName) {
            SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.domainName = domainName;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwarding(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request) {
            return base.Channel.GetDomainForwarding(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainForwardInfoResult GetDomainForwarding(string AuthUserName, string AuthPassword, bool includeDomains) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.includeDomains = includeDomains;
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwarding(inValue);
            return retVal.Body.GetDomainForwardingResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwardingAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request) {
            return base.Channel.GetDomainForwardingAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse> GetDomainForwardingAsync(string AuthUserName, string AuthPassword, bool includeDomains) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.includeDomains = includeDomains;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwardingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request) {
            return base.Channel.GetDomainForwardingBlock(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainForwardBlockInfoResult GetDomainForwardingBlock(string AuthUserName, string AuthPassword, int blockID) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwardingBlock(inValue);
            return retVal.Body.GetDomainForwardingBlockResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request) {
            return base.Channel.GetDomainForwardingBlockAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse> GetDomainForwardingBlockAsync(string AuthUserName, string AuthPassword, int blockID) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwardingBlockAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request) {
            return base.Channel.GetDomainForwardingBlockByTargetAddress(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.DomainForwardBlockInfoResult GetDomainForwardingBlockByTargetAddress(string AuthUserName, string AuthPassword, string targetAddress) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwardingBlockByTargetAddress(inValue);
            return retVal.Body.GetDomainForwardingBlockByTargetAddressResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.GetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request) {
            return base.Channel.GetDomainForwardingBlockByTargetAddressAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse> GetDomainForwardingBlockByTargetAddressAsync(string AuthUserName, string AuthPassword, string targetAddress) {
            SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).GetDomainForwardingBlockByTargetAddressAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request) {
            return base.Channel.SetDomainForwardingBlock(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult SetDomainForwardingBlock(string AuthUserName, string AuthPassword, int blockID, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainForwardingBlock(inValue);
            return retVal.Body.SetDomainForwardingBlockResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request) {
            return base.Channel.SetDomainForwardingBlockAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse> SetDomainForwardingBlockAsync(string AuthUserName, string AuthPassword, int blockID, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainForwardingBlockAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request) {
            return base.Channel.SetDomainForwardingBlockByTargetAddress(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult SetDomainForwardingBlockByTargetAddress(string AuthUserName, string AuthPassword, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainForwardingBlockByTargetAddress(inValue);
            return retVal.Body.SetDomainForwardingBlockByTargetAddressResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request) {
            return base.Channel.SetDomainForwardingBlockByTargetAddressAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse> SetDomainForwardingBlockByTargetAddressAsync(string AuthUserName, string AuthPassword, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainForwardingBlockByTargetAddressAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request) {
            return base.Channel.AddDomainForwardingBlock(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult AddDomainForwardingBlock(string AuthUserName, string AuthPassword, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomainForwardingBlock(inValue);
            return retVal.Body.AddDomainForwardingBlockResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.AddDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request) {
            return base.Channel.AddDomainForwardingBlockAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse> AddDomainForwardingBlockAsync(string AuthUserName, string AuthPassword, string targetAddress, SmarterMail.Wrapper.MailDomain.ArrayOfString domains) {
            SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            inValue.Body.domains = domains;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).AddDomainForwardingBlockAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request) {
            return base.Channel.DeleteDomainForwardingBlock(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomainForwardingBlock(string AuthUserName, string AuthPassword, int blockID) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomainForwardingBlock(inValue);
            return retVal.Body.DeleteDomainForwardingBlockResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request) {
            return base.Channel.DeleteDomainForwardingBlockAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse> DeleteDomainForwardingBlockAsync(string AuthUserName, string AuthPassword, int blockID) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.blockID = blockID;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomainForwardingBlockAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomainForwardBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request) {
            return base.Channel.DeleteDomainForwardBlockByTargetAddress(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomainForwardBlockByTargetAddress(string AuthUserName, string AuthPassword, string targetAddress) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomainForwardBlockByTargetAddress(inValue);
            return retVal.Body.DeleteDomainForwardBlockByTargetAddressResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.DeleteDomainForwardBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request) {
            return base.Channel.DeleteDomainForwardBlockByTargetAddressAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse> DeleteDomainForwardBlockByTargetAddressAsync(string AuthUserName, string AuthPassword, string targetAddress) {
            SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest inValue = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.targetAddress = targetAddress;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).DeleteDomainForwardBlockByTargetAddressAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainArchiveRule(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request) {
            return base.Channel.SetDomainArchiveRule(request);
        }
        
        public SmarterMail.Wrapper.MailDomain.SettingsRequestResult SetDomainArchiveRule(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString parameters) {
            SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.parameters = parameters;
            SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse retVal = ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainArchiveRule(inValue);
            return retVal.Body.SetDomainArchiveRuleResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse> SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap.SetDomainArchiveRuleAsync(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request) {
            return base.Channel.SetDomainArchiveRuleAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse> SetDomainArchiveRuleAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailDomain.ArrayOfString parameters) {
            SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest inValue = new SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest();
            inValue.Body = new SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.parameters = parameters;
            return ((SmarterMail.Wrapper.MailDomain.svcDomainAdminSoap)(this)).SetDomainArchiveRuleAsync(inValue);
        }
    }
}
