// Data contracts of the svcUserAdmin web service that no file holds. SettingsRequestResult is read by
// UserService.Get (Result, Message, settingValues); the rest are only named by the operations.
namespace SmarterMail.Wrapper.MailUser {
    using System.Runtime.Serialization;

    [DataContract(Name="SettingsRequestResult", Namespace="http://tempuri.org/")]
    public class SettingsRequestResult : GenericResult {
        [DataMember(EmitDefaultValue=false, Order=3)] public ArrayOfString settingValues;
    }

    [DataContract(Namespace="http://tempuri.org/")] public class UserInfoListResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class LoginResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class StatInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class QuotaInfoListResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class UserForwardingInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class UserForwardingInfoResult2 { }
    [DataContract(Namespace="http://tempuri.org/")] public class UserAutoResponseResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class RSSFeedListResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class LastLoginInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class InactiveUserResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class ActiveSyncEnabledResult { }
}
