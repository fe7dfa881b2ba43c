/*
 * Activates and deactivates features by ID on a web or site collection; the string overloads parse
 * the ID with new Guid, which throws on a malformed string. Each Features.Add or Remove passes
 * force as true and is bracketed by AllowUnsafeUpdates on the target.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class FeatureService
    {
        public void Install(SPWeb web, Guid guid)
        {
            web.AllowUnsafeUpdates = true;
            // Force set to true lets activation go ahead even when the feature is already active.
            web.Features.Add(guid, true);
            web.AllowUnsafeUpdates = false;
        }

        public void Install(SPSite site, Guid guid)
        {
            site.AllowUnsafeUpdates = true;
            site.Features.Add(guid, true);
            site.AllowUnsafeUpdates = false;
        }

        public void Install(SPSite site, Guid guid, SPFeatureDefinitionScope featureScope)
        {
            site.AllowUnsafeUpdates = true;
            // featureScope tells Features.Add where to find the feature definition, such as the
            // farm or the site.
            site.Features.Add(guid, true, featureScope);
            site.AllowUnsafeUpdates = false;
        }

        public void Install(SPWeb web, string guidstr)
        {
            var guid = new Guid(guidstr);
            Install(web, guid);
        }

        public void Install(SPSite site, string guidstr)
        {
            var guid = new Guid(guidstr);
            Install(site, guid);
        }

        public void UnInstall(SPWeb web, Guid guid)
        {
            web.AllowUnsafeUpdates = true;
            web.Features.Remove(guid, true);
            web.AllowUnsafeUpdates = false;
        }

        public void UnInstall(SPSite site, Guid guid)
        {
            site.AllowUnsafeUpdates = true;
            site.Features.Remove(guid, true);
            site.AllowUnsafeUpdates = false;
        }

        public void UnInstall(SPWeb web, string guidstr)
        {
            var guid = new Guid(guidstr);
            UnInstall(web, guid);
        }

        /// <summary>
        /// A feature present in the web's collection counts as active; any exception while reading
        /// it is reported as inactive rather than rethrown.
        /// </summary>
        public bool IsActive(SPWeb web, Guid guid) {
            try
            {
                SPFeature feature = web.Features[guid];
                return feature != null;
            }
            catch {
                return false;
            }
        }
    }
}
