/*
 * Runs a callback against the same web reopened under the system account token, disposing the
 * elevated site and web once the callback returns or throws.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePoint.Interoperation
{
    public static class SPSecurityUtil
    {
        public static void RunAsSystemAccount(SPWeb web, Action<SPWeb> codeToRun)
        {
            using (var site = new SPSite(web.Site.ID, SPUserToken.SystemAccount))
            {
                using (SPWeb systemAccountWeb = site.OpenWeb(web.ID))
                {
                    codeToRun(systemAccountWeb);
                }
            }
        }
    }
}
