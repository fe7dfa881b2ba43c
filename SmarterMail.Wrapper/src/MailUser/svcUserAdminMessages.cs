// Message contracts of the svcUserAdmin web service operations that svcUserAdminSoapClient.cs calls,
// in the form svcutil gives them (Request/Response with their Body), written from the client's
// convenience methods: one Body field per parameter, in the order the client sets them.
namespace SmarterMail.Wrapper.MailUser {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class QueueMailBoxMigrationResponse { [MessageBodyMember(Name="QueueMailBoxMigrationResponse", Namespace="http://tempuri.org/", Order=0)] public QueueMailBoxMigrationResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class QueueMailBoxMigrationResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.RequestStatusResult QueueMailBoxMigrationResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetMigrationStatusRequest { [MessageBodyMember(Name="GetMigrationStatus", Namespace="http://tempuri.org/", Order=0)] public GetMigrationStatusRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetMigrationStatusRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddUserRequest { [MessageBodyMember(Name="AddUser", Namespace="http://tempuri.org/", Order=0)] public AddUserRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddUserResponse { [MessageBodyMember(Name="AddUserResponse", Namespace="http://tempuri.org/", Order=0)] public AddUserResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult AddUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddUser2Response { [MessageBodyMember(Name="AddUser2Response", Namespace="http://tempuri.org/", Order=0)] public AddUser2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AuthenticateUserRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string UserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=2)] public string Password; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AuthenticateUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult AuthenticateUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserRequest { [MessageBodyMember(Name="UpdateUser", Namespace="http://tempuri.org/", Order=0)] public UpdateUserRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserResponse { [MessageBodyMember(Name="UpdateUserResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateUserResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public string NewPassword;
        [DataMember(EmitDefaultValue=false, Order=4)] public string NewFirstName;
        [DataMember(EmitDefaultValue=false, Order=5)] public string NewLastName;
        [DataMember(Order=6)] public bool IsDomainAdmin; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUser2Request { [MessageBodyMember(Name="UpdateUser2", Namespace="http://tempuri.org/", Order=0)] public UpdateUser2RequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUser2Response { [MessageBodyMember(Name="UpdateUser2Response", Namespace="http://tempuri.org/", Order=0)] public UpdateUser2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUser2RequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public string NewPassword;
        [DataMember(EmitDefaultValue=false, Order=4)] public string NewFirstName;
        [DataMember(EmitDefaultValue=false, Order=5)] public string NewLastName;
        [DataMember(Order=6)] public bool IsDomainAdmin;
        [DataMember(Order=7)] public int maxMailboxSize; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUser2ResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUser2Result; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserForwardingInfoRequest { [MessageBodyMember(Name="UpdateUserForwardingInfo", Namespace="http://tempuri.org/", Order=0)] public UpdateUserForwardingInfoRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserForwardingInfoResponse { [MessageBodyMember(Name="UpdateUserForwardingInfoResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateUserForwardingInfoResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserForwardingInfoRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool DeleteOnForward;
        [DataMember(EmitDefaultValue=false, Order=4)] public string ForwardingAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserForwardingInfoResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserForwardingInfoResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserForwardingInfo2Request { [MessageBodyMember(Name="UpdateUserForwardingInfo2", Namespace="http://tempuri.org/", Order=0)] public UpdateUserForwardingInfo2RequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserForwardingInfo2Response { [MessageBodyMember(Name="UpdateUserForwardingInfo2Response", Namespace="http://tempuri.org/", Order=0)] public UpdateUserForwardingInfo2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserForwardingInfo2RequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool DeleteOnForward;
        [DataMember(EmitDefaultValue=false, Order=4)] public SmarterMail.Wrapper.MailUser.ArrayOfString ForwardingAddresses; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserForwardingInfo2ResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserForwardingInfo2Result; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserAutoResponseInfoRequest { [MessageBodyMember(Name="UpdateUserAutoResponseInfo", Namespace="http://tempuri.org/", Order=0)] public UpdateUserAutoResponseInfoRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserAutoResponseInfoResponse { [MessageBodyMember(Name="UpdateUserAutoResponseInfoResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateUserAutoResponseInfoResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserAutoResponseInfoRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool Enabled;
        [DataMember(EmitDefaultValue=false, Order=4)] public string Subject;
        [DataMember(EmitDefaultValue=false, Order=5)] public string Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserAutoResponseInfoResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserAutoResponseInfoResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserAutoResponseInfo2Request { [MessageBodyMember(Name="UpdateUserAutoResponseInfo2", Namespace="http://tempuri.org/", Order=0)] public UpdateUserAutoResponseInfo2RequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserAutoResponseInfo2Response { [MessageBodyMember(Name="UpdateUserAutoResponseInfo2Response", Namespace="http://tempuri.org/", Order=0)] public UpdateUserAutoResponseInfo2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserAutoResponseInfo2RequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool Enabled;
        [DataMember(EmitDefaultValue=false, Order=4)] public string Subject;
        [DataMember(EmitDefaultValue=false, Order=5)] public string Body;
        [DataMember(Order=6)] public System.DateTime StartDateUTC;
        [DataMember(Order=7)] public System.DateTime EndDateUTC; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserAutoResponseInfo2ResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserAutoResponseInfo2Result; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteUserRequest { [MessageBodyMember(Name="DeleteUser", Namespace="http://tempuri.org/", Order=0)] public DeleteUserRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteUserResponse { [MessageBodyMember(Name="DeleteUserResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteUserResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteUserRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string Username;
        [DataMember(EmitDefaultValue=false, Order=3)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult DeleteUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserRequest { [MessageBodyMember(Name="GetUser", Namespace="http://tempuri.org/", Order=0)] public GetUserRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserResponse { [MessageBodyMember(Name="GetUserResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserInfoResult GetUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetLastLoginTimesRequest { [MessageBodyMember(Name="GetLastLoginTimes", Namespace="http://tempuri.org/", Order=0)] public GetLastLoginTimesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetLastLoginTimesResponse { [MessageBodyMember(Name="GetLastLoginTimesResponse", Namespace="http://tempuri.org/", Order=0)] public GetLastLoginTimesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetLastLoginTimesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public System.Nullable<System.DateTime> DateStart;
        [DataMember(Order=4)] public System.Nullable<System.DateTime> DateEnd; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetLastLoginTimesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.LastLoginInfoResult GetLastLoginTimesResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedUserSettingsRequest { [MessageBodyMember(Name="GetRequestedUserSettings", Namespace="http://tempuri.org/", Order=0)] public GetRequestedUserSettingsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedUserSettingsResponse { [MessageBodyMember(Name="GetRequestedUserSettingsResponse", Namespace="http://tempuri.org/", Order=0)] public GetRequestedUserSettingsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedUserSettingsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailUser.ArrayOfString requestedSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedUserSettingsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.SettingsRequestResult GetRequestedUserSettingsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedUserSettingsRequest { [MessageBodyMember(Name="SetRequestedUserSettings", Namespace="http://tempuri.org/", Order=0)] public SetRequestedUserSettingsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedUserSettingsResponse { [MessageBodyMember(Name="SetRequestedUserSettingsResponse", Namespace="http://tempuri.org/", Order=0)] public SetRequestedUserSettingsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedUserSettingsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailUser.ArrayOfString newSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedUserSettingsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult SetRequestedUserSettingsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetInactiveUsersRequest { [MessageBodyMember(Name="GetInactiveUsers", Namespace="http://tempuri.org/", Order=0)] public GetInactiveUsersRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetInactiveUsersResponse { [MessageBodyMember(Name="GetInactiveUsersResponse", Namespace="http://tempuri.org/", Order=0)] public GetInactiveUsersResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetInactiveUsersRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public System.DateTime date; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetInactiveUsersResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.InactiveUserResult GetInactiveUsersResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserForwardingInfo2Request { [MessageBodyMember(Name="GetUserForwardingInfo2", Namespace="http://tempuri.org/", Order=0)] public GetUserForwardingInfo2RequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserForwardingInfo2Response { [MessageBodyMember(Name="GetUserForwardingInfo2Response", Namespace="http://tempuri.org/", Order=0)] public GetUserForwardingInfo2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserForwardingInfo2RequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserForwardingInfo2ResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserForwardingInfoResult2 GetUserForwardingInfo2Result; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserForwardingInfoRequest { [MessageBodyMember(Name="GetUserForwardingInfo", Namespace="http://tempuri.org/", Order=0)] public GetUserForwardingInfoRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserForwardingInfoResponse { [MessageBodyMember(Name="GetUserForwardingInfoResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserForwardingInfoResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserForwardingInfoRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserForwardingInfoResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserForwardingInfoResult GetUserForwardingInfoResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserAutoResponseInfoRequest { [MessageBodyMember(Name="GetUserAutoResponseInfo", Namespace="http://tempuri.org/", Order=0)] public GetUserAutoResponseInfoRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserAutoResponseInfoResponse { [MessageBodyMember(Name="GetUserAutoResponseInfoResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserAutoResponseInfoResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserAutoResponseInfoRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserAutoResponseInfoResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserAutoResponseResult GetUserAutoResponseInfoResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserAutoResponseInfo2Request { [MessageBodyMember(Name="GetUserAutoResponseInfo2", Namespace="http://tempuri.org/", Order=0)] public GetUserAutoResponseInfo2RequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserAutoResponseInfo2Response { [MessageBodyMember(Name="GetUserAutoResponseInfo2Response", Namespace="http://tempuri.org/", Order=0)] public GetUserAutoResponseInfo2ResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserAutoResponseInfo2RequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserAutoResponseInfo2ResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserAutoResponseResult GetUserAutoResponseInfo2Result; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserQuotasRequest { [MessageBodyMember(Name="GetUserQuotas", Namespace="http://tempuri.org/", Order=0)] public GetUserQuotasRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserQuotasResponse { [MessageBodyMember(Name="GetUserQuotasResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserQuotasResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserQuotasRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserQuotasResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.QuotaInfoListResult GetUserQuotasResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUsersRequest { [MessageBodyMember(Name="GetUsers", Namespace="http://tempuri.org/", Order=0)] public GetUsersRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUsersResponse { [MessageBodyMember(Name="GetUsersResponse", Namespace="http://tempuri.org/", Order=0)] public GetUsersResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUsersRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUsersResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserInfoListResult GetUsersResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class LoginValidatedRequest { [MessageBodyMember(Name="LoginValidated", Namespace="http://tempuri.org/", Order=0)] public LoginValidatedRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class LoginValidatedResponse { [MessageBodyMember(Name="LoginValidatedResponse", Namespace="http://tempuri.org/", Order=0)] public LoginValidatedResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class LoginValidatedRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string Username;
        [DataMember(EmitDefaultValue=false, Order=1)] public string Password; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class LoginValidatedResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.LoginResult LoginValidatedResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddRSSFeedRequest { [MessageBodyMember(Name="AddRSSFeed", Namespace="http://tempuri.org/", Order=0)] public AddRSSFeedRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddRSSFeedResponse { [MessageBodyMember(Name="AddRSSFeedResponse", Namespace="http://tempuri.org/", Order=0)] public AddRSSFeedResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddRSSFeedRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public string rssUrl;
        [DataMember(EmitDefaultValue=false, Order=4)] public string rssName;
        [DataMember(EmitDefaultValue=false, Order=5)] public string rssFolder; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddRSSFeedResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult AddRSSFeedResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ToggleActiveSyncRequest { [MessageBodyMember(Name="ToggleActiveSync", Namespace="http://tempuri.org/", Order=0)] public ToggleActiveSyncRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ToggleActiveSyncResponse { [MessageBodyMember(Name="ToggleActiveSyncResponse", Namespace="http://tempuri.org/", Order=0)] public ToggleActiveSyncResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ToggleActiveSyncRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool Enabled; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ToggleActiveSyncResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult ToggleActiveSyncResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class IsUserEnabledForActiveSyncRequest { [MessageBodyMember(Name="IsUserEnabledForActiveSync", Namespace="http://tempuri.org/", Order=0)] public IsUserEnabledForActiveSyncRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class IsUserEnabledForActiveSyncResponse { [MessageBodyMember(Name="IsUserEnabledForActiveSyncResponse", Namespace="http://tempuri.org/", Order=0)] public IsUserEnabledForActiveSyncResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class IsUserEnabledForActiveSyncRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public bool Enabled; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class IsUserEnabledForActiveSyncResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.ActiveSyncEnabledResult IsUserEnabledForActiveSyncResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ListRSSFeedsRequest { [MessageBodyMember(Name="ListRSSFeeds", Namespace="http://tempuri.org/", Order=0)] public ListRSSFeedsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ListRSSFeedsResponse { [MessageBodyMember(Name="ListRSSFeedsResponse", Namespace="http://tempuri.org/", Order=0)] public ListRSSFeedsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ListRSSFeedsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ListRSSFeedsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.RSSFeedListResult ListRSSFeedsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteRSSFeedRequest { [MessageBodyMember(Name="DeleteRSSFeed", Namespace="http://tempuri.org/", Order=0)] public DeleteRSSFeedRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteRSSFeedResponse { [MessageBodyMember(Name="DeleteRSSFeedResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteRSSFeedResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteRSSFeedRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UID; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteRSSFeedResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult DeleteRSSFeedResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserStatsRequest { [MessageBodyMember(Name="GetUserStats", Namespace="http://tempuri.org/", Order=0)] public GetUserStatsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserStatsResponse { [MessageBodyMember(Name="GetUserStatsResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserStatsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserStatsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string EmailAddress;
        [DataMember(Order=3)] public System.DateTime Start;
        [DataMember(Order=4)] public System.DateTime End; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserStatsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.StatInfoResult GetUserStatsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddUserGroupRequest { [MessageBodyMember(Name="AddUserGroup", Namespace="http://tempuri.org/", Order=0)] public AddUserGroupRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddUserGroupResponse { [MessageBodyMember(Name="AddUserGroupResponse", Namespace="http://tempuri.org/", Order=0)] public AddUserGroupResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddUserGroupRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UserGroupName;
        [DataMember(EmitDefaultValue=false, Order=4)] public SmarterMail.Wrapper.MailUser.ArrayOfString UserNames; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddUserGroupResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult AddUserGroupResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class RemoveUserGroupRequest { [MessageBodyMember(Name="RemoveUserGroup", Namespace="http://tempuri.org/", Order=0)] public RemoveUserGroupRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class RemoveUserGroupResponse { [MessageBodyMember(Name="RemoveUserGroupResponse", Namespace="http://tempuri.org/", Order=0)] public RemoveUserGroupResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class RemoveUserGroupRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UserGroupID; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class RemoveUserGroupResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult RemoveUserGroupResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserGroupRequest { [MessageBodyMember(Name="UpdateUserGroup", Namespace="http://tempuri.org/", Order=0)] public UpdateUserGroupRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateUserGroupResponse { [MessageBodyMember(Name="UpdateUserGroupResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateUserGroupResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserGroupRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UserGroupID;
        [DataMember(EmitDefaultValue=false, Order=4)] public string UserGroupName;
        [DataMember(EmitDefaultValue=false, Order=5)] public SmarterMail.Wrapper.MailUser.ArrayOfString UserNames; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateUserGroupResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.GenericResult UpdateUserGroupResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupRequest { [MessageBodyMember(Name="GetUserGroup", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupResponse { [MessageBodyMember(Name="GetUserGroupResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UserGroupID; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserGroupInfoResult GetUserGroupResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupsByUserRequest { [MessageBodyMember(Name="GetUserGroupsByUser", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupsByUserRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupsByUserResponse { [MessageBodyMember(Name="GetUserGroupsByUserResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupsByUserResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupsByUserRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string UserName;
        [DataMember(Order=4)] public bool IncludeUserNames; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupsByUserResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserGroupsResult GetUserGroupsByUserResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupsByDomainRequest { [MessageBodyMember(Name="GetUserGroupsByDomain", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupsByDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetUserGroupsByDomainResponse { [MessageBodyMember(Name="GetUserGroupsByDomainResponse", Namespace="http://tempuri.org/", Order=0)] public GetUserGroupsByDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupsByDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetUserGroupsByDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailUser.UserGroupsResult GetUserGroupsByDomainResult; }
}
