namespace SmarterMail.Wrapper.MailUser {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MailUser.svcUserAdminSoap")]
    public interface svcUserAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/QueueMailBoxMigration", ReplyAction="*")]
        QueueMailBoxMigrationResponse QueueMailBoxMigration(QueueMailBoxMigrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/QueueMailBoxMigration", ReplyAction="*")]
        System.Threading.Tasks.Task<QueueMailBoxMigrationResponse> QueueMailBoxMigrationAsync(QueueMailBoxMigrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RemoveFromMigrationQueue", ReplyAction="*")]
        RemoveFromMigrationQueueResponse RemoveFromMigrationQueue(RemoveFromMigrationQueueRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RemoveFromMigrationQueue", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveFromMigrationQueueResponse> RemoveFromMigrationQueueAsync(RemoveFromMigrationQueueRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetMigrationStatus", ReplyAction="*")]
        GetMigrationStatusResponse GetMigrationStatus(GetMigrationStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetMigrationStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMigrationStatusResponse> GetMigrationStatusAsync(GetMigrationStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUser", ReplyAction="*")]
        AddUserResponse AddUser(AddUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUser", ReplyAction="*")]
        System.Threading.Tasks.Task<AddUserResponse> AddUserAsync(AddUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUser2", ReplyAction="*")]
        AddUser2Response AddUser2(AddUser2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUser2", ReplyAction="*")]
        System.Threading.Tasks.Task<AddUser2Response> AddUser2Async(AddUser2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuthenticateUser", ReplyAction="*")]
        AuthenticateUserResponse AuthenticateUser(AuthenticateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuthenticateUser", ReplyAction="*")]
        System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(AuthenticateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUser", ReplyAction="*")]
        UpdateUserResponse UpdateUser(UpdateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUser", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUser2", ReplyAction="*")]
        UpdateUser2Response UpdateUser2(UpdateUser2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUser2", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUser2Response> UpdateUser2Async(UpdateUser2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserForwardingInfo", ReplyAction="*")]
        UpdateUserForwardingInfoResponse UpdateUserForwardingInfo(UpdateUserForwardingInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserForwardingInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserForwardingInfoResponse> UpdateUserForwardingInfoAsync(UpdateUserForwardingInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserForwardingInfo2", ReplyAction="*")]
        UpdateUserForwardingInfo2Response UpdateUserForwardingInfo2(UpdateUserForwardingInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserForwardingInfo2", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserForwardingInfo2Response> UpdateUserForwardingInfo2Async(UpdateUserForwardingInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserAutoResponseInfo", ReplyAction="*")]
        UpdateUserAutoResponseInfoResponse UpdateUserAutoResponseInfo(UpdateUserAutoResponseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserAutoResponseInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserAutoResponseInfoResponse> UpdateUserAutoResponseInfoAsync(UpdateUserAutoResponseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserAutoResponseInfo2", ReplyAction="*")]
        UpdateUserAutoResponseInfo2Response UpdateUserAutoResponseInfo2(UpdateUserAutoResponseInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserAutoResponseInfo2", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserAutoResponseInfo2Response> UpdateUserAutoResponseInfo2Async(UpdateUserAutoResponseInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteUser", ReplyAction="*")]
        DeleteUserResponse DeleteUser(DeleteUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteUser", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(DeleteUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUser", ReplyAction="*")]
        GetUserResponse GetUser(GetUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUser", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserResponse> GetUserAsync(GetUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLastLoginTimes", ReplyAction="*")]
        GetLastLoginTimesResponse GetLastLoginTimes(GetLastLoginTimesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLastLoginTimes", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLastLoginTimesResponse> GetLastLoginTimesAsync(GetLastLoginTimesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedUserSettings", ReplyAction="*")]
        GetRequestedUserSettingsResponse GetRequestedUserSettings(GetRequestedUserSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRequestedUserSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetRequestedUserSettingsResponse> GetRequestedUserSettingsAsync(GetRequestedUserSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedUserSettings", ReplyAction="*")]
        SetRequestedUserSettingsResponse SetRequestedUserSettings(SetRequestedUserSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetRequestedUserSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<SetRequestedUserSettingsResponse> SetRequestedUserSettingsAsync(SetRequestedUserSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetInactiveUsers", ReplyAction="*")]
        GetInactiveUsersResponse GetInactiveUsers(GetInactiveUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetInactiveUsers", ReplyAction="*")]
        System.Threading.Tasks.Task<GetInactiveUsersResponse> GetInactiveUsersAsync(GetInactiveUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserForwardingInfo2", ReplyAction="*")]
        GetUserForwardingInfo2Response GetUserForwardingInfo2(GetUserForwardingInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserForwardingInfo2", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserForwardingInfo2Response> GetUserForwardingInfo2Async(GetUserForwardingInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserForwardingInfo", ReplyAction="*")]
        GetUserForwardingInfoResponse GetUserForwardingInfo(GetUserForwardingInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserForwardingInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserForwardingInfoResponse> GetUserForwardingInfoAsync(GetUserForwardingInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserAutoResponseInfo", ReplyAction="*")]
        GetUserAutoResponseInfoResponse GetUserAutoResponseInfo(GetUserAutoResponseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserAutoResponseInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserAutoResponseInfoResponse> GetUserAutoResponseInfoAsync(GetUserAutoResponseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserAutoResponseInfo2", ReplyAction="*")]
        GetUserAutoResponseInfo2Response GetUserAutoResponseInfo2(GetUserAutoResponseInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserAutoResponseInfo2", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserAutoResponseInfo2Response> GetUserAutoResponseInfo2Async(GetUserAutoResponseInfo2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserQuotas", ReplyAction="*")]
        GetUserQuotasResponse GetUserQuotas(GetUserQuotasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserQuotas", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserQuotasResponse> GetUserQuotasAsync(GetUserQuotasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUsers", ReplyAction="*")]
        GetUsersResponse GetUsers(GetUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUsers", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUsersResponse> GetUsersAsync(GetUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginValidated", ReplyAction="*")]
        LoginValidatedResponse LoginValidated(LoginValidatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginValidated", ReplyAction="*")]
        System.Threading.Tasks.Task<LoginValidatedResponse> LoginValidatedAsync(LoginValidatedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddRSSFeed", ReplyAction="*")]
        AddRSSFeedResponse AddRSSFeed(AddRSSFeedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddRSSFeed", ReplyAction="*")]
        System.Threading.Tasks.Task<AddRSSFeedResponse> AddRSSFeedAsync(AddRSSFeedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ToggleActiveSync", ReplyAction="*")]
        ToggleActiveSyncResponse ToggleActiveSync(ToggleActiveSyncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ToggleActiveSync", ReplyAction="*")]
        System.Threading.Tasks.Task<ToggleActiveSyncResponse> ToggleActiveSyncAsync(ToggleActiveSyncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IsUserEnabledForActiveSync", ReplyAction="*")]
        IsUserEnabledForActiveSyncResponse IsUserEnabledForActiveSync(IsUserEnabledForActiveSyncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IsUserEnabledForActiveSync", ReplyAction="*")]
        System.Threading.Tasks.Task<IsUserEnabledForActiveSyncResponse> IsUserEnabledForActiveSyncAsync(IsUserEnabledForActiveSyncRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ListRSSFeeds", ReplyAction="*")]
        ListRSSFeedsResponse ListRSSFeeds(ListRSSFeedsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ListRSSFeeds", ReplyAction="*")]
        System.Threading.Tasks.Task<ListRSSFeedsResponse> ListRSSFeedsAsync(ListRSSFeedsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteRSSFeed", ReplyAction="*")]
        DeleteRSSFeedResponse DeleteRSSFeed(DeleteRSSFeedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeleteRSSFeed", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteRSSFeedResponse> DeleteRSSFeedAsync(DeleteRSSFeedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserStats", ReplyAction="*")]
        GetUserStatsResponse GetUserStats(GetUserStatsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserStats", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserStatsResponse> GetUserStatsAsync(GetUserStatsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUserGroup", ReplyAction="*")]
        AddUserGroupResponse AddUserGroup(AddUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AddUserGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<AddUserGroupResponse> AddUserGroupAsync(AddUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RemoveUserGroup", ReplyAction="*")]
        RemoveUserGroupResponse RemoveUserGroup(RemoveUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RemoveUserGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveUserGroupResponse> RemoveUserGroupAsync(RemoveUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserGroup", ReplyAction="*")]
        UpdateUserGroupResponse UpdateUserGroup(UpdateUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateUserGroupResponse> UpdateUserGroupAsync(UpdateUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroup", ReplyAction="*")]
        GetUserGroupResponse GetUserGroup(GetUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroupsByUser", ReplyAction="*")]
        GetUserGroupsByUserResponse GetUserGroupsByUser(GetUserGroupsByUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroupsByUser", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserGroupsByUserResponse> GetUserGroupsByUserAsync(GetUserGroupsByUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroupsByDomain", ReplyAction="*")]
        GetUserGroupsByDomainResponse GetUserGroupsByDomain(GetUserGroupsByDomainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserGroupsByDomain", ReplyAction="*")]
        System.Threading.Tasks.Task<GetUserGroupsByDomainResponse> GetUserGroupsByDomainAsync(GetUserGroupsByDomainRequest request);
    }
}
