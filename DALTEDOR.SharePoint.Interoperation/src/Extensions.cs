/*
 * Extension helpers over SharePoint objects: comparing two user-field value collections by lookup
 * ID, expanding such a collection into distinct users with groups replaced by their members, and
 * listing a folder's files as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation
{
    /// <summary>
    /// Содержит методы-расширения для классов SharePoint
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Two nulls are equal and exactly one null is not; otherwise counts must match and the
        /// lookup ID sets must coincide, so order is ignored: {3,5} equals {5,3}, and {3,3,5}
        /// equals {3,5,5}.
        /// </summary>
        public static Boolean EqualsUserValueCollection(this SPFieldUserValueCollection userValues1, SPFieldUserValueCollection userValues2)
        {
            if (userValues1 == null && userValues2 != null)
                return false;
            if (userValues1 != null && userValues2 == null)
                return false;
            if (userValues1 == null && userValues2 == null)
                return true;
            if (userValues1.Count != userValues2.Count)
                return false;
            return userValues1.Select(e => e.LookupId).ToHashSet().SetEquals(userValues2.Select(e => e.LookupId));
        }

        public static SPUser[] GetUsers(this SPFieldUserValueCollection userValues, SPWeb web)
        {
            if (userValues == null || userValues.Count < 1)
                return new SPUser[] { };

            // Users are deduplicated by ID, so someone listed directly and through a group appears
            // once.
            var usrs = new HashSet<SPUser>(new CustomizedComparer<SPUser>((u1, u2) => u1.ID == u2.ID, user => user.ID));
            foreach (SPFieldUserValue userValue in userValues)
            {
                // A value without a user is treated as a site group with that lookup ID and
                // expanded to its members.
                if (userValue.User == null)
                {
                    usrs.AddRange(web.SiteGroups.GetByID(userValue.LookupId).Users.Cast<SPUser>());
                }
                else
                    usrs.Add(userValue.User);
            }
            return usrs.ToArray();
        }

        public static SPFile[] GetFiles(this SPFolder folder) {
            var files = folder.Files.OfType<SPFile>().ToArray();
            return files;
        }
        
    }
}
