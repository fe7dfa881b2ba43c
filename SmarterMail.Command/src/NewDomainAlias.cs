/*
 * Add-DomainAlias cmdlet: for each pipeline record it builds the server connection, fills the
 * default alias definition with the domain, alias and server, and writes the result of
 * DomainService.AddAlias to the pipeline. It takes the same parameters as Remove-DomainAlias and
 * differs only in the service call.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Add, "DomainAlias")]
    public class NewDomainAlias : Cmdlet
    {
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerIp { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminLogin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminPassword { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainAliasName { get; set; }

        protected override void ProcessRecord()
        {
            ServerDefinition server = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);
            // Fields not set below keep the values from Get.
            DomainAliasDefinition domainAliasDefinition = DefaultDomainAliasDefinitionService.Get();
            domainAliasDefinition.DomainName = mailDomainName;
            domainAliasDefinition.AliasName = mailDomainAliasName;
            domainAliasDefinition.Server = server;

            WriteObject(DomainServiceInst.AddAlias(domainAliasDefinition));
        }

        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public DomainService DomainServiceInst => new DomainService();

        public DefaultDomainAliasDefinitionService DefaultDomainAliasDefinitionService => new DefaultDomainAliasDefinitionService();
    }
}
