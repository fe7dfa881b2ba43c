/*
 * Remove-Domain cmdlet: for each pipeline record it builds the server connection from the three
 * mandatory server parameters, starts from the definition DefaultDomainDefinitionService.Get
 * returns, sets the domain name and server, and writes whatever DomainService.Delete returns to
 * the pipeline.
 */
using System.Collections.Generic;
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Remove, "Domain")]
    public class DeleteDomain : Cmdlet
    {
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerIp { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminLogin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminPassword { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public bool? mailDeleteFiles { get; set; }

        protected override void ProcessRecord()
        {
            ServerDefinition server = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);
            DomainDefinition domainDefinition = DefaultDomainDefinitionServiceInst.Get();
            domainDefinition.Name = mailDomainName;
            domainDefinition.Server = server;
            // Only a supplied value overrides the default, so leaving mailDeleteFiles out keeps
            // the DeleteFilesAfterDeleteDomain value the default definition carries.
            if (mailDeleteFiles.HasValue) domainDefinition.DeleteFilesAfterDeleteDomain = mailDeleteFiles.Value;

            WriteObject(DomainServiceInst.Delete(domainDefinition));
        }

        /// <summary>
        /// Each access creates a new service instance, so nothing is shared between records.
        /// </summary>
        public DomainService DomainServiceInst => new DomainService();

        public DefaultDomainDefinitionService DefaultDomainDefinitionServiceInst => new DefaultDomainDefinitionService();
    }
}
