/*
 * Settings for one mail domain together with the server connection. The cmdlets start from a
 * default instance, set Name and Server, override only the fields the caller supplies, and pass
 * the instance to DomainService; DeleteFilesAfterDeleteDomain is set only by Remove-Domain.
 */
namespace SmarterMail.Wrapper.Entity
{
    public class DomainDefinition
    {
        public ServerDefinition Server { get; set; }
        public string Name { get; set; }
        public int Size { get; set; }
        public string Path { get; set; }
        public string DomainAdminLogin { get; set; }
        public string DomainAdminPassword { get; set; }
        public int MaxDomainUsers { get; set; }
        public int MaxMailboxSizeInMB { get; set; }
        public int MaxMessageSize { get; set; }
        public int MaxRecipients { get; set; }
        public int MaxDomainAliases { get; set; }
        public int MaxLists { get; set; }
        public bool ShowDomainAliasMenu { get; set; }
        public bool ShowContentFilteringMenu { get; set; }
        public bool ShowSpamMenu { get; set; }
        public bool ShowStatsMenu { get; set; }
        public bool RequireSmtpAuthentication { get; set; }
        public bool ShowListMenu { get; set; }
        public bool DeleteFilesAfterDeleteDomain { get; set; }
    }
}
