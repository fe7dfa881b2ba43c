namespace SmarterMail.Wrapper.MailDomainAlias {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class svcDomainAliasAdminSoapClient : System.ServiceModel.ClientBase<svcDomainAliasAdminSoap>, svcDomainAliasAdminSoap {
        
        public svcDomainAliasAdminSoapClient() {
        }
        
        public svcDomainAliasAdminSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public svcDomainAliasAdminSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcDomainAliasAdminSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcDomainAliasAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddDomainAliasWithoutMxCheckResponse svcDomainAliasAdminSoap.AddDomainAliasWithoutMxCheck(AddDomainAliasWithoutMxCheckRequest request) {
            return base.Channel.AddDomainAliasWithoutMxCheck(request);
        }
        
        public GenericResult AddDomainAliasWithoutMxCheck(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            AddDomainAliasWithoutMxCheckRequest inValue = new AddDomainAliasWithoutMxCheckRequest();
            inValue.Body = new AddDomainAliasWithoutMxCheckRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            AddDomainAliasWithoutMxCheckResponse retVal = ((svcDomainAliasAdminSoap)(this)).AddDomainAliasWithoutMxCheck(inValue);
            return retVal.Body.AddDomainAliasWithoutMxCheckResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddDomainAliasWithoutMxCheckResponse> svcDomainAliasAdminSoap.AddDomainAliasWithoutMxCheckAsync(AddDomainAliasWithoutMxCheckRequest request) {
            return base.Channel.AddDomainAliasWithoutMxCheckAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddDomainAliasWithoutMxCheckResponse> AddDomainAliasWithoutMxCheckAsync(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            AddDomainAliasWithoutMxCheckRequest inValue = new AddDomainAliasWithoutMxCheckRequest();
            inValue.Body = new AddDomainAliasWithoutMxCheckRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            return ((svcDomainAliasAdminSoap)(this)).AddDomainAliasWithoutMxCheckAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddDomainAliasResponse svcDomainAliasAdminSoap.AddDomainAlias(AddDomainAliasRequest request) {
            return base.Channel.AddDomainAlias(request);
        }
        
        public GenericResult AddDomainAlias(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            AddDomainAliasRequest inValue = new AddDomainAliasRequest();
            inValue.Body = new AddDomainAliasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            AddDomainAliasResponse retVal = ((svcDomainAliasAdminSoap)(this)).AddDomainAlias(inValue);
            return retVal.Body.AddDomainAliasResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddDomainAliasResponse> svcDomainAliasAdminSoap.AddDomainAliasAsync(AddDomainAliasRequest request) {
            return base.Channel.AddDomainAliasAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddDomainAliasResponse> AddDomainAliasAsync(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            AddDomainAliasRequest inValue = new AddDomainAliasRequest();
            inValue.Body = new AddDomainAliasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            return ((svcDomainAliasAdminSoap)(this)).AddDomainAliasAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteDomainAliasResponse svcDomainAliasAdminSoap.DeleteDomainAlias(DeleteDomainAliasRequest request) {
            return base.Channel.DeleteDomainAlias(request);
        }
        
        public GenericResult DeleteDomainAlias(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            DeleteDomainAliasRequest inValue = new DeleteDomainAliasRequest();
            inValue.Body = new DeleteDomainAliasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            DeleteDomainAliasResponse retVal = ((svcDomainAliasAdminSoap)(this)).DeleteDomainAlias(inValue);
            return retVal.Body.DeleteDomainAliasResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteDomainAliasResponse> svcDomainAliasAdminSoap.DeleteDomainAliasAsync(DeleteDomainAliasRequest request) {
            return base.Channel.DeleteDomainAliasAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteDomainAliasResponse> DeleteDomainAliasAsync(string AuthUserName, string AuthPassword, string DomainName, string DomainAliasName) {
            DeleteDomainAliasRequest inValue = new DeleteDomainAliasRequest();
            inValue.Body = new DeleteDomainAliasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.DomainAliasName = DomainAliasName;
            return ((svcDomainAliasAdminSoap)(this)).DeleteDomainAliasAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAliasesResponse svcDomainAliasAdminSoap.GetAliases(GetAliasesRequest request) {
            return base.Channel.GetAliases(request);
        }
        
        public DomainAliasInfoListResult GetAliases(string AuthUserName, string AuthPassword, string DomainName) {
            GetAliasesRequest inValue = new GetAliasesRequest();
            inValue.Body = new GetAliasesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            GetAliasesResponse retVal = ((svcDomainAliasAdminSoap)(this)).GetAliases(inValue);
            return retVal.Body.GetAliasesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAliasesResponse> svcDomainAliasAdminSoap.GetAliasesAsync(GetAliasesRequest request) {
            return base.Channel.GetAliasesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAliasesResponse> GetAliasesAsync(string AuthUserName, string AuthPassword, string DomainName) {
            GetAliasesRequest inValue = new GetAliasesRequest();
            inValue.Body = new GetAliasesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((svcDomainAliasAdminSoap)(this)).GetAliasesAsync(inValue);
        }
    }
}
