// Data contracts of the svcDomainAliasAdmin web service that no file holds. GenericResult is the same type of the
// same web services as the MailUser one and takes its members; DomainAliasInfoListResult is only named by GetAliases.
namespace SmarterMail.Wrapper.MailDomainAlias {
    using System.Runtime.Serialization;

    [DataContract(Name="GenericResult", Namespace="http://tempuri.org/")]
    public class GenericResult : SmarterMail.Wrapper.MailUser.GenericResult { }

    [DataContract(Namespace="http://tempuri.org/")] public class DomainAliasInfoListResult { }
}
