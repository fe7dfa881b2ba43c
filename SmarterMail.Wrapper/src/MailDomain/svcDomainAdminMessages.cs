// Message contracts of the svcDomainAdmin web service operations that smDomains.cs calls,
// in the form svcutil gives them (Request/Response with their Body), written from the client's
// convenience methods: one Body field per parameter, in the order the client sets them.
namespace SmarterMail.Wrapper.MailDomain {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainRequest { [MessageBodyMember(Name="AddDomain", Namespace="http://tempuri.org/", Order=0)] public AddDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainResponse { [MessageBodyMember(Name="AddDomainResponse", Namespace="http://tempuri.org/", Order=0)] public AddDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string Path;
        [DataMember(EmitDefaultValue=false, Order=4)] public string PrimaryDomainAdminUserName;
        [DataMember(EmitDefaultValue=false, Order=5)] public string PrimaryDomainAdminPassword;
        [DataMember(EmitDefaultValue=false, Order=6)] public string PrimaryDomainAdminFirstName;
        [DataMember(EmitDefaultValue=false, Order=7)] public string PrimaryDomainAdminLastName;
        [DataMember(EmitDefaultValue=false, Order=8)] public string IP;
        [DataMember(Order=9)] public int ImapPort;
        [DataMember(Order=10)] public int PopPort;
        [DataMember(Order=11)] public int SmtpPort;
        [DataMember(Order=12)] public int MaxAliases;
        [DataMember(Order=13)] public int MaxDomainSizeInMB;
        [DataMember(Order=14)] public int MaxDomainUsers;
        [DataMember(Order=15)] public int MaxMailboxSizeInMB;
        [DataMember(Order=16)] public int MaxMessageSize;
        [DataMember(Order=17)] public int MaxRecipients;
        [DataMember(Order=18)] public int MaxDomainAliases;
        [DataMember(Order=19)] public int MaxLists;
        [DataMember(Order=20)] public bool ShowDomainAliasMenu;
        [DataMember(Order=21)] public bool ShowContentFilteringMenu;
        [DataMember(Order=22)] public bool ShowSpamMenu;
        [DataMember(Order=23)] public bool ShowStatsMenu;
        [DataMember(Order=24)] public bool RequireSmtpAuthentication;
        [DataMember(Order=25)] public bool ShowListMenu;
        [DataMember(EmitDefaultValue=false, Order=26)] public string ListCommandAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult AddDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainExRequest { [MessageBodyMember(Name="AddDomainEx", Namespace="http://tempuri.org/", Order=0)] public AddDomainExRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainExResponse { [MessageBodyMember(Name="AddDomainExResponse", Namespace="http://tempuri.org/", Order=0)] public AddDomainExResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainExRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string Path;
        [DataMember(EmitDefaultValue=false, Order=4)] public string PrimaryDomainAdminUserName;
        [DataMember(EmitDefaultValue=false, Order=5)] public string PrimaryDomainAdminPassword;
        [DataMember(EmitDefaultValue=false, Order=6)] public string PrimaryDomainAdminFirstName;
        [DataMember(EmitDefaultValue=false, Order=7)] public string PrimaryDomainAdminLastName;
        [DataMember(EmitDefaultValue=false, Order=8)] public string IP; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainExResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult AddDomainExResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateDomainNameAndPathRequest { [MessageBodyMember(Name="UpdateDomainNameAndPath", Namespace="http://tempuri.org/", Order=0)] public UpdateDomainNameAndPathRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateDomainNameAndPathResponse { [MessageBodyMember(Name="UpdateDomainNameAndPathResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateDomainNameAndPathResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateDomainNameAndPathRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string OldDomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string NewDomainName;
        [DataMember(EmitDefaultValue=false, Order=4)] public string NewDomainPath; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateDomainNameAndPathResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult UpdateDomainNameAndPathResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GenerateDomainKeysCertRequest { [MessageBodyMember(Name="GenerateDomainKeysCert", Namespace="http://tempuri.org/", Order=0)] public GenerateDomainKeysCertRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GenerateDomainKeysCertResponse { [MessageBodyMember(Name="GenerateDomainKeysCertResponse", Namespace="http://tempuri.org/", Order=0)] public GenerateDomainKeysCertResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GenerateDomainKeysCertRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(Order=3)] public int KeySize;
        [DataMember(EmitDefaultValue=false, Order=4)] public string selector; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GenerateDomainKeysCertResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainKeyResult GenerateDomainKeysCertResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainKeysCertRequest { [MessageBodyMember(Name="GetDomainKeysCert", Namespace="http://tempuri.org/", Order=0)] public GetDomainKeysCertRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainKeysCertResponse { [MessageBodyMember(Name="GetDomainKeysCertResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainKeysCertResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainKeysCertRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainKeysCertResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainKeyResult GetDomainKeysCertResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class RenameDomainRequest { [MessageBodyMember(Name="RenameDomain", Namespace="http://tempuri.org/", Order=0)] public RenameDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class RenameDomainResponse { [MessageBodyMember(Name="RenameDomainResponse", Namespace="http://tempuri.org/", Order=0)] public RenameDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class RenameDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string OldDomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string NewDomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class RenameDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult RenameDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ReloadDomainRequest { [MessageBodyMember(Name="ReloadDomain", Namespace="http://tempuri.org/", Order=0)] public ReloadDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class ReloadDomainResponse { [MessageBodyMember(Name="ReloadDomainResponse", Namespace="http://tempuri.org/", Order=0)] public ReloadDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ReloadDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class ReloadDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult ReloadDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateDomainRequest { [MessageBodyMember(Name="UpdateDomain", Namespace="http://tempuri.org/", Order=0)] public UpdateDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class UpdateDomainResponse { [MessageBodyMember(Name="UpdateDomainResponse", Namespace="http://tempuri.org/", Order=0)] public UpdateDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string ServerIP;
        [DataMember(Order=4)] public int ImapPort;
        [DataMember(Order=5)] public int PopPort;
        [DataMember(Order=6)] public int SmtpPort;
        [DataMember(Order=7)] public int MaxAliases;
        [DataMember(Order=8)] public int MaxDomainSizeInMB;
        [DataMember(Order=9)] public int MaxDomainUsers;
        [DataMember(Order=10)] public int MaxMailboxSizeInMB;
        [DataMember(Order=11)] public int MaxMessageSize;
        [DataMember(Order=12)] public int MaxRecipients;
        [DataMember(Order=13)] public int MaxDomainAliases;
        [DataMember(Order=14)] public int MaxLists;
        [DataMember(Order=15)] public bool ShowDomainAliasMenu;
        [DataMember(Order=16)] public bool ShowContentFilteringMenu;
        [DataMember(Order=17)] public bool ShowSpamMenu;
        [DataMember(Order=18)] public bool ShowStatsMenu;
        [DataMember(Order=19)] public bool RequireSmtpAuthentication;
        [DataMember(Order=20)] public bool ShowListMenu;
        [DataMember(EmitDefaultValue=false, Order=21)] public string ListCommandAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class UpdateDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult UpdateDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedDomainDefaultsRequest { [MessageBodyMember(Name="GetRequestedDomainDefaults", Namespace="http://tempuri.org/", Order=0)] public GetRequestedDomainDefaultsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedDomainDefaultsResponse { [MessageBodyMember(Name="GetRequestedDomainDefaultsResponse", Namespace="http://tempuri.org/", Order=0)] public GetRequestedDomainDefaultsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedDomainDefaultsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedDomainDefaultsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.SettingsRequestResult GetRequestedDomainDefaultsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedDomainSettingsRequest { [MessageBodyMember(Name="GetRequestedDomainSettings", Namespace="http://tempuri.org/", Order=0)] public GetRequestedDomainSettingsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetRequestedDomainSettingsResponse { [MessageBodyMember(Name="GetRequestedDomainSettingsResponse", Namespace="http://tempuri.org/", Order=0)] public GetRequestedDomainSettingsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedDomainSettingsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailDomain.ArrayOfString requestedSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetRequestedDomainSettingsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.SettingsRequestResult GetRequestedDomainSettingsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedDomainDefaultsRequest { [MessageBodyMember(Name="SetRequestedDomainDefaults", Namespace="http://tempuri.org/", Order=0)] public SetRequestedDomainDefaultsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedDomainDefaultsResponse { [MessageBodyMember(Name="SetRequestedDomainDefaultsResponse", Namespace="http://tempuri.org/", Order=0)] public SetRequestedDomainDefaultsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedDomainDefaultsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedDomainDefaultsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult SetRequestedDomainDefaultsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedDomainSettingsRequest { [MessageBodyMember(Name="SetRequestedDomainSettings", Namespace="http://tempuri.org/", Order=0)] public SetRequestedDomainSettingsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetRequestedDomainSettingsResponse { [MessageBodyMember(Name="SetRequestedDomainSettingsResponse", Namespace="http://tempuri.org/", Order=0)] public SetRequestedDomainSettingsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedDomainSettingsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailDomain.ArrayOfString newSettings; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetRequestedDomainSettingsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult SetRequestedDomainSettingsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainRequest { [MessageBodyMember(Name="DeleteDomain", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainResponse { [MessageBodyMember(Name="DeleteDomainResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(Order=3)] public bool DeleteFiles; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainsWithPropertiesRequest { [MessageBodyMember(Name="GetAllDomainsWithProperties", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainsWithPropertiesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainsWithPropertiesResponse { [MessageBodyMember(Name="GetAllDomainsWithPropertiesResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainsWithPropertiesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainsWithPropertiesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainsWithPropertiesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericPropertyResult GetAllDomainsWithPropertiesResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainsRequest { [MessageBodyMember(Name="GetAllDomains", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainsResponse { [MessageBodyMember(Name="GetAllDomainsResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainListResult GetAllDomainsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainCountsRequest { [MessageBodyMember(Name="GetDomainCounts", Namespace="http://tempuri.org/", Order=0)] public GetDomainCountsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainCountsResponse { [MessageBodyMember(Name="GetDomainCountsResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainCountsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainCountsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainCountsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainCountInfoResult GetDomainCountsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainAliasesWithPropertiesRequest { [MessageBodyMember(Name="GetAllDomainAliasesWithProperties", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainAliasesWithPropertiesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainAliasesWithPropertiesResponse { [MessageBodyMember(Name="GetAllDomainAliasesWithPropertiesResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainAliasesWithPropertiesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainAliasesWithPropertiesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainAliasesWithPropertiesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericPropertyResult GetAllDomainAliasesWithPropertiesResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainAliasesRequest { [MessageBodyMember(Name="GetAllDomainAliases", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainAliasesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainAliasesResponse { [MessageBodyMember(Name="GetAllDomainAliasesResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainAliasesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainAliasesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainAliasesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainAliasInfoResult GetAllDomainAliasesResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainUsersWithPropertiesRequest { [MessageBodyMember(Name="GetAllDomainUsersWithProperties", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainUsersWithPropertiesRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainUsersWithPropertiesResponse { [MessageBodyMember(Name="GetAllDomainUsersWithPropertiesResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainUsersWithPropertiesResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainUsersWithPropertiesRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailDomain.ArrayOfString PropertyKeys; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainUsersWithPropertiesResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainUserInfoWithPropertiesResult GetAllDomainUsersWithPropertiesResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainUsersRequest { [MessageBodyMember(Name="GetDomainUsers", Namespace="http://tempuri.org/", Order=0)] public GetDomainUsersRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainUsersResponse { [MessageBodyMember(Name="GetDomainUsersResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainUsersResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainUsersRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainUsersResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainUserInfoResult GetDomainUsersResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainStatisticsRequest { [MessageBodyMember(Name="GetDomainStatistics", Namespace="http://tempuri.org/", Order=0)] public GetDomainStatisticsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainStatisticsResponse { [MessageBodyMember(Name="GetDomainStatisticsResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainStatisticsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainStatisticsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(Order=3)] public System.DateTime StartDate;
        [DataMember(Order=4)] public System.DateTime EndDate; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainStatisticsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.StatInfoResult GetDomainStatisticsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainStatisticsRequest { [MessageBodyMember(Name="GetAllDomainStatistics", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainStatisticsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetAllDomainStatisticsResponse { [MessageBodyMember(Name="GetAllDomainStatisticsResponse", Namespace="http://tempuri.org/", Order=0)] public GetAllDomainStatisticsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainStatisticsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public System.DateTime StartDate;
        [DataMember(Order=3)] public System.DateTime EndDate; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetAllDomainStatisticsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.AllDomainStatResult GetAllDomainStatisticsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetPrimaryDomainAdminRequest { [MessageBodyMember(Name="GetPrimaryDomainAdmin", Namespace="http://tempuri.org/", Order=0)] public GetPrimaryDomainAdminRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetPrimaryDomainAdminResponse { [MessageBodyMember(Name="GetPrimaryDomainAdminResponse", Namespace="http://tempuri.org/", Order=0)] public GetPrimaryDomainAdminResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetPrimaryDomainAdminRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetPrimaryDomainAdminResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.PrimaryDomainAdminResult GetPrimaryDomainAdminResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetPrimaryDomainAdminRequest { [MessageBodyMember(Name="SetPrimaryDomainAdmin", Namespace="http://tempuri.org/", Order=0)] public SetPrimaryDomainAdminRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetPrimaryDomainAdminResponse { [MessageBodyMember(Name="SetPrimaryDomainAdminResponse", Namespace="http://tempuri.org/", Order=0)] public SetPrimaryDomainAdminResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetPrimaryDomainAdminRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string DomainName;
        [DataMember(EmitDefaultValue=false, Order=3)] public string AdminUserName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetPrimaryDomainAdminResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult SetPrimaryDomainAdminResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainDefaultsRequest { [MessageBodyMember(Name="GetDomainDefaults", Namespace="http://tempuri.org/", Order=0)] public GetDomainDefaultsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainDefaultsResponse { [MessageBodyMember(Name="GetDomainDefaultsResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainDefaultsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainDefaultsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainDefaultsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainSettingsResult GetDomainDefaultsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DisableDomainRequest { [MessageBodyMember(Name="DisableDomain", Namespace="http://tempuri.org/", Order=0)] public DisableDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DisableDomainResponse { [MessageBodyMember(Name="DisableDomainResponse", Namespace="http://tempuri.org/", Order=0)] public DisableDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DisableDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string domainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DisableDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult DisableDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class EnableDomainRequest { [MessageBodyMember(Name="EnableDomain", Namespace="http://tempuri.org/", Order=0)] public EnableDomainRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class EnableDomainResponse { [MessageBodyMember(Name="EnableDomainResponse", Namespace="http://tempuri.org/", Order=0)] public EnableDomainResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class EnableDomainRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string domainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class EnableDomainResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult EnableDomainResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainInfoRequest { [MessageBodyMember(Name="GetDomainInfo", Namespace="http://tempuri.org/", Order=0)] public GetDomainInfoRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainInfoResponse { [MessageBodyMember(Name="GetDomainInfoResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainInfoResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainInfoRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string domainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainInfoResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainInfoResult GetDomainInfoResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainSettingsRequest { [MessageBodyMember(Name="GetDomainSettings", Namespace="http://tempuri.org/", Order=0)] public GetDomainSettingsRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainSettingsResponse { [MessageBodyMember(Name="GetDomainSettingsResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainSettingsResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainSettingsRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string domainName; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainSettingsResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainSettingsResult GetDomainSettingsResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingRequest { [MessageBodyMember(Name="GetDomainForwarding", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingResponse { [MessageBodyMember(Name="GetDomainForwardingResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public bool includeDomains; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainForwardInfoResult GetDomainForwardingResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingBlockRequest { [MessageBodyMember(Name="GetDomainForwardingBlock", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingBlockRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingBlockResponse { [MessageBodyMember(Name="GetDomainForwardingBlockResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingBlockResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingBlockRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public int blockID; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingBlockResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainForwardBlockInfoResult GetDomainForwardingBlockResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingBlockByTargetAddressRequest { [MessageBodyMember(Name="GetDomainForwardingBlockByTargetAddress", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingBlockByTargetAddressRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class GetDomainForwardingBlockByTargetAddressResponse { [MessageBodyMember(Name="GetDomainForwardingBlockByTargetAddressResponse", Namespace="http://tempuri.org/", Order=0)] public GetDomainForwardingBlockByTargetAddressResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingBlockByTargetAddressRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string targetAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class GetDomainForwardingBlockByTargetAddressResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.DomainForwardBlockInfoResult GetDomainForwardingBlockByTargetAddressResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainForwardingBlockRequest { [MessageBodyMember(Name="SetDomainForwardingBlock", Namespace="http://tempuri.org/", Order=0)] public SetDomainForwardingBlockRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainForwardingBlockResponse { [MessageBodyMember(Name="SetDomainForwardingBlockResponse", Namespace="http://tempuri.org/", Order=0)] public SetDomainForwardingBlockResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainForwardingBlockRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public int blockID;
        [DataMember(EmitDefaultValue=false, Order=3)] public string targetAddress;
        [DataMember(EmitDefaultValue=false, Order=4)] public SmarterMail.Wrapper.MailDomain.ArrayOfString domains; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainForwardingBlockResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult SetDomainForwardingBlockResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainForwardingBlockByTargetAddressRequest { [MessageBodyMember(Name="SetDomainForwardingBlockByTargetAddress", Namespace="http://tempuri.org/", Order=0)] public SetDomainForwardingBlockByTargetAddressRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainForwardingBlockByTargetAddressResponse { [MessageBodyMember(Name="SetDomainForwardingBlockByTargetAddressResponse", Namespace="http://tempuri.org/", Order=0)] public SetDomainForwardingBlockByTargetAddressResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainForwardingBlockByTargetAddressRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string targetAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailDomain.ArrayOfString domains; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainForwardingBlockByTargetAddressResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult SetDomainForwardingBlockByTargetAddressResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainForwardingBlockRequest { [MessageBodyMember(Name="AddDomainForwardingBlock", Namespace="http://tempuri.org/", Order=0)] public AddDomainForwardingBlockRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class AddDomainForwardingBlockResponse { [MessageBodyMember(Name="AddDomainForwardingBlockResponse", Namespace="http://tempuri.org/", Order=0)] public AddDomainForwardingBlockResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainForwardingBlockRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string targetAddress;
        [DataMember(EmitDefaultValue=false, Order=3)] public SmarterMail.Wrapper.MailDomain.ArrayOfString domains; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class AddDomainForwardingBlockResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult AddDomainForwardingBlockResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainForwardingBlockRequest { [MessageBodyMember(Name="DeleteDomainForwardingBlock", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainForwardingBlockRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainForwardingBlockResponse { [MessageBodyMember(Name="DeleteDomainForwardingBlockResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainForwardingBlockResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainForwardingBlockRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(Order=2)] public int blockID; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainForwardingBlockResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomainForwardingBlockResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainForwardBlockByTargetAddressRequest { [MessageBodyMember(Name="DeleteDomainForwardBlockByTargetAddress", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainForwardBlockByTargetAddressRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class DeleteDomainForwardBlockByTargetAddressResponse { [MessageBodyMember(Name="DeleteDomainForwardBlockByTargetAddressResponse", Namespace="http://tempuri.org/", Order=0)] public DeleteDomainForwardBlockByTargetAddressResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainForwardBlockByTargetAddressRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public string targetAddress; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class DeleteDomainForwardBlockByTargetAddressResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.GenericResult DeleteDomainForwardBlockByTargetAddressResult; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainArchiveRuleRequest { [MessageBodyMember(Name="SetDomainArchiveRule", Namespace="http://tempuri.org/", Order=0)] public SetDomainArchiveRuleRequestBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), MessageContract(IsWrapped=false)]
    public class SetDomainArchiveRuleResponse { [MessageBodyMember(Name="SetDomainArchiveRuleResponse", Namespace="http://tempuri.org/", Order=0)] public SetDomainArchiveRuleResponseBody Body; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainArchiveRuleRequestBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public string AuthUserName;
        [DataMember(EmitDefaultValue=false, Order=1)] public string AuthPassword;
        [DataMember(EmitDefaultValue=false, Order=2)] public SmarterMail.Wrapper.MailDomain.ArrayOfString parameters; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DataContract(Namespace="http://tempuri.org/")]
    public class SetDomainArchiveRuleResponseBody {
        [DataMember(EmitDefaultValue=false, Order=0)] public SmarterMail.Wrapper.MailDomain.SettingsRequestResult SetDomainArchiveRuleResult; }
}
