/*
 * Holds the URL templates for the mail server's domain, user and domain alias admin services.
 */
namespace SmarterMail.Wrapper
{
    public static class ServiceConstants
    {
        public static class URL
        {
            /// <summary>
            /// The server IP address is filled into {0} to form the host part of each URL. The
            /// scheme and port 9998 are fixed.
            /// </summary>
            private const string BASE_SERVICE_URL = "http://{0}:9998/Services/";

            public const string DOMAIN_ADMIN_SERVICE_URL = BASE_SERVICE_URL + "svcDomainAdmin.asmx";
            public const string USER_ADMIN_SERVICE_URL = BASE_SERVICE_URL + "svcUserAdmin.asmx";
            public const string DOMAIN_ALIAS_ADMIN_SERVICE_URL = BASE_SERVICE_URL + "svcDomainAliasAdmin.asmx";
        }
    }
}
