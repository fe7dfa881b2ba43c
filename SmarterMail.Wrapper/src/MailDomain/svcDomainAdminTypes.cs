// Data contracts of the svcDomainAdmin web service that no file holds. GenericResult and ArrayOfString are the
// same types of the same web services as the MailUser ones and take their members; the rest are only named by
// the operations (nothing reads them).
namespace SmarterMail.Wrapper.MailDomain {
    using System.Runtime.Serialization;

    [DataContract(Name="GenericResult", Namespace="http://tempuri.org/")]
    public class GenericResult : SmarterMail.Wrapper.MailUser.GenericResult { }

    [CollectionDataContract(Name="ArrayOfString", Namespace="http://tempuri.org/", ItemName="string")]
    public class ArrayOfString : SmarterMail.Wrapper.MailUser.ArrayOfString { }

    [DataContract(Namespace="http://tempuri.org/")] public class APIFaultException { }
    [DataContract(Namespace="http://tempuri.org/")] public class SettingsRequestResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainListResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainUserInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainUserInfoWithPropertiesResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class StatInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class AllDomainStatResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainCountInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainKeyResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class GenericPropertyResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainAliasInfoResult { }
    [DataContract(Namespace="http://tempuri.org/")] public class DomainForwardBlockInfoResult { }
}
