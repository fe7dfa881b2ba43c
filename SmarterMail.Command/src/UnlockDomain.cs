/*
 * Unlock-Domain cmdlet: for each pipeline record it builds the server connection, takes the
 * default domain definition, sets its name and server, and writes what DomainService.Enable
 * returns to the pipeline.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Unlock, "Domain")]
    public class UnlockDomain : Cmdlet
    {
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainName { get; set; }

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

            // Unlocking maps to Enable, the counterpart of Lock-Domain's Disable.
            WriteObject(DomainServiceInst.Enable(domainDefinition));
        }

        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public DomainService DomainServiceInst => new DomainService();

        public DefaultDomainDefinitionService DefaultDomainDefinitionServiceInst => new DefaultDomainDefinitionService();
    }
}
