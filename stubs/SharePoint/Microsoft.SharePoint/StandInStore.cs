// Stand-in for the SharePoint content database: the farm's sites, webs, lists, items, users, groups and
// permissions as plain records. The SP* classes are views over these records, so every SPSite opened on a
// URL sees what another one wrote. FarmStore keeps the records in a folder between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace SharePointStandIn
{
    /// <summary>Loads and saves the stand-in farm (farm.xml in a folder).</summary>
    public static class FarmStore
    {
        internal static FarmData Data = new FarmData();
        internal static readonly object Sync = new object();

        public static void Load(string folder)
        {
            var path = Path.Combine(folder, "farm.xml");
            if (!File.Exists(path)) return;
            using (var stream = File.OpenRead(path))
                Data = (FarmData)new DataContractSerializer(typeof(FarmData)).ReadObject(stream);
        }

        public static void Save(string folder)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "farm.xml");
            lock (Sync)
                using (var stream = File.Create(path))
                    new DataContractSerializer(typeof(FarmData)).WriteObject(stream, Data);
        }
    }

    [DataContract(Namespace = "")]
    internal partial class FarmData
    {
        [DataMember] public List<SiteData> Sites = new List<SiteData>();

        internal SiteData FindSite(string url)
        {
            var u = Urls.Normalize(url);
            lock (FarmStore.Sync)
                return Sites.Where(s => Urls.IsUnder(u, s.Url)).OrderByDescending(s => s.Url.Length).FirstOrDefault();
        }
    }

    [DataContract(Namespace = "")]
    internal partial class SiteData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Url;
        [DataMember] public List<UserData> Users = new List<UserData>();
        [DataMember] public List<GroupData> Groups = new List<GroupData>();
        [DataMember] public int NextPrincipalId = 1;
        [DataMember] public int NextRoleDefinitionId = 1073741924;
        [DataMember] public WebData RootWeb;
    }

    [DataContract(Namespace = "")]
    internal class SecurableData
    {
        [DataMember] public bool HasUniqueRoleAssignments;
        [DataMember] public List<RoleAssignmentData> RoleAssignments = new List<RoleAssignmentData>();
    }

    [DataContract(Namespace = "")]
    internal partial class WebData : SecurableData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Name;
        [DataMember] public string Title;
        [DataMember] public string Description;
        [DataMember] public string WebTemplate;
        [DataMember] public List<WebData> Webs = new List<WebData>();
        [DataMember] public List<ListData> Lists = new List<ListData>();
        /// <summary>null while the web inherits its role definitions.</summary>
        [DataMember] public List<RoleDefinitionData> RoleDefinitions;
    }

    [DataContract(Namespace = "")]
    internal partial class ListData : SecurableData
    {
        [DataMember] public Guid Id;
        [DataMember] public string Title;
        [DataMember] public string Description;
        /// <summary>Web-relative URL of the root folder.</summary>
        [DataMember] public string Url;
        [DataMember] public int BaseTemplate;
        [DataMember] public int NextItemId = 1;
        [DataMember] public List<ItemData> Items = new List<ItemData>();
    }

    [DataContract(Namespace = "")]
    internal partial class ItemData : SecurableData
    {
        [DataMember] public int Id;
        [DataMember] public Guid UniqueId;
        [DataMember] public int FileSystemObjectType;
        /// <summary>Path of the parent folder, relative to the list's root folder ("" for the root).</summary>
        [DataMember] public string FolderPath = "";
        [DataMember] public string Name;
        [DataMember] public Dictionary<string, object> Values = new Dictionary<string, object>();

        internal string Path => FolderPath.Length == 0 ? Name : FolderPath + "/" + Name;
    }

    [DataContract(Namespace = "")]
    internal class RoleAssignmentData
    {
        [DataMember] public int PrincipalId;
        [DataMember] public List<int> RoleDefinitionIds = new List<int>();
    }

    [DataContract(Namespace = "")]
    internal class RoleDefinitionData
    {
        [DataMember] public int Id;
        [DataMember] public string Name;
        [DataMember] public int RoleType;
    }

    [DataContract(Namespace = "")]
    internal partial class UserData
    {
        [DataMember] public int Id;
        [DataMember] public string LoginName;
        [DataMember] public string Name;
        [DataMember] public string Email;
        [DataMember] public bool IsSiteAdmin;
    }

    [DataContract(Namespace = "")]
    internal partial class GroupData
    {
        [DataMember] public int Id;
        [DataMember] public string Name;
        [DataMember] public string Description;
        [DataMember] public int OwnerId;
        [DataMember] public List<int> Members = new List<int>();
    }

    internal static class Urls
    {
        internal static string Normalize(string url)
        {
            var u = url.Split('?', '#')[0];
            return u.TrimEnd('/');
        }

        internal static bool IsUnder(string url, string baseUrl)
        {
            return url.Equals(baseUrl, StringComparison.OrdinalIgnoreCase)
                || url.StartsWith(baseUrl + "/", StringComparison.OrdinalIgnoreCase);
        }

        internal static string Combine(string a, string b)
        {
            if (string.IsNullOrEmpty(b)) return a;
            return a.TrimEnd('/') + "/" + b.TrimStart('/');
        }
    }
}
