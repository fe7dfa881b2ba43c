// Message contracts of the svcDomainAliasAdmin web service operations that svcDomainAliasAdminSoapClient.cs calls,
// in the form svcutil gives them (Request/Response with their Body), written from the client's
// convenience methods: one Body field per parameter, in the order the client sets them.
namespace SmarterMail.Wrapper.MailDomainAlias {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainAliasWithoutMxCheckRequest { [MessageBodyMember(Name="AddDomainAliasWithoutMxCheck", Namespace="http://tempuri.org/", Order=0)] public AddDomainAliasWithoutMxCheckRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainAliasWithoutMxCheckResponse { [MessageBodyMember(Name="AddDomainAliasWithoutMxCheckResponse", Namespace="http://tempuri.org/", Order=0)] public AddDomainAliasWithoutMxCheckResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainAliasWithoutMxCheckRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string DomainAliasName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainAliasWithoutMxCheckResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public GenericResult AddDomainAliasWithoutMxCheckResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainAliasRequest { [MessageBodyMember(Name="AddDomainAlias", Namespace="http://tempuri.org/", Order=0)] public AddDomainAliasRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainAliasResponse { [MessageBodyMember(Name="AddDomainAliasResponse", Namespace="http://tempuri.org/", Order=0)] public AddDomainAliasResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainAliasRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string DomainAliasName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainAliasResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public GenericResult AddDomainAliasResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainAliasRequest { [MessageBodyMember(Name="DeleteDomainAlias", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainAliasRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainAliasResponse { [MessageBodyMember(Name="DeleteDomainAliasResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainAliasResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainAliasRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string DomainAliasName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainAliasResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public GenericResult DeleteDomainAliasResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAliasesRequest { [MessageBodyMember(Name="GetAliases", Namespace="http://tempuri.org/", Order=0)] public GetAliasesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAliasesResponse { [MessageBodyMember(Name="GetAliasesResponse", Namespace="http://tempuri.org/", Order=0)] public GetAliasesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAliasesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAliasesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public DomainAliasInfoListResult GetAliasesResult; }
}
