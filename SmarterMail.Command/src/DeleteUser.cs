/*
 * Remove-User cmdlet: for each pipeline record it combines the server address and admin
 * credentials with the domain and user name into a definition from
 * DefaultUserDefinitionService.Get, passes it to UserService.Delete and writes the returned value
 * to the pipeline.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Remove, "User")]
    public class DeleteUser : Cmdlet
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
        public string mailUserName { get; set; }

        protected override void ProcessRecord()
        {
            ServerDefinition server = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);
            // Any field not set below keeps the value the default definition came with.
            UserDefinition userDefinition = DefaultUserDefinitionServiceInst.Get();
            userDefinition.Server = server;
            userDefinition.DomainName = mailDomainName;
            userDefinition.UserName = mailUserName;

            WriteObject(UserServiceInst.Delete(userDefinition));
        }

        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public UserService UserServiceInst => new UserService();

        public DefaultUserDefinitionService DefaultUserDefinitionServiceInst => new DefaultUserDefinitionService();
    }
}
