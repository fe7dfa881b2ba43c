/*
 * Implements a PowerShell `New-Domain` cmdlet that creates a mail domain on a given server. For
 * each pipeline record it starts from the default domain definition, sets the name, size and
 * server connection, and passes the result to `DomainService.Create`. Whatever `Create` returns is
 * written to the pipeline.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.New, "Domain")]
    public class NewDomain : Cmdlet
    {
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailDomainName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public int mailDomainSpace { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerIp { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminLogin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailServerAdminPassword { get; set; }

        /// <summary>
        /// Each read builds a new service, so no service state carries between pipeline records.
        /// </summary>
        public DomainService DomainServiceInst
        {
            get
            {
                return new DomainService();
            }
        }

        public DefaultDomainDefinitionService DefaultDomainDefinitionServiceInst
        {
            get
            {
                return new DefaultDomainDefinitionService();
            }
        }

        protected override void ProcessRecord()
        {

            ServerDefinition serverDefinition = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);

            // Starting from the default definition keeps every field the cmdlet does not set at
            // its default value.
            var domain = DefaultDomainDefinitionServiceInst.Get();
            domain.Name = mailDomainName;
            domain.Size = mailDomainSpace;
            domain.Server = serverDefinition;

            WriteObject(DomainServiceInst.Create(domain));
        }
    }
}
