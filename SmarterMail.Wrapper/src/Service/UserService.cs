/*
 * Creates, deletes, updates and reads mail users through the svcUserAdmin SOAP client, always
 * signing in with the admin login and password of userDefinition.Server. Each public method builds
 * an endpoint from USER_ADMIN_SERVICE_URL and the server's IpAddress, opens a client over a plain
 * BasicHttpBinding and hands it to a protected virtual overload of the same name, so a subclass
 * can override the call itself or pass in a client of its own. Every overload checks the reply's
 * Result flag: on false it throws a plain Exception carrying the service's Message, on true it
 * returns that Message or, for Get, a new UserDefinition.
 */
using System;
using SmarterMail.Wrapper.Entity;
using SmarterMail.Wrapper.MailUser;
using SmarterMail.Wrapper.Util;


namespace SmarterMail.Wrapper.Service
{
    public class UserService
    {
        public virtual string Create(UserDefinition userDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.USER_ADMIN_SERVICE_URL, userDefinition.Server.IpAddress);
            // The using block disposes the client whether the inner call returns or throws.
            using (var userAdminSoapClient = new svcUserAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Create(userDefinition, userAdminSoapClient);
            }
        }

        protected virtual string Create(UserDefinition userDefinition, svcUserAdminSoapClient UserAdminSoapClient)
        {
            // Create and Delete name the user by UserName plus DomainName, while Update and Get
            // use EMailAddress, so callers must fill the fields that match the operation.
            var genericResult = UserAdminSoapClient.AddUser2(userDefinition.Server.AdminLogin, userDefinition.Server.AdminPassword, userDefinition.UserName, userDefinition.Password, userDefinition.DomainName, userDefinition.FirstName, userDefinition.LastName, userDefinition.IsDomainAdmin, userDefinition.MaxMailboxSize);
            // A failed call surfaces only as a general Exception whose text comes from the
            // service; callers cannot tell the failure kinds apart by exception type.
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }
       
        public virtual string Delete(UserDefinition userDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.USER_ADMIN_SERVICE_URL, userDefinition.Server.IpAddress);
            using (var userAdminSoapClient = new svcUserAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Delete(userDefinition, userAdminSoapClient);
            }
        }

        protected virtual string Delete(UserDefinition userDefinition, svcUserAdminSoapClient UserAdminSoapClient)
        {
            var genericResult = UserAdminSoapClient.DeleteUser(userDefinition.Server.AdminLogin, userDefinition.Server.AdminPassword, userDefinition.UserName, userDefinition.DomainName);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        public virtual string Update(UserDefinition userDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.USER_ADMIN_SERVICE_URL, userDefinition.Server.IpAddress);
            using (var userAdminSoapClient = new svcUserAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Update(userDefinition, userAdminSoapClient);
            }
        }

        protected virtual string Update(UserDefinition userDefinition, svcUserAdminSoapClient UserAdminSoapClient)
        {
            // Update sends FirstName, LastName, Password, IsDomainAdmin and MaxMailboxSize all at
            // once, so fields left empty in userDefinition are sent as they are.
            var genericResult = UserAdminSoapClient.UpdateUser2(userDefinition.Server.AdminLogin, userDefinition.Server.AdminPassword, userDefinition.EMailAddress, userDefinition.Password, userDefinition.FirstName, userDefinition.LastName, userDefinition.IsDomainAdmin, userDefinition.MaxMailboxSize);
            if (!genericResult.Result)
                throw new Exception(genericResult.Message);

            return genericResult.Message;
        }

        public virtual UserDefinition Get(UserDefinition userDefinition)
        {
            var endPointAddress = WebServiceHelper.CreateEndpointAddress(ServiceConstants.URL.USER_ADMIN_SERVICE_URL, userDefinition.Server.IpAddress);
            using (var UserAdminSoapClient = new svcUserAdminSoapClient(new System.ServiceModel.BasicHttpBinding(), endPointAddress))
            {
                return Get(userDefinition, UserAdminSoapClient);
            }
        }

        protected virtual UserDefinition Get(UserDefinition userDefinition, svcUserAdminSoapClient UserAdminSoapClient)
        {
            // The first call supplies password, names and the domain-admin flag; the mailbox size
            // is not taken from it and needs the second call below.
            var userInfoResult = UserAdminSoapClient.GetUser(userDefinition.Server.AdminLogin, userDefinition.Server.AdminPassword, userDefinition.EMailAddress);
            if (!userInfoResult.Result)
                throw new Exception(userInfoResult.Message);

            // Only the "maxsize" setting is requested, so the reply is expected to hold a single
            // entry.
            ArrayOfString keys = new ArrayOfString();            
            keys.Add("maxsize");
            var settingsRequestResult = UserAdminSoapClient.GetRequestedUserSettings(userDefinition.Server.AdminLogin, userDefinition.Server.AdminPassword, userDefinition.EMailAddress, keys);
            if (!settingsRequestResult.Result)
                throw new Exception(settingsRequestResult.Message);

            // Takes the first returned value and drops its first eight characters, the length of
            // "maxsize="; for example "maxsize=250" gives "250" and then MaxMailboxSize 250. An
            // empty settingValues or a shorter string throws here, and Int32.Parse throws on
            // anything that is not a whole number.
            string s = settingsRequestResult.settingValues[0];
            string maxSize = s.Substring("maxsize=".Length);

            // The result is a new object: Server, UserName and DomainName are copied from the
            // request, the rest comes from the service, and properties not listed here, such as
            // EMailAddress, are left unset.
            return new UserDefinition()
            {
                Server = userDefinition.Server,
                UserName = userDefinition.UserName,
                Password = userInfoResult.UserInfo.Password,
                DomainName = userDefinition.DomainName,
                FirstName = userInfoResult.UserInfo.FirstName,
                LastName = userInfoResult.UserInfo.LastName,
                IsDomainAdmin = userInfoResult.UserInfo.IsDomainAdmin,
                MaxMailboxSize = Int32.Parse(maxSize)
            };
        }
    }
}
