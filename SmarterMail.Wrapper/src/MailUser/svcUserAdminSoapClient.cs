namespace SmarterMail.Wrapper.MailUser {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class svcUserAdminSoapClient : System.ServiceModel.ClientBase<SmarterMail.Wrapper.MailUser.svcUserAdminSoap>, SmarterMail.Wrapper.MailUser.svcUserAdminSoap {
        
        public svcUserAdminSoapClient() {
        }
        
        public svcUserAdminSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public svcUserAdminSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcUserAdminSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public svcUserAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.QueueMailBoxMigration(SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest request) {
            return base.Channel.QueueMailBoxMigration(request);
        }
        
        public SmarterMail.Wrapper.MailUser.RequestStatusResult QueueMailBoxMigration(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailUser.ArrayOfString parameters) {
            SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest inValue = new SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.parameters = parameters;
            SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).QueueMailBoxMigration(inValue);
            return retVal.Body.QueueMailBoxMigrationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.QueueMailBoxMigrationAsync(SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest request) {
            return base.Channel.QueueMailBoxMigrationAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationResponse> QueueMailBoxMigrationAsync(string AuthUserName, string AuthPassword, SmarterMail.Wrapper.MailUser.ArrayOfString parameters) {
            SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest inValue = new SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.parameters = parameters;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).QueueMailBoxMigrationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.RemoveFromMigrationQueue(SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest request) {
            return base.Channel.RemoveFromMigrationQueue(request);
        }
        
        public void RemoveFromMigrationQueue(string AuthUserName, string AuthPassword, System.Guid itemID) {
            SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest inValue = new SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.itemID = itemID;
            SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).RemoveFromMigrationQueue(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.RemoveFromMigrationQueueAsync(SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest request) {
            return base.Channel.RemoveFromMigrationQueueAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponse> RemoveFromMigrationQueueAsync(string AuthUserName, string AuthPassword, System.Guid itemID) {
            SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest inValue = new SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.itemID = itemID;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).RemoveFromMigrationQueueAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetMigrationStatusResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetMigrationStatus(SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest request) {
            return base.Channel.GetMigrationStatus(request);
        }
        
        public SmarterMail.Wrapper.MailUser.StatusResults[] GetMigrationStatus(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest inValue = new SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetMigrationStatusRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            SmarterMail.Wrapper.MailUser.GetMigrationStatusResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetMigrationStatus(inValue);
            return retVal.Body.GetMigrationStatusResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetMigrationStatusResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetMigrationStatusAsync(SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest request) {
            return base.Channel.GetMigrationStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetMigrationStatusResponse> GetMigrationStatusAsync(string AuthUserName, string AuthPassword) {
            SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest inValue = new SmarterMail.Wrapper.MailUser.GetMigrationStatusRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetMigrationStatusRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetMigrationStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.AddUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUser(SmarterMail.Wrapper.MailUser.AddUserRequest request) {
            return base.Channel.AddUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult AddUser(string AuthUserName, string AuthPassword, string NewUsername, string NewPassword, string DomainName, string FirstName, string LastName, bool IsDomainAdmin) {
            SmarterMail.Wrapper.MailUser.AddUserRequest inValue = new SmarterMail.Wrapper.MailUser.AddUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.NewUsername = NewUsername;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.FirstName = FirstName;
            inValue.Body.LastName = LastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            SmarterMail.Wrapper.MailUser.AddUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUser(inValue);
            return retVal.Body.AddUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUserAsync(SmarterMail.Wrapper.MailUser.AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUserResponse> AddUserAsync(string AuthUserName, string AuthPassword, string NewUsername, string NewPassword, string DomainName, string FirstName, string LastName, bool IsDomainAdmin) {
            SmarterMail.Wrapper.MailUser.AddUserRequest inValue = new SmarterMail.Wrapper.MailUser.AddUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.NewUsername = NewUsername;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.FirstName = FirstName;
            inValue.Body.LastName = LastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.AddUser2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUser2(SmarterMail.Wrapper.MailUser.AddUser2Request request) {
            return base.Channel.AddUser2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult AddUser2(string AuthUserName, string AuthPassword, string NewUsername, string NewPassword, string DomainName, string FirstName, string LastName, bool IsDomainAdmin, int maxMailboxSize) {
            SmarterMail.Wrapper.MailUser.AddUser2Request inValue = new SmarterMail.Wrapper.MailUser.AddUser2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUser2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.NewUsername = NewUsername;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.FirstName = FirstName;
            inValue.Body.LastName = LastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            inValue.Body.maxMailboxSize = maxMailboxSize;
            SmarterMail.Wrapper.MailUser.AddUser2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUser2(inValue);
            return retVal.Body.AddUser2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUser2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUser2Async(SmarterMail.Wrapper.MailUser.AddUser2Request request) {
            return base.Channel.AddUser2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUser2Response> AddUser2Async(string AuthUserName, string AuthPassword, string NewUsername, string NewPassword, string DomainName, string FirstName, string LastName, bool IsDomainAdmin, int maxMailboxSize) {
            SmarterMail.Wrapper.MailUser.AddUser2Request inValue = new SmarterMail.Wrapper.MailUser.AddUser2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUser2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.NewUsername = NewUsername;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.FirstName = FirstName;
            inValue.Body.LastName = LastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            inValue.Body.maxMailboxSize = maxMailboxSize;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUser2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.AuthenticateUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AuthenticateUser(SmarterMail.Wrapper.MailUser.AuthenticateUserRequest request) {
            return base.Channel.AuthenticateUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult AuthenticateUser(string UserName, string DomainName, string Password) {
            SmarterMail.Wrapper.MailUser.AuthenticateUserRequest inValue = new SmarterMail.Wrapper.MailUser.AuthenticateUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AuthenticateUserRequestBody();
            inValue.Body.UserName = UserName;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Password = Password;
            SmarterMail.Wrapper.MailUser.AuthenticateUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AuthenticateUser(inValue);
            return retVal.Body.AuthenticateUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AuthenticateUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AuthenticateUserAsync(SmarterMail.Wrapper.MailUser.AuthenticateUserRequest request) {
            return base.Channel.AuthenticateUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AuthenticateUserResponse> AuthenticateUserAsync(string UserName, string DomainName, string Password) {
            SmarterMail.Wrapper.MailUser.AuthenticateUserRequest inValue = new SmarterMail.Wrapper.MailUser.AuthenticateUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AuthenticateUserRequestBody();
            inValue.Body.UserName = UserName;
            inValue.Body.DomainName = DomainName;
            inValue.Body.Password = Password;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AuthenticateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUser(SmarterMail.Wrapper.MailUser.UpdateUserRequest request) {
            return base.Channel.UpdateUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUser(string AuthUserName, string AuthPassword, string EmailAddress, string NewPassword, string NewFirstName, string NewLastName, bool IsDomainAdmin) {
            SmarterMail.Wrapper.MailUser.UpdateUserRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.NewFirstName = NewFirstName;
            inValue.Body.NewLastName = NewLastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            SmarterMail.Wrapper.MailUser.UpdateUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUser(inValue);
            return retVal.Body.UpdateUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserAsync(SmarterMail.Wrapper.MailUser.UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserResponse> UpdateUserAsync(string AuthUserName, string AuthPassword, string EmailAddress, string NewPassword, string NewFirstName, string NewLastName, bool IsDomainAdmin) {
            SmarterMail.Wrapper.MailUser.UpdateUserRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.NewFirstName = NewFirstName;
            inValue.Body.NewLastName = NewLastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUser2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUser2(SmarterMail.Wrapper.MailUser.UpdateUser2Request request) {
            return base.Channel.UpdateUser2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUser2(string AuthUserName, string AuthPassword, string EmailAddress, string NewPassword, string NewFirstName, string NewLastName, bool IsDomainAdmin, int maxMailboxSize) {
            SmarterMail.Wrapper.MailUser.UpdateUser2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUser2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUser2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.NewFirstName = NewFirstName;
            inValue.Body.NewLastName = NewLastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            inValue.Body.maxMailboxSize = maxMailboxSize;
            SmarterMail.Wrapper.MailUser.UpdateUser2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUser2(inValue);
            return retVal.Body.UpdateUser2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUser2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUser2Async(SmarterMail.Wrapper.MailUser.UpdateUser2Request request) {
            return base.Channel.UpdateUser2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUser2Response> UpdateUser2Async(string AuthUserName, string AuthPassword, string EmailAddress, string NewPassword, string NewFirstName, string NewLastName, bool IsDomainAdmin, int maxMailboxSize) {
            SmarterMail.Wrapper.MailUser.UpdateUser2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUser2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUser2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.NewPassword = NewPassword;
            inValue.Body.NewFirstName = NewFirstName;
            inValue.Body.NewLastName = NewLastName;
            inValue.Body.IsDomainAdmin = IsDomainAdmin;
            inValue.Body.maxMailboxSize = maxMailboxSize;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUser2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserForwardingInfo(SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest request) {
            return base.Channel.UpdateUserForwardingInfo(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserForwardingInfo(string AuthUserName, string AuthPassword, string EmailAddress, bool DeleteOnForward, string ForwardingAddress) {
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DeleteOnForward = DeleteOnForward;
            inValue.Body.ForwardingAddress = ForwardingAddress;
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserForwardingInfo(inValue);
            return retVal.Body.UpdateUserForwardingInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserForwardingInfoAsync(SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest request) {
            return base.Channel.UpdateUserForwardingInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoResponse> UpdateUserForwardingInfoAsync(string AuthUserName, string AuthPassword, string EmailAddress, bool DeleteOnForward, string ForwardingAddress) {
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DeleteOnForward = DeleteOnForward;
            inValue.Body.ForwardingAddress = ForwardingAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserForwardingInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserForwardingInfo2(SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request request) {
            return base.Channel.UpdateUserForwardingInfo2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserForwardingInfo2(string AuthUserName, string AuthPassword, string EmailAddress, bool DeleteOnForward, SmarterMail.Wrapper.MailUser.ArrayOfString ForwardingAddresses) {
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DeleteOnForward = DeleteOnForward;
            inValue.Body.ForwardingAddresses = ForwardingAddresses;
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserForwardingInfo2(inValue);
            return retVal.Body.UpdateUserForwardingInfo2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserForwardingInfo2Async(SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request request) {
            return base.Channel.UpdateUserForwardingInfo2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Response> UpdateUserForwardingInfo2Async(string AuthUserName, string AuthPassword, string EmailAddress, bool DeleteOnForward, SmarterMail.Wrapper.MailUser.ArrayOfString ForwardingAddresses) {
            SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserForwardingInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DeleteOnForward = DeleteOnForward;
            inValue.Body.ForwardingAddresses = ForwardingAddresses;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserForwardingInfo2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserAutoResponseInfo(SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest request) {
            return base.Channel.UpdateUserAutoResponseInfo(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserAutoResponseInfo(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled, string Subject, string Body) {
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            inValue.Body.Subject = Subject;
            inValue.Body.Body = Body;
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserAutoResponseInfo(inValue);
            return retVal.Body.UpdateUserAutoResponseInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserAutoResponseInfoAsync(SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest request) {
            return base.Channel.UpdateUserAutoResponseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoResponse> UpdateUserAutoResponseInfoAsync(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled, string Subject, string Body) {
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            inValue.Body.Subject = Subject;
            inValue.Body.Body = Body;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserAutoResponseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserAutoResponseInfo2(SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request request) {
            return base.Channel.UpdateUserAutoResponseInfo2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserAutoResponseInfo2(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled, string Subject, string Body, System.DateTime StartDateUTC, System.DateTime EndDateUTC) {
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            inValue.Body.Subject = Subject;
            inValue.Body.Body = Body;
            inValue.Body.StartDateUTC = StartDateUTC;
            inValue.Body.EndDateUTC = EndDateUTC;
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserAutoResponseInfo2(inValue);
            return retVal.Body.UpdateUserAutoResponseInfo2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserAutoResponseInfo2Async(SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request request) {
            return base.Channel.UpdateUserAutoResponseInfo2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Response> UpdateUserAutoResponseInfo2Async(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled, string Subject, string Body, System.DateTime StartDateUTC, System.DateTime EndDateUTC) {
            SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request inValue = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserAutoResponseInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            inValue.Body.Subject = Subject;
            inValue.Body.Body = Body;
            inValue.Body.StartDateUTC = StartDateUTC;
            inValue.Body.EndDateUTC = EndDateUTC;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserAutoResponseInfo2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.DeleteUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.DeleteUser(SmarterMail.Wrapper.MailUser.DeleteUserRequest request) {
            return base.Channel.DeleteUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult DeleteUser(string AuthUserName, string AuthPassword, string Username, string DomainName) {
            SmarterMail.Wrapper.MailUser.DeleteUserRequest inValue = new SmarterMail.Wrapper.MailUser.DeleteUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.DeleteUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.Username = Username;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailUser.DeleteUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).DeleteUser(inValue);
            return retVal.Body.DeleteUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.DeleteUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.DeleteUserAsync(SmarterMail.Wrapper.MailUser.DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.DeleteUserResponse> DeleteUserAsync(string AuthUserName, string AuthPassword, string Username, string DomainName) {
            SmarterMail.Wrapper.MailUser.DeleteUserRequest inValue = new SmarterMail.Wrapper.MailUser.DeleteUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.DeleteUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.Username = Username;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).DeleteUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUser(SmarterMail.Wrapper.MailUser.GetUserRequest request) {
            return base.Channel.GetUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserInfoResult GetUser(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.GetUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUser(inValue);
            return retVal.Body.GetUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserAsync(SmarterMail.Wrapper.MailUser.GetUserRequest request) {
            return base.Channel.GetUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserResponse> GetUserAsync(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetLastLoginTimesResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetLastLoginTimes(SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest request) {
            return base.Channel.GetLastLoginTimes(request);
        }
        
        public SmarterMail.Wrapper.MailUser.LastLoginInfoResult GetLastLoginTimes(string AuthUserName, string AuthPassword, string EmailAddress, System.Nullable<System.DateTime> DateStart, System.Nullable<System.DateTime> DateEnd) {
            SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest inValue = new SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DateStart = DateStart;
            inValue.Body.DateEnd = DateEnd;
            SmarterMail.Wrapper.MailUser.GetLastLoginTimesResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetLastLoginTimes(inValue);
            return retVal.Body.GetLastLoginTimesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetLastLoginTimesResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetLastLoginTimesAsync(SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest request) {
            return base.Channel.GetLastLoginTimesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetLastLoginTimesResponse> GetLastLoginTimesAsync(string AuthUserName, string AuthPassword, string EmailAddress, System.Nullable<System.DateTime> DateStart, System.Nullable<System.DateTime> DateEnd) {
            SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest inValue = new SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetLastLoginTimesRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.DateStart = DateStart;
            inValue.Body.DateEnd = DateEnd;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetLastLoginTimesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetRequestedUserSettings(SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest request) {
            return base.Channel.GetRequestedUserSettings(request);
        }
        
        public SmarterMail.Wrapper.MailUser.SettingsRequestResult GetRequestedUserSettings(string AuthUserName, string AuthPassword, string EmailAddress, SmarterMail.Wrapper.MailUser.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest inValue = new SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.requestedSettings = requestedSettings;
            SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetRequestedUserSettings(inValue);
            return retVal.Body.GetRequestedUserSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetRequestedUserSettingsAsync(SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest request) {
            return base.Channel.GetRequestedUserSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsResponse> GetRequestedUserSettingsAsync(string AuthUserName, string AuthPassword, string EmailAddress, SmarterMail.Wrapper.MailUser.ArrayOfString requestedSettings) {
            SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest inValue = new SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetRequestedUserSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.requestedSettings = requestedSettings;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetRequestedUserSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.SetRequestedUserSettings(SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest request) {
            return base.Channel.SetRequestedUserSettings(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult SetRequestedUserSettings(string AuthUserName, string AuthPassword, string EmailAddress, SmarterMail.Wrapper.MailUser.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest inValue = new SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.newSettings = newSettings;
            SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).SetRequestedUserSettings(inValue);
            return retVal.Body.SetRequestedUserSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.SetRequestedUserSettingsAsync(SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest request) {
            return base.Channel.SetRequestedUserSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsResponse> SetRequestedUserSettingsAsync(string AuthUserName, string AuthPassword, string EmailAddress, SmarterMail.Wrapper.MailUser.ArrayOfString newSettings) {
            SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest inValue = new SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.SetRequestedUserSettingsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.newSettings = newSettings;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).SetRequestedUserSettingsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetInactiveUsersResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetInactiveUsers(SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest request) {
            return base.Channel.GetInactiveUsers(request);
        }
        
        public SmarterMail.Wrapper.MailUser.InactiveUserResult GetInactiveUsers(string AuthUserName, string AuthPassword, System.DateTime date) {
            SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest inValue = new SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetInactiveUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.date = date;
            SmarterMail.Wrapper.MailUser.GetInactiveUsersResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetInactiveUsers(inValue);
            return retVal.Body.GetInactiveUsersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetInactiveUsersResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetInactiveUsersAsync(SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest request) {
            return base.Channel.GetInactiveUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetInactiveUsersResponse> GetInactiveUsersAsync(string AuthUserName, string AuthPassword, System.DateTime date) {
            SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest inValue = new SmarterMail.Wrapper.MailUser.GetInactiveUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetInactiveUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.date = date;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetInactiveUsersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserForwardingInfo2(SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request request) {
            return base.Channel.GetUserForwardingInfo2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserForwardingInfoResult2 GetUserForwardingInfo2(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request inValue = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserForwardingInfo2(inValue);
            return retVal.Body.GetUserForwardingInfo2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserForwardingInfo2Async(SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request request) {
            return base.Channel.GetUserForwardingInfo2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Response> GetUserForwardingInfo2Async(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request inValue = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserForwardingInfo2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserForwardingInfoResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserForwardingInfo(SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest request) {
            return base.Channel.GetUserForwardingInfo(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserForwardingInfoResult GetUserForwardingInfo(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfoResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserForwardingInfo(inValue);
            return retVal.Body.GetUserForwardingInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserForwardingInfoResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserForwardingInfoAsync(SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest request) {
            return base.Channel.GetUserForwardingInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserForwardingInfoResponse> GetUserForwardingInfoAsync(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserForwardingInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserForwardingInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserAutoResponseInfo(SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest request) {
            return base.Channel.GetUserAutoResponseInfo(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserAutoResponseResult GetUserAutoResponseInfo(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserAutoResponseInfo(inValue);
            return retVal.Body.GetUserAutoResponseInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserAutoResponseInfoAsync(SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest request) {
            return base.Channel.GetUserAutoResponseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoResponse> GetUserAutoResponseInfoAsync(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfoRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserAutoResponseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Response SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserAutoResponseInfo2(SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request request) {
            return base.Channel.GetUserAutoResponseInfo2(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserAutoResponseResult GetUserAutoResponseInfo2(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request inValue = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Response retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserAutoResponseInfo2(inValue);
            return retVal.Body.GetUserAutoResponseInfo2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Response> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserAutoResponseInfo2Async(SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request request) {
            return base.Channel.GetUserAutoResponseInfo2Async(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Response> GetUserAutoResponseInfo2Async(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request inValue = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2Request();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserAutoResponseInfo2RequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserAutoResponseInfo2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserQuotasResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserQuotas(SmarterMail.Wrapper.MailUser.GetUserQuotasRequest request) {
            return base.Channel.GetUserQuotas(request);
        }
        
        public SmarterMail.Wrapper.MailUser.QuotaInfoListResult GetUserQuotas(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUserQuotasRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserQuotasRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserQuotasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailUser.GetUserQuotasResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserQuotas(inValue);
            return retVal.Body.GetUserQuotasResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserQuotasResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserQuotasAsync(SmarterMail.Wrapper.MailUser.GetUserQuotasRequest request) {
            return base.Channel.GetUserQuotasAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserQuotasResponse> GetUserQuotasAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUserQuotasRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserQuotasRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserQuotasRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserQuotasAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUsersResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUsers(SmarterMail.Wrapper.MailUser.GetUsersRequest request) {
            return base.Channel.GetUsers(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserInfoListResult GetUsers(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUsersRequest inValue = new SmarterMail.Wrapper.MailUser.GetUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailUser.GetUsersResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUsers(inValue);
            return retVal.Body.GetUsersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUsersResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUsersAsync(SmarterMail.Wrapper.MailUser.GetUsersRequest request) {
            return base.Channel.GetUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUsersResponse> GetUsersAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUsersRequest inValue = new SmarterMail.Wrapper.MailUser.GetUsersRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUsersRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUsersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.LoginValidatedResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.LoginValidated(SmarterMail.Wrapper.MailUser.LoginValidatedRequest request) {
            return base.Channel.LoginValidated(request);
        }
        
        public SmarterMail.Wrapper.MailUser.LoginResult LoginValidated(string Username, string Password) {
            SmarterMail.Wrapper.MailUser.LoginValidatedRequest inValue = new SmarterMail.Wrapper.MailUser.LoginValidatedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.LoginValidatedRequestBody();
            inValue.Body.Username = Username;
            inValue.Body.Password = Password;
            SmarterMail.Wrapper.MailUser.LoginValidatedResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).LoginValidated(inValue);
            return retVal.Body.LoginValidatedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.LoginValidatedResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.LoginValidatedAsync(SmarterMail.Wrapper.MailUser.LoginValidatedRequest request) {
            return base.Channel.LoginValidatedAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.LoginValidatedResponse> LoginValidatedAsync(string Username, string Password) {
            SmarterMail.Wrapper.MailUser.LoginValidatedRequest inValue = new SmarterMail.Wrapper.MailUser.LoginValidatedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.LoginValidatedRequestBody();
            inValue.Body.Username = Username;
            inValue.Body.Password = Password;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).LoginValidatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.AddRSSFeedResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddRSSFeed(SmarterMail.Wrapper.MailUser.AddRSSFeedRequest request) {
            return base.Channel.AddRSSFeed(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult AddRSSFeed(string AuthUserName, string AuthPassword, string EmailAddress, string rssUrl, string rssName, string rssFolder) {
            SmarterMail.Wrapper.MailUser.AddRSSFeedRequest inValue = new SmarterMail.Wrapper.MailUser.AddRSSFeedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddRSSFeedRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.rssUrl = rssUrl;
            inValue.Body.rssName = rssName;
            inValue.Body.rssFolder = rssFolder;
            SmarterMail.Wrapper.MailUser.AddRSSFeedResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddRSSFeed(inValue);
            return retVal.Body.AddRSSFeedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddRSSFeedResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddRSSFeedAsync(SmarterMail.Wrapper.MailUser.AddRSSFeedRequest request) {
            return base.Channel.AddRSSFeedAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddRSSFeedResponse> AddRSSFeedAsync(string AuthUserName, string AuthPassword, string EmailAddress, string rssUrl, string rssName, string rssFolder) {
            SmarterMail.Wrapper.MailUser.AddRSSFeedRequest inValue = new SmarterMail.Wrapper.MailUser.AddRSSFeedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddRSSFeedRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.rssUrl = rssUrl;
            inValue.Body.rssName = rssName;
            inValue.Body.rssFolder = rssFolder;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddRSSFeedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.ToggleActiveSyncResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.ToggleActiveSync(SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest request) {
            return base.Channel.ToggleActiveSync(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult ToggleActiveSync(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled) {
            SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest inValue = new SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            SmarterMail.Wrapper.MailUser.ToggleActiveSyncResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).ToggleActiveSync(inValue);
            return retVal.Body.ToggleActiveSyncResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.ToggleActiveSyncResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.ToggleActiveSyncAsync(SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest request) {
            return base.Channel.ToggleActiveSyncAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.ToggleActiveSyncResponse> ToggleActiveSyncAsync(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled) {
            SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest inValue = new SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.ToggleActiveSyncRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).ToggleActiveSyncAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.IsUserEnabledForActiveSync(SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest request) {
            return base.Channel.IsUserEnabledForActiveSync(request);
        }
        
        public SmarterMail.Wrapper.MailUser.ActiveSyncEnabledResult IsUserEnabledForActiveSync(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled) {
            SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest inValue = new SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).IsUserEnabledForActiveSync(inValue);
            return retVal.Body.IsUserEnabledForActiveSyncResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.IsUserEnabledForActiveSyncAsync(SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest request) {
            return base.Channel.IsUserEnabledForActiveSyncAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncResponse> IsUserEnabledForActiveSyncAsync(string AuthUserName, string AuthPassword, string EmailAddress, bool Enabled) {
            SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest inValue = new SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.IsUserEnabledForActiveSyncRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Enabled = Enabled;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).IsUserEnabledForActiveSyncAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.ListRSSFeedsResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.ListRSSFeeds(SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest request) {
            return base.Channel.ListRSSFeeds(request);
        }
        
        public SmarterMail.Wrapper.MailUser.RSSFeedListResult ListRSSFeeds(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest inValue = new SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.ListRSSFeedsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            SmarterMail.Wrapper.MailUser.ListRSSFeedsResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).ListRSSFeeds(inValue);
            return retVal.Body.ListRSSFeedsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.ListRSSFeedsResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.ListRSSFeedsAsync(SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest request) {
            return base.Channel.ListRSSFeedsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.ListRSSFeedsResponse> ListRSSFeedsAsync(string AuthUserName, string AuthPassword, string EmailAddress) {
            SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest inValue = new SmarterMail.Wrapper.MailUser.ListRSSFeedsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.ListRSSFeedsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).ListRSSFeedsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.DeleteRSSFeedResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.DeleteRSSFeed(SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest request) {
            return base.Channel.DeleteRSSFeed(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult DeleteRSSFeed(string AuthUserName, string AuthPassword, string EmailAddress, string UID) {
            SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest inValue = new SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.UID = UID;
            SmarterMail.Wrapper.MailUser.DeleteRSSFeedResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).DeleteRSSFeed(inValue);
            return retVal.Body.DeleteRSSFeedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.DeleteRSSFeedResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.DeleteRSSFeedAsync(SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest request) {
            return base.Channel.DeleteRSSFeedAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.DeleteRSSFeedResponse> DeleteRSSFeedAsync(string AuthUserName, string AuthPassword, string EmailAddress, string UID) {
            SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest inValue = new SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.DeleteRSSFeedRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.UID = UID;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).DeleteRSSFeedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserStatsResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserStats(SmarterMail.Wrapper.MailUser.GetUserStatsRequest request) {
            return base.Channel.GetUserStats(request);
        }
        
        public SmarterMail.Wrapper.MailUser.StatInfoResult GetUserStats(string AuthUserName, string AuthPassword, string EmailAddress, System.DateTime Start, System.DateTime End) {
            SmarterMail.Wrapper.MailUser.GetUserStatsRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserStatsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserStatsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Start = Start;
            inValue.Body.End = End;
            SmarterMail.Wrapper.MailUser.GetUserStatsResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserStats(inValue);
            return retVal.Body.GetUserStatsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserStatsResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserStatsAsync(SmarterMail.Wrapper.MailUser.GetUserStatsRequest request) {
            return base.Channel.GetUserStatsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserStatsResponse> GetUserStatsAsync(string AuthUserName, string AuthPassword, string EmailAddress, System.DateTime Start, System.DateTime End) {
            SmarterMail.Wrapper.MailUser.GetUserStatsRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserStatsRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserStatsRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.EmailAddress = EmailAddress;
            inValue.Body.Start = Start;
            inValue.Body.End = End;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserStatsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.AddUserGroupResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUserGroup(SmarterMail.Wrapper.MailUser.AddUserGroupRequest request) {
            return base.Channel.AddUserGroup(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult AddUserGroup(string AuthUserName, string AuthPassword, string DomainName, string UserGroupName, SmarterMail.Wrapper.MailUser.ArrayOfString UserNames) {
            SmarterMail.Wrapper.MailUser.AddUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.AddUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupName = UserGroupName;
            inValue.Body.UserNames = UserNames;
            SmarterMail.Wrapper.MailUser.AddUserGroupResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUserGroup(inValue);
            return retVal.Body.AddUserGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUserGroupResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.AddUserGroupAsync(SmarterMail.Wrapper.MailUser.AddUserGroupRequest request) {
            return base.Channel.AddUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.AddUserGroupResponse> AddUserGroupAsync(string AuthUserName, string AuthPassword, string DomainName, string UserGroupName, SmarterMail.Wrapper.MailUser.ArrayOfString UserNames) {
            SmarterMail.Wrapper.MailUser.AddUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.AddUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.AddUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupName = UserGroupName;
            inValue.Body.UserNames = UserNames;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).AddUserGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.RemoveUserGroupResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.RemoveUserGroup(SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest request) {
            return base.Channel.RemoveUserGroup(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult RemoveUserGroup(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID) {
            SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.RemoveUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            SmarterMail.Wrapper.MailUser.RemoveUserGroupResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).RemoveUserGroup(inValue);
            return retVal.Body.RemoveUserGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.RemoveUserGroupResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.RemoveUserGroupAsync(SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest request) {
            return base.Channel.RemoveUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.RemoveUserGroupResponse> RemoveUserGroupAsync(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID) {
            SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.RemoveUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.RemoveUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).RemoveUserGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.UpdateUserGroupResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserGroup(SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest request) {
            return base.Channel.UpdateUserGroup(request);
        }
        
        public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserGroup(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID, string UserGroupName, SmarterMail.Wrapper.MailUser.ArrayOfString UserNames) {
            SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            inValue.Body.UserGroupName = UserGroupName;
            inValue.Body.UserNames = UserNames;
            SmarterMail.Wrapper.MailUser.UpdateUserGroupResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserGroup(inValue);
            return retVal.Body.UpdateUserGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserGroupResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.UpdateUserGroupAsync(SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest request) {
            return base.Channel.UpdateUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.UpdateUserGroupResponse> UpdateUserGroupAsync(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID, string UserGroupName, SmarterMail.Wrapper.MailUser.ArrayOfString UserNames) {
            SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.UpdateUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.UpdateUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            inValue.Body.UserGroupName = UserGroupName;
            inValue.Body.UserNames = UserNames;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).UpdateUserGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserGroupResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroup(SmarterMail.Wrapper.MailUser.GetUserGroupRequest request) {
            return base.Channel.GetUserGroup(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserGroupInfoResult GetUserGroup(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID) {
            SmarterMail.Wrapper.MailUser.GetUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            SmarterMail.Wrapper.MailUser.GetUserGroupResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroup(inValue);
            return retVal.Body.GetUserGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroupAsync(SmarterMail.Wrapper.MailUser.GetUserGroupRequest request) {
            return base.Channel.GetUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupResponse> GetUserGroupAsync(string AuthUserName, string AuthPassword, string DomainName, string UserGroupID) {
            SmarterMail.Wrapper.MailUser.GetUserGroupRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserGroupID = UserGroupID;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserGroupsByUserResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroupsByUser(SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest request) {
            return base.Channel.GetUserGroupsByUser(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserGroupsResult GetUserGroupsByUser(string AuthUserName, string AuthPassword, string DomainName, string UserName, bool IncludeUserNames) {
            SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserName = UserName;
            inValue.Body.IncludeUserNames = IncludeUserNames;
            SmarterMail.Wrapper.MailUser.GetUserGroupsByUserResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroupsByUser(inValue);
            return retVal.Body.GetUserGroupsByUserResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupsByUserResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroupsByUserAsync(SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest request) {
            return base.Channel.GetUserGroupsByUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupsByUserResponse> GetUserGroupsByUserAsync(string AuthUserName, string AuthPassword, string DomainName, string UserName, bool IncludeUserNames) {
            SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupsByUserRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            inValue.Body.UserName = UserName;
            inValue.Body.IncludeUserNames = IncludeUserNames;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroupsByUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainResponse SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroupsByDomain(SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest request) {
            return base.Channel.GetUserGroupsByDomain(request);
        }
        
        public SmarterMail.Wrapper.MailUser.UserGroupsResult GetUserGroupsByDomain(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainResponse retVal = ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroupsByDomain(inValue);
            return retVal.Body.GetUserGroupsByDomainResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainResponse> SmarterMail.Wrapper.MailUser.svcUserAdminSoap.GetUserGroupsByDomainAsync(SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest request) {
            return base.Channel.GetUserGroupsByDomainAsync(request);
        }
        
        public System.Threading.Tasks.Task<SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainResponse> GetUserGroupsByDomainAsync(string AuthUserName, string AuthPassword, string DomainName) {
            SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest inValue = new SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequest();
            inValue.Body = new SmarterMail.Wrapper.MailUser.GetUserGroupsByDomainRequestBody();
            inValue.Body.AuthUserName = AuthUserName;
            inValue.Body.AuthPassword = AuthPassword;
            inValue.Body.DomainName = DomainName;
            return ((SmarterMail.Wrapper.MailUser.svcUserAdminSoap)(this)).GetUserGroupsByDomainAsync(inValue);
        }
    }
}
