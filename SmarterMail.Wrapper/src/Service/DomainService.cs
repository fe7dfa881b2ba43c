/*
 * Creates, deletes, enables, disables and updates mail domains, and adds or removes domain
 * aliases, through the mail server's SOAP admin services. Each public method builds an endpoint
 * from the definition's server IP and the matching service URL. It then opens a basic HTTP client
 * in a using block and passes it to a protected overload of the same name. That overload sends the
 * server admin credentials with the request. It throws when the reply's Result flag is false and
 * otherwise returns the reply's message. Because the overloads are protected virtual, a subclass
 * can replace the remote call and still reuse the endpoint setup.
 */
using System;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.MailDomain;
using SmarterMail.Wrapper.MailDomainAlias;
using SmarterMail.Wrapper.Util;

namespace SmarterMail.Wrapper.Service
{
    public class DomainService
    {
        #region Domain
        public virtual string Create(DomainDefinition domainDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ADMIN_SERVICE_URL, domainDefinition.Server.IpAddress);
            // The using block disposes the client after the protected overload returns or throws,
            // so each call opens a fresh connection.
            using (var svcDomainAdminSoapClient = new svcDomainAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Create(domainDefinition, svcDomainAdminSoapClient);
            }
        }

        protected virtual string Create(DomainDefinition domainDefinition, svcDomainAdminSoapClient DomainAdminSoapClient)
        {
            // The domain folder argument is Path followed directly by Name. The empty strings and
            // zeros are fixed values in the argument order AddDomain expects, and all later values
            // come from the definition in that order. Reordering any of them shifts every
            // following argument.
            var genericResult = DomainAdminSoapClient.AddDomain(domainDefinition.Server.AdminLogin, domainDefinition.Server.AdminPassword, domainDefinition.Name, domainDefinition.Path + domainDefinition.Name, domainDefinition.DomainAdminLogin, domainDefinition.DomainAdminPassword, string.Empty, string.Empty, string.Empty, 0, 0, 0, 0, domainDefinition.Size, domainDefinition.MaxDomainUsers, domainDefinition.MaxMailboxSizeInMB, domainDefinition.MaxMessageSize, domainDefinition.MaxRecipients, domainDefinition.MaxDomainAliases, domainDefinition.MaxLists, domainDefinition.ShowDomainAliasMenu, domainDefinition.ShowContentFilteringMenu, domainDefinition.ShowSpamMenu, domainDefinition.ShowStatsMenu, domainDefinition.RequireSmtpAuthentication, domainDefinition.ShowListMenu, string.Empty);
            // A refusal from the server reaches the caller only as a plain Exception whose message
            // is the server's text. No result is returned in that case.
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            // On success the caller gets the server's message string, not a status value.
            return genericResult.Message;
        }

