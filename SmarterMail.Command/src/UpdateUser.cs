using System;
using System.Management.Automation;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.Service;

namespace SmarterMail.Command
{
    [Cmdlet(VerbsCommon.Set, "User")]
    public class UpdateUser : Cmdlet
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

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public string mailUserPassword { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public string mailUserFirstName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public string mailUserLastName { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public bool? IsDomainAdmin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? maxMailboxSize { get; set; }

        public UserService UserServiceInst
        {
            get
            {
                return new UserService();
            }
        }

        public DefaultUserDefinitionService DefaultUserDefinitionServiceInst
        {
            get
            {
                return new DefaultUserDefinitionService();
            }
        }

        protected override void ProcessRecord()
        {
            ServerDefinition serverDefinition = new ServerDefinition(mailServerIp, mailServerAdminLogin, mailServerAdminPassword);

            var userDefaultDefinition = DefaultUserDefinitionServiceInst.Get();
            userDefaultDefinition.Server = serverDefinition;
            userDefaultDefinition.DomainName = mailDomainName;
            userDefaultDefinition.UserName = mailUserName;

            userDefaultDefinition = UserServiceInst.Get(userDefaultDefinition);

            if (!String.IsNullOrEmpty(mailUserPassword))
                userDefaultDefinition.Password = mailUserPassword;

            if (!String.IsNullOrEmpty(mailUserFirstName))
                userDefaultDefinition.FirstName = mailUserFirstName;

            if (!String.IsNullOrEmpty(mailUserLastName))
                userDefaultDefinition.LastName = mailUserLastName;

            if (IsDomainAdmin != null)
                userDefaultDefinition.IsDomainAdmin = (bool)IsDomainAdmin;

            if (maxMailboxSize != null)
                userDefaultDefinition.MaxMailboxSize = (int)maxMailboxSize;

            WriteObject(UserServiceInst.Update(userDefaultDefinition));
        }
    }
}
