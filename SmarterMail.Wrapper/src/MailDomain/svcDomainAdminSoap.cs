namespace SmarterMail.Wrapper.MailDomain {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MailDomain.svcDomainAdminSoap")]
    public interface svcDomainAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.AddDomainResponse AddDomain(SmarterMail.Wrapper.MailDomain.AddDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainResponse> AddDomainAsync(SmarterMail.Wrapper.MailDomain.AddDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainEx", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.AddDomainExResponse AddDomainEx(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainEx", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainExResponse> AddDomainExAsync(SmarterMail.Wrapper.MailDomain.AddDomainExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomainNameAndPath", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse UpdateDomainNameAndPath(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomainNameAndPath", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathResponse> UpdateDomainNameAndPathAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainNameAndPathRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateDomainKeysCert", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse GenerateDomainKeysCert(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GenerateDomainKeysCert", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertResponse> GenerateDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GenerateDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainKeysCert", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse GetDomainKeysCert(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainKeysCert", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainKeysCertResponse> GetDomainKeysCertAsync(SmarterMail.Wrapper.MailDomain.GetDomainKeysCertRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RenameDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.RenameDomainResponse RenameDomain(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RenameDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.RenameDomainResponse> RenameDomainAsync(SmarterMail.Wrapper.MailDomain.RenameDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReloadDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.ReloadDomainResponse ReloadDomain(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReloadDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.ReloadDomainResponse> ReloadDomainAsync(SmarterMail.Wrapper.MailDomain.ReloadDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.UpdateDomainResponse UpdateDomain(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.UpdateDomainResponse> UpdateDomainAsync(SmarterMail.Wrapper.MailDomain.UpdateDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainDefaults", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse GetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsResponse> GetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainSettings", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse GetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsResponse> GetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainDefaults", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse SetRequestedDomainDefaults(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsResponse> SetRequestedDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainSettings", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse SetRequestedDomainSettings(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsResponse> SetRequestedDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.SetRequestedDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainResponse DeleteDomain(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainResponse> DeleteDomainAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainsWithProperties", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse GetAllDomainsWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainsWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesResponse> GetAllDomainsWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomains", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse GetAllDomains(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomains", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainsResponse> GetAllDomainsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainCounts", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse GetDomainCounts(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainCounts", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainCountsResponse> GetDomainCountsAsync(SmarterMail.Wrapper.MailDomain.GetDomainCountsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliasesWithProperties", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse GetAllDomainAliasesWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliasesWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesResponse> GetAllDomainAliasesWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliases", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse GetAllDomainAliases(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainAliases", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesResponse> GetAllDomainAliasesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainAliasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainUsersWithProperties", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse GetAllDomainUsersWithProperties(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainUsersWithProperties", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesResponse> GetAllDomainUsersWithPropertiesAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainUsersWithPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainUsers", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse GetDomainUsers(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainUsers", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainUsersResponse> GetDomainUsersAsync(SmarterMail.Wrapper.MailDomain.GetDomainUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainStatistics", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse GetDomainStatistics(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainStatistics", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainStatisticsResponse> GetDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainStatistics", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse GetAllDomainStatistics(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllDomainStatistics", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsResponse> GetAllDomainStatisticsAsync(SmarterMail.Wrapper.MailDomain.GetAllDomainStatisticsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPrimaryDomainAdmin", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse GetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPrimaryDomainAdmin", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminResponse> GetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.GetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetPrimaryDomainAdmin", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse SetPrimaryDomainAdmin(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetPrimaryDomainAdmin", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminResponse> SetPrimaryDomainAdminAsync(SmarterMail.Wrapper.MailDomain.SetPrimaryDomainAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainDefaults", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse GetDomainDefaults(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainDefaultsResponse> GetDomainDefaultsAsync(SmarterMail.Wrapper.MailDomain.GetDomainDefaultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DisableDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.DisableDomainResponse DisableDomain(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DisableDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DisableDomainResponse> DisableDomainAsync(SmarterMail.Wrapper.MailDomain.DisableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EnableDomain", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.EnableDomainResponse EnableDomain(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EnableDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.EnableDomainResponse> EnableDomainAsync(SmarterMail.Wrapper.MailDomain.EnableDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainInfo", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse GetDomainInfo(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainInfoResponse> GetDomainInfoAsync(SmarterMail.Wrapper.MailDomain.GetDomainInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainSettings", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse GetDomainSettings(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainSettingsResponse> GetDomainSettingsAsync(SmarterMail.Wrapper.MailDomain.GetDomainSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwarding", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse GetDomainForwarding(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwarding", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingResponse> GetDomainForwardingAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlock", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse GetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockResponse> GetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse GetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressResponse> GetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.GetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlock", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse SetDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockResponse> SetDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse SetDomainForwardingBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainForwardingBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressResponse> SetDomainForwardingBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.SetDomainForwardingBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainForwardingBlock", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse AddDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockResponse> AddDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.AddDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardingBlock", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse DeleteDomainForwardingBlock(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardingBlock", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockResponse> DeleteDomainForwardingBlockAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardingBlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardBlockByTargetAddress", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse DeleteDomainForwardBlockByTargetAddress(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainForwardBlockByTargetAddress", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressResponse> DeleteDomainForwardBlockByTargetAddressAsync(SmarterMail.Wrapper.MailDomain.DeleteDomainForwardBlockByTargetAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainArchiveRule", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse SetDomainArchiveRule(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetDomainArchiveRule", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleResponse> SetDomainArchiveRuleAsync(SmarterMail.Wrapper.MailDomain.SetDomainArchiveRuleRequest request);
    }
}