        public virtual string Delete(DomainDefinition domainDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ADMIN_SERVICE_URL, domainDefinition.Server.IpAddress);
            using (var svcDomainAdminSoapClient = new svcDomainAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Delete(domainDefinition, svcDomainAdminSoapClient);
            }
        }

        protected virtual string Delete(DomainDefinition domainDefinition, svcDomainAdminSoapClient DomainAdminSoapClient)
        {
            // Only the domain name and the file flag are sent besides the credentials. The
            // definition's limits and menu flags play no part here.
            var genericResult = DomainAdminSoapClient.DeleteDomain(domainDefinition.Server.AdminLogin, domainDefinition.Server.AdminPassword, domainDefinition.Name, domainDefinition.DeleteFilesAfterDeleteDomain);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }
        #endregion

        #region Alias

        public virtual string AddAlias(DomainAliasDefinition domainAliasDefinition)
        {
            // Aliases use the separate alias admin service URL, built with the server IP from the
            // alias definition itself.
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ALIAS_ADMIN_SERVICE_URL, domainAliasDefinition.Server.IpAddress);
            using (var domainAliasAdminSoapClient = new svcDomainAliasAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return AddAlias(domainAliasDefinition, domainAliasAdminSoapClient);
            }
        }

        protected virtual string AddAlias(DomainAliasDefinition domainAliasDefinition, svcDomainAliasAdminSoapClient domainAliasAdminSoapClient)
        {
			// The alias is attached to DomainName, so that domain must already exist on the server
			// for the call to succeed.
			var genericResult = domainAliasAdminSoapClient.AddDomainAlias(domainAliasDefinition.Server.AdminLogin, domainAliasDefinition.Server.AdminPassword, domainAliasDefinition.DomainName, domainAliasDefinition.AliasName);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        public virtual string DeleteAlias(DomainAliasDefinition domainAliasDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ALIAS_ADMIN_SERVICE_URL, domainAliasDefinition.Server.IpAddress);
            using (var domainAliasAdminSoapClient = new svcDomainAliasAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return DeleteAlias(domainAliasDefinition, domainAliasAdminSoapClient);
            }
        }

        protected virtual string DeleteAlias(DomainAliasDefinition domainAliasDefinition, svcDomainAliasAdminSoapClient domainAliasAdminSoapClient)
        {
            // Deletion names both the domain and the alias, so the same pair used to add the alias
            // removes it.
            var genericResult = domainAliasAdminSoapClient.DeleteDomainAlias(domainAliasDefinition.Server.AdminLogin, domainAliasDefinition.Server.AdminPassword, domainAliasDefinition.DomainName, domainAliasDefinition.AliasName);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        #endregion

        public virtual string Disable(DomainDefinition domainDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ADMIN_SERVICE_URL, domainDefinition.Server.IpAddress);
            using (var svcDomainAdminSoapClient = new svcDomainAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Disable(domainDefinition, svcDomainAdminSoapClient);
            }
        }

        protected virtual string Disable(DomainDefinition domainDefinition, svcDomainAdminSoapClient DomainAdminSoapClient)
        {
            // Disabling sends only the credentials and the domain name. Enable uses the same shape
            // against EnableDomain.
            var genericResult = DomainAdminSoapClient.DisableDomain(domainDefinition.Server.AdminLogin, domainDefinition.Server.AdminPassword, domainDefinition.Name);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        public virtual string Enable(DomainDefinition domainDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ADMIN_SERVICE_URL, domainDefinition.Server.IpAddress);
            using (var svcDomainAdminSoapClient = new svcDomainAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Enable(domainDefinition, svcDomainAdminSoapClient);
            }
        }

        protected virtual string Enable(DomainDefinition domainDefinition, svcDomainAdminSoapClient DomainAdminSoapClient)
        {
            var genericResult = DomainAdminSoapClient.EnableDomain(domainDefinition.Server.AdminLogin, domainDefinition.Server.AdminPassword, domainDefinition.Name);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        /// <summary>
        /// Updates an existing domain's limits and menu flags through the domain admin service.
        /// </summary>
        public virtual string Set(DomainDefinition domainDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.DOMAIN_ADMIN_SERVICE_URL, domainDefinition.Server.IpAddress);
            using (var svcDomainAdminSoapClient = new svcDomainAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Set(domainDefinition, svcDomainAdminSoapClient);
            }
        }

        protected virtual string Set(DomainDefinition domainDefinition, svcDomainAdminSoapClient DomainAdminSoapClient)
        {
            // Unlike Create, this call sends no folder path and no domain admin login or password.
            // The values from Size onward follow the same order as in Create, with
            // DeleteFilesAfterDeleteDomain again unused.
            var genericResult = DomainAdminSoapClient.UpdateDomain(domainDefinition.Server.AdminLogin, domainDefinition.Server.AdminPassword, domainDefinition.Name, string.Empty, 0, 0, 0, 0, domainDefinition.Size, domainDefinition.MaxDomainUsers, domainDefinition.MaxMailboxSizeInMB, domainDefinition.MaxMessageSize, domainDefinition.MaxRecipients, domainDefinition.MaxDomainAliases, domainDefinition.MaxLists, domainDefinition.ShowDomainAliasMenu, domainDefinition.ShowContentFilteringMenu, domainDefinition.ShowSpamMenu, domainDefinition.ShowStatsMenu, domainDefinition.RequireSmtpAuthentication, domainDefinition.ShowListMenu, string.Empty);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }
    }
}
