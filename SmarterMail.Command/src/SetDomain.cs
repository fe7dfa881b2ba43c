/*
 * Set-Domain cmdlet: for each pipeline record it builds the server connection, takes the default
 * domain definition, sets the name and server, overrides only the limits the caller supplied, and
 * writes what DomainService.Set returns to the pipeline.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Set, "Domain")]
    public class SetDomain : Cmdlet
    {
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? mailDomainSpace { get; set; }
        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? mailDomainMaxMessageSize { get; set; }
        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? mailDomainMaxUsers { get; set; }
        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? mailDomainMaxDomainAliases { get; set; }
        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? mailDomainMaxMailboxSizeInMB { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerIp { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminLogin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminPassword { get; set; }

        protected override void ProcessRecord()
        {
            ServerDefinition server = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);
            DomainDefinition domainDefinition = DefaultDomainDefinitionServiceInst.Get();
            domainDefinition.Name = mailDomainName;
            domainDefinition.Server = server;

            // Parameter names do not all match field names: mailDomainSpace goes to Size,
            // mailDomainMaxUsers to MaxDomainUsers and mailDomainMaxDomainAliases to
            // MaxDomainAliases. A null leaves the value from Get, so passing only
            // -mailDomainMaxUsers 50 sets MaxDomainUsers to 50 and keeps every other limit at its
            // default.
            if (mailDomainSpace != null) domainDefinition.Size = mailDomainSpace.Value;
            if (mailDomainMaxMessageSize != null) domainDefinition.MaxMessageSize = mailDomainMaxMessageSize.Value;
            if (mailDomainMaxUsers != null) domainDefinition.MaxDomainUsers = mailDomainMaxUsers.Value;
            if (mailDomainMaxDomainAliases != null) domainDefinition.MaxDomainAliases = mailDomainMaxDomainAliases.Value;
            if (mailDomainMaxMailboxSizeInMB != null) domainDefinition.MaxMailboxSizeInMB = mailDomainMaxMailboxSizeInMB.Value;

            WriteObject(DomainServiceInst.Set(domainDefinition));
        }

        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public DomainService DomainServiceInst => new DomainService();

        public DefaultDomainDefinitionService DefaultDomainDefinitionServiceInst => new DefaultDomainDefinitionService();
    }
}
