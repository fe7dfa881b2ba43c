/*
 * New-User cmdlet: for each pipeline record it builds the server connection and starts from the
 * definition DefaultUserDefinitionService.Get returns. It sets the mandatory domain, user name and
 * password, applies the optional names, admin flag and mailbox size only when they are given, and
 * writes what UserService.Create returns to the pipeline.
 */
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.New, "User")]
    public class NewUser : Cmdlet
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

        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public string mailUserPassword { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public string mailUserFirstName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public string mailUserLastName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public bool? IsDomainAdmin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? maxMailboxSize { get; set; }

        protected override void ProcessRecord()
        {
            ServerDefinition server = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);
            // Every field this method leaves unset keeps the value the default definition came
            // with.
            UserDefinition userDefinition = DefaultUserDefinitionServiceInst.Get();
            userDefinition.Server = server;
            userDefinition.DomainName = mailDomainName;
            userDefinition.UserName = mailUserName;
            userDefinition.Password = mailUserPassword;

            // Null or empty names keep the default names, while IsDomainAdmin and maxMailboxSize
            // are checked only for null, so -maxMailboxSize 0 does set MaxMailboxSize to 0 but
            // -mailUserFirstName "" leaves FirstName alone.
            if (!string.IsNullOrEmpty(mailUserFirstName)) userDefinition.FirstName = mailUserFirstName;
            if (!string.IsNullOrEmpty(mailUserLastName)) userDefinition.LastName = mailUserLastName;
            if (IsDomainAdmin != null)  userDefinition.IsDomainAdmin = IsDomainAdmin.Value;
            if (maxMailboxSize != null) userDefinition.MaxMailboxSize = maxMailboxSize.Value;

            WriteObject(UserServiceInst.Create(userDefinition));
        }

        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public UserService UserServiceInst => new UserService();

        public DefaultUserDefinitionService DefaultUserDefinitionServiceInst => new DefaultUserDefinitionService();
    }
}
