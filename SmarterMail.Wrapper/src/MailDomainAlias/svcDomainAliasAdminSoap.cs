namespace SmarterMail.Wrapper.MailDomainAlias {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MailDomainAlias.svcDomainAliasAdminSoap")]
    public interface svcDomainAliasAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainAliasWithoutMxCheck", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasWithoutMxCheckResponse AddDomainAliasWithoutMxCheck(SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasWithoutMxCheckRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainAliasWithoutMxCheck", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasWithoutMxCheckResponse> AddDomainAliasWithoutMxCheckAsync(SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasWithoutMxCheckRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainAlias", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasResponse AddDomainAlias(SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddDomainAlias", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasResponse> AddDomainAliasAsync(SmarterMail.Wrapper.MailDomainAlias.AddDomainAliasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainAlias", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomainAlias.DeleteDomainAliasResponse DeleteDomainAlias(SmarterMail.Wrapper.MailDomainAlias.DeleteDomainAliasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteDomainAlias", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomainAlias.DeleteDomainAliasResponse> DeleteDomainAliasAsync(SmarterMail.Wrapper.MailDomainAlias.DeleteDomainAliasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAliases", ReplyAction="*")]
        SmarterMail.Wrapper.MailDomainAlias.GetAliasesResponse GetAliases(SmarterMail.Wrapper.MailDomainAlias.GetAliasesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAliases", ReplyAction="*")]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailDomainAlias.GetAliasesResponse> GetAliasesAsync(SmarterMail.Wrapper.MailDomainAlias.GetAliasesRequest request);
    }
}
