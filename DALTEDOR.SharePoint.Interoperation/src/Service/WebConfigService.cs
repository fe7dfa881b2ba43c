/*
 * Reads app settings and connection strings for a SharePoint web. It checks the running
 * application's own configuration first. If the key is absent there, it opens the root web.config
 * of the site whose name equals the web's web application name. Both methods return null when
 * neither source holds the key.
 */
using System.Web.Configuration;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebConfigService
    {
        public string GetAppParameterValue(SPWeb web, string key)
        {
            var result = WebConfigurationManager.AppSettings[key];
            if (result == null)
            {
                // The fallback is opened on every miss and is not cached. A key present in the
                // current configuration never reaches this branch, even if the root web.config
                // holds a different value.
                var config = WebConfigurationManager.OpenWebConfiguration("/", web.Site.WebApplication.Name);
                if (config.AppSettings.Settings[key] != null)
                    result = config.AppSettings.Settings[key].Value;
            }
            return result;
        }

        public string GetConnectionStringValue(SPWeb web, string key)
        {
            var connectionStringSettings = WebConfigurationManager.ConnectionStrings[key];
            if (connectionStringSettings == null)
            {
                // Same two-step lookup as GetAppParameterValue, but it returns the
                // ConnectionString text rather than the settings object.
                var config = WebConfigurationManager.OpenWebConfiguration("/", web.Site.WebApplication.Name);
                if (config.ConnectionStrings.ConnectionStrings[key] != null)
                    return config.ConnectionStrings.ConnectionStrings[key].ConnectionString;

                return null;
            }

            return connectionStringSettings.ConnectionString;
        }
    }
}
