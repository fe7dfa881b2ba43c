/*
 * Implements a PowerShell `Set-User` cmdlet that changes an existing mail user on a given server
 * by reading it, changing it and writing it back. The user is found with a default user definition
 * filled in with the server, domain name and user name, then loaded through `UserService.Get`.
 * Only the optional parameters the caller actually gave are copied onto that record before
 * `UserService.Update`, and the updated result is written to the pipeline.
 */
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

        /// <summary>
        /// Nullable, so leaving it out is different from passing false: `-IsDomainAdmin $false`
        /// clears the flag, while omitting it keeps the stored value.
        /// </summary>
        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public bool? IsDomainAdmin { get; set; }

        [Parameter(ValueFromPipeline = true, Mandatory = false)]
        public int? maxMailboxSize { get; set; }

        /// <summary>
        /// A new service is built on each read, so the `Get` and `Update` calls below run on
        /// separate instances.
        /// </summary>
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

            var userDefinition = DefaultUserDefinitionServiceInst.Get();
            userDefinition.Server = serverDefinition;
            userDefinition.DomainName = mailDomainName;
            userDefinition.UserName = mailUserName;

            // The record returned by `Get` replaces the template, so any field not overridden
            // below keeps its stored value instead of the default.
            userDefinition = UserServiceInst.Get(userDefinition);

            // Null and empty strings both count as not given, so this cmdlet cannot set a password
            // or name to an empty string.
            if (!String.IsNullOrEmpty(mailUserPassword))
                userDefinition.Password = mailUserPassword;

            if (!String.IsNullOrEmpty(mailUserFirstName))
                userDefinition.FirstName = mailUserFirstName;

            if (!String.IsNullOrEmpty(mailUserLastName))
                userDefinition.LastName = mailUserLastName;

            if (IsDomainAdmin != null)
                userDefinition.IsDomainAdmin = (bool)IsDomainAdmin;

            // The null check leaves the stored size alone when it is omitted, while an explicit 0
            // is still applied.
            if (maxMailboxSize != null)
                userDefinition.MaxMailboxSize = (int)maxMailboxSize;

            WriteObject(UserServiceInst.Update(userDefinition));
        }
    }
}
