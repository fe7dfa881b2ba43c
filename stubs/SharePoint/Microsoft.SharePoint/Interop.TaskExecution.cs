// Stand-in for the members of Microsoft.SharePoint that task execution (Daltedor.TaskExecution.*) calls: SPBasePermissions and
// SPList.DoesUserHavePermissions (the rights of the roles the user, or a group the user is in, holds on the list or on
// what it inherits from; a site admin has all), SPUser.RegionalSettings (null: the user follows the web's settings) with
// SPTimeZone.Information (the machine's zone, as SPTimeZone converts with it), the parameterless SPFieldUserValue,
// SPWeb.GetFile of a URL in a subweb, and the Editor SharePoint stamps on an item each time it is saved.
using System;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    [Flags]
    public enum SPBasePermissions : ulong
    {
        EmptyMask = 0,
        ViewListItems = 0x1,
        AddListItems = 0x2,
        EditListItems = 0x4,
        DeleteListItems = 0x8,
        ManagePermissions = 0x2000000,
        FullMask = 0x7FFFFFFFFFFFFFFF
    }

    public partial class SPList
    {
        public bool DoesUserHavePermissions(SPUser user, SPBasePermissions permissionMask)
        {
            if (user.IsSiteAdmin) return true;
            var web = ParentWeb;
            var principals = new HashSet<int>(web.Site.Data.Groups.Where(g => g.Members.Contains(user.ID)).Select(g => g.Id)) { user.ID };
            var definitionsWeb = web;
            while (definitionsWeb.Data.RoleDefinitions == null) definitionsWeb = definitionsWeb.Parent;
            var granted = FirstUniqueAncestor.SecurableData.RoleAssignments
                .Where(a => principals.Contains(a.PrincipalId))
                .SelectMany(a => a.RoleDefinitionIds)
                .Select(id => definitionsWeb.Data.RoleDefinitions.FirstOrDefault(d => d.Id == id))
                .Where(d => d != null)
                .Aggregate(SPBasePermissions.EmptyMask, (mask, d) => mask | RolePermissions((SPRoleType)d.RoleType));
            return (granted & permissionMask) == permissionMask;
        }

        private static SPBasePermissions RolePermissions(SPRoleType roleType)
        {
            switch (roleType)
            {
                case SPRoleType.Administrator: return SPBasePermissions.FullMask;
                case SPRoleType.WebDesigner:
                case SPRoleType.Editor:
                case SPRoleType.Contributor:
                    return SPBasePermissions.ViewListItems | SPBasePermissions.AddListItems | SPBasePermissions.EditListItems | SPBasePermissions.DeleteListItems;
                case SPRoleType.Reader: return SPBasePermissions.ViewListItems;
                default: return SPBasePermissions.EmptyMask;
            }
        }
    }

    public partial class SPUser
    {
        /// <summary>The user's own regional settings: none, the user follows the web's.</summary>
        public SPRegionalSettings RegionalSettings => null;
    }

    public partial class SPTimeZone
    {
        /// <summary>The zone's bias in minutes (UTC = local time + bias).</summary>
        public SPTimeZoneInformation Information => new SPTimeZoneInformation { Bias = -(int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes };
    }

    public class SPTimeZoneInformation
    {
        public int Bias { get; set; }
    }

    public partial class SPFieldUserValue
    {
        public SPFieldUserValue()
        {
        }
    }

    public partial class SPWeb
    {
        /// <summary>As SharePoint's GetFile: a path under a subweb names that web's file.</summary>
        private SPFile FileInWebOrSubweb(string path)
        {
            var child = Webs.Cast<SPWeb>().FirstOrDefault(w => Urls.IsUnder(path, w.Name));
            return child == null ? SPFile.Open(this, path) : child.FileInWebOrSubweb(path.Substring(child.Name.Length).Trim('/'));
        }
    }

    public partial class SPListItem
    {
        /// <summary>As SharePoint stamps a changed item: Editor is the current user.</summary>
        private void StampEditor()
        {
            this["Editor"] = ParentList.ParentWeb.CurrentUser;
        }
    }
}
