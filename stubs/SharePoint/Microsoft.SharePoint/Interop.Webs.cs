// Stand-in for the parts of Microsoft.SharePoint.SPWeb, SPSite, SPList, SPListItem and SPFolder that the service
// layer (DALTEDOR.SharePoint.Interoperation) calls: list settings, fields, views, content types, property bags, files and folders, forms, catalogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Navigation;
using Microsoft.SharePoint.Workflow;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPBaseType { UnspecifiedBaseType = -1, GenericList = 0, DocumentLibrary = 1, DiscussionBoard = 3, Survey = 4, Issue = 5 }

    public enum PAGETYPE
    {
        PAGE_INVALID = -1, PAGE_DEFAULTVIEW = 0, PAGE_NORMALVIEW = 1, PAGE_DIALOGVIEW = 2, PAGE_VIEW = 3, PAGE_DISPLAYFORM = 4,
        PAGE_DISPLAYFORMDIALOG = 5, PAGE_EDITFORM = 6, PAGE_EDITFORMDIALOG = 7, PAGE_NEWFORM = 8, PAGE_NEWFORMDIALOG = 9,
        PAGE_SOLUTIONFORM = 10, PAGE_MAXITEMS = 11, PAGE_VIEWFORM = 12, PAGE_VIEWPAGE = 13
    }

    public enum SPTemplateFileType { StandardPage = 0, WikiPage = 1, FormPage = 2 }

    public partial class SPWeb
    {
        public Guid ID => Data.Id;
        public string Name => Data.Name;
        public string Description { get { return Data.Description; } set { Data.Description = value; } }
        public SPWeb ParentWeb => Parent;
        public SPFieldCollection Fields => new SPFieldCollection(this, false);
        public SPFieldCollection AvailableFields => new SPFieldCollection(this, true);
        public SPContentTypeCollection ContentTypes => new SPContentTypeCollection(this, false);
        public SPContentTypeCollection AvailableContentTypes => new SPContentTypeCollection(this, true);
        public SPPropertyBag Properties => new SPPropertyBag(Data.Properties);
        /// <summary>
        /// Returns a copy of the web's properties, so changes made to it never reach the store. In
        /// SharePoint, AllProperties is the web's own table and is saved by SPWeb.Update.
        /// </summary>
        public Hashtable AllProperties => new Hashtable(Data.Properties);
        public SPFeatureCollection Features => new SPFeatureCollection(Data.Features, this);
        public SPFolder RootFolder => new SPFolder(this, "");
        public SPFolderCollection Folders => new SPFolderCollection(RootFolder);
        public SPFileCollection Files => new SPFileCollection(this, null);
        public SPNavigation Navigation => new SPNavigation(this);
        public SPUserCollection AllUsers => SiteUsers;
        public SPUserCollection Users => SiteUsers;
        public SPGroupCollection Groups => SiteGroups;
        public SPUser CurrentUser => SiteUsers.Cast<SPUser>().FirstOrDefault(u => u.LoginName == SPContext.CurrentLogin) ?? SiteUsers[0];
        public SPWorkflowTemplateCollection WorkflowTemplates => new SPWorkflowTemplateCollection();
        public SPRegionalSettings RegionalSettings => new SPRegionalSettings();
        public SPListTemplateCollection ListTemplates => new SPListTemplateCollection();

        public void Delete()
        {
            if (Parent == null) throw new SPException("The root web of a site cannot be deleted on its own.");
            Parent.Data.Webs.Remove(Data);
        }

        /// <summary>Web-relative path of an absolute, server-relative or web-relative URL.</summary>
        internal string ToWebRelative(string url)
        {
            var path = url ?? "";
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http")) path = Uri.UnescapeDataString(uri.AbsolutePath);
            path = Urls.Normalize(path);
            var root = ServerRelativeUrl.TrimEnd('/');
            if (path.StartsWith("/") && (root.Length == 0 || Urls.IsUnder(path, root))) path = path.Substring(root.Length);
            return path.Trim('/');
        }

        internal SPList FindListByPath(string webRelativePath)
        {
            var data = Data.Lists.Where(l => Urls.IsUnder(webRelativePath, l.Url)).OrderByDescending(l => l.Url.Length).FirstOrDefault();
            return data == null ? null : Lists.SPListFactory(data);
        }

        public SPList GetList(string strUrl)
        {
            var path = ToWebRelative(strUrl);
            if (path.Contains("/Forms/")) path = path.Substring(0, path.IndexOf("/Forms/"));
            var list = FindListByPath(path);
            if (list == null) throw new FileNotFoundException("List does not exist: " + strUrl);
            return list;
        }

        public SPFile GetFile(string strUrl) => FileInWebOrSubweb(ToWebRelative(strUrl));

        public SPFolder GetFolder(string strUrl)
        {
            var path = ToWebRelative(strUrl);
            var list = FindListByPath(path);
            if (list == null) return new SPFolder(this, path);
            var rest = path.Substring(list.Data.Url.Length).Trim('/');
            if (rest.Length == 0) return list.RootFolder;
            var item = list.Data.Items.FirstOrDefault(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.Folder && string.Equals(i.Path, rest, StringComparison.OrdinalIgnoreCase));
            return item == null ? new SPFolder(list, rest, true) : new SPFolder(list, new SPListItem(list, item));
        }

        public SPList GetCatalog(SPListTemplateType typeCatalog) => Site.GetCatalog(typeCatalog);

        public SPWebTemplateCollection GetAvailableWebTemplates(uint lcid) => new SPWebTemplateCollection(lcid);

        /// <summary>
        /// Both overloads only record the template name. SharePoint provisions the template's
        /// lists, features and pages when it is applied.
        /// </summary>
        public void ApplyWebTemplate(SPWebTemplate webTemplate)
        {
            Data.WebTemplate = webTemplate.Name;
        }

        public void ApplyWebTemplate(string strWebTemplate)
        {
            Data.WebTemplate = strWebTemplate;
        }

        /// <summary>Runs a batch of delete commands (Method elements with ID and owning list), the form ListClearService sends,
        /// and save commands setting an item's fields (SetVar urn:schemas-microsoft-com:office:office#Field), as CommentsSetting sends.</summary>
        public string ProcessBatchData(string strBatchData)
        {
            const string fieldVar = "urn:schemas-microsoft-com:office:office#";
            var batch = System.Xml.Linq.XElement.Parse(strBatchData);
            foreach (var method in batch.Elements("Method"))
            {
                var fields = method.Elements("SetVar").ToDictionary(e => (string)e.Attribute("Name"), e => e.Value);
                if (!fields.TryGetValue("Cmd", out var cmd) || cmd != "Delete" && cmd != "Save") continue;
                var list = Lists[new Guid(method.Element("SetList").Value)];
                var item = list.GetItemById(int.Parse(fields["ID"]));
                if (cmd == "Delete") { item.Delete(); continue; }
                foreach (var field in fields.Where(f => f.Key.StartsWith(fieldVar))) item[field.Key.Substring(fieldVar.Length)] = field.Value;
                item.Update();
            }
            // Always returns the same empty element, whatever ran. SharePoint answers with one
            // Result per Method, each carrying its own error code.
            return "<Results />";
        }

        public WebPartPages.SPLimitedWebPartManager GetLimitedWebPartManager(string fullOrRelativeUrl, System.Web.UI.WebControls.WebParts.PersonalizationScope scope)
            => GetFile(fullOrRelativeUrl).GetLimitedWebPartManager(scope);
    }

    public class SPRegionalSettings
    {
        /// <summary>
        /// Fixed value here, whatever the web. SharePoint gives the locale set in the web's
        /// regional settings.
        /// </summary>
        public uint LocaleId => 1049;
        public SPTimeZone TimeZone => new SPTimeZone();
    }

    public partial class SPTimeZone
    {
        /// <summary>
        /// Converts with the time zone of the machine running the code, not the web's. SharePoint
        /// converts with the time zone chosen in the web's regional settings.
        /// </summary>
        public DateTime UTCToLocalTime(DateTime date) => date.ToLocalTime();
        public DateTime LocalTimeToUTC(DateTime date) => date.ToUniversalTime();
    }

    public partial class SPSite
    {
        public SPSite(Guid id)
            : this(FarmStore.Data.Sites.First(s => s.Id == id).Url)
        {
        }

        public SPSite(Guid id, SPUserToken userToken)
            : this(id)
        {
            UserToken = userToken;
        }

        public SPUserToken UserToken { get; }
        /// <summary>
        /// Only stored; nothing in this stub reads it. SharePoint checks it before allowing updates
        /// made during GET requests.
        /// </summary>
        public bool AllowUnsafeUpdates { get; set; }
        public SPFeatureCollection Features => new SPFeatureCollection(Data.Features, this);
        public SPFeatureDefinitionCollection FeatureDefinitions => new SPFeatureDefinitionCollection();
        public SPUserSolutionCollection Solutions => new SPUserSolutionCollection(this);
        public Administration.SPWebApplication WebApplication => Administration.SPWebApplication.Lookup(new Uri(Url));
        public Administration.SPContentDatabase ContentDatabase => new Administration.SPContentDatabase();
        public SPUser Owner => new SPUser(this, Data.Users.First());

        public string MakeFullUrl(string strUrl)
        {
            if (strUrl.StartsWith("http")) return strUrl;
            return new Uri(Url).GetLeftPart(UriPartial.Authority) + "/" + strUrl.TrimStart('/');
        }

        public SPWeb OpenWeb(Guid gWebId)
        {
            SPWeb Find(SPWeb web)
            {
                if (web.ID == gWebId) return web;
                return web.Webs.Cast<SPWeb>().Select(Find).FirstOrDefault(w => w != null);
            }
            return Find(RootWeb) ?? throw new FileNotFoundException("There is no Web with the ID " + gWebId + ".");
        }

        public SPWeb OpenWeb(string strUrl)
        {
            var web = RootWeb;
            var path = strUrl.StartsWith("http") ? new Uri(strUrl).AbsolutePath : strUrl;
            var root = new Uri(Url).AbsolutePath.TrimEnd('/');
            if (path.StartsWith("/") && Urls.IsUnder(path.TrimEnd('/'), root)) path = path.Substring(root.Length);
            foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = web.Data.Webs.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
                if (child == null) throw new FileNotFoundException("There is no Web named \"" + strUrl + "\".");
                web = new SPWeb(this, child, web, Urls.Combine(web.RelativePath, child.Name));
            }
            return web;
        }

        /// <summary>The site's galleries are libraries of the root web, made when first asked for.</summary>
        public SPList GetCatalog(SPListTemplateType typeCatalog)
        {
            var url = "_catalogs/" + (typeCatalog == SPListTemplateType.WebPartCatalog ? "wp" : typeCatalog == SPListTemplateType.SolutionCatalog ? "solutions"
                : typeCatalog == SPListTemplateType.MasterPageCatalog ? "masterpage" : typeCatalog.ToString().ToLowerInvariant());
            var web = RootWeb;
            var data = web.Data.Lists.FirstOrDefault(l => l.Url == url);
            if (data == null)
            {
                data = new ListData { Id = Guid.NewGuid(), Title = typeCatalog.ToString(), Url = url, BaseTemplate = (int)typeCatalog };
                web.Data.Lists.Add(data);
            }
            return new SPDocumentLibrary(web, data);
        }

        public void Delete()
        {
            lock (FarmStore.Sync) FarmStore.Data.Sites.Remove(Data);
        }
    }

    public class SPUserToken
    {
        public static SPUserToken SystemAccount { get; } = new SPUserToken();
    }

    public partial class SPList
    {
        internal T Setting<T>(string name, T byDefault = default(T)) => Data.Settings.TryGetValue(name, out var v) ? (T)v : byDefault;
        internal void Setting(string name, object value) => Data.Settings[name] = value;

        internal static bool IsLibraryTemplate(int template) => template == 101 || template == 109 || template == 119 || template == 130 || template == 151
            || template == 212 || template == 700 || template == 113 || template == 121 || template == 116 || template == 111 || template == 114;

        public string Description { get { return Data.Description; } set { Data.Description = value; } }
        public SPBaseType BaseType => IsLibraryTemplate(Data.BaseTemplate) ? SPBaseType.DocumentLibrary : SPBaseType.GenericList;
        public SPListTemplateType BaseTemplate => (SPListTemplateType)Data.BaseTemplate;
        public bool Hidden { get { return Setting<bool>("Hidden"); } set { Setting("Hidden", (object)value); } }
        public bool OnQuickLaunch { get { return Setting<bool>("OnQuickLaunch"); } set { Setting("OnQuickLaunch", (object)value); } }
        public bool EnableVersioning { get { return Setting<bool>("EnableVersioning"); } set { Setting("EnableVersioning", (object)value); } }
        public bool EnableMinorVersions { get { return Setting<bool>("EnableMinorVersions"); } set { Setting("EnableMinorVersions", (object)value); } }
        public int MajorVersionLimit { get { return Setting<int>("MajorVersionLimit"); } set { Setting("MajorVersionLimit", (object)value); } }
        public bool EnableModeration { get { return Setting<bool>("EnableModeration"); } set { Setting("EnableModeration", (object)value); } }
        public bool EnableFolderCreation { get { return Setting("EnableFolderCreation", BaseType == SPBaseType.DocumentLibrary); } set { Setting("EnableFolderCreation", (object)value); } }
        public bool EnableAttachments { get { return Setting("EnableAttachments", true); } set { Setting("EnableAttachments", (object)value); } }
        public bool DisableGridEditing { get { return Setting<bool>("DisableGridEditing"); } set { Setting("DisableGridEditing", (object)value); } }
        public bool NavigateForFormsPages { get { return Setting<bool>("NavigateForFormsPages"); } set { Setting("NavigateForFormsPages", (object)value); } }
        public int ReadSecurity { get { return Setting("ReadSecurity", 1); } set { Setting("ReadSecurity", (object)value); } }
        public int WriteSecurity { get { return Setting("WriteSecurity", 1); } set { Setting("WriteSecurity", (object)value); } }
        public string ValidationFormula { get { return Setting<string>("ValidationFormula"); } set { Setting("ValidationFormula", (object)value); } }
        public string ValidationMessage { get { return Setting<string>("ValidationMessage"); } set { Setting("ValidationMessage", (object)value); } }
        public string EmailAlias { get { return Setting<string>("EmailAlias"); } set { Setting("EmailAlias", (object)value); } }
        public bool ContentTypesEnabled { get { return Setting<bool>("ContentTypesEnabled"); } set { Setting("ContentTypesEnabled", (object)value); } }
        public bool EnableAssignToEmail { get { return Setting<bool>("EnableAssignToEmail"); } set { Setting("EnableAssignToEmail", (object)value); } }

        public SPListItem AddItem(string folderUrl, SPFileSystemObjectType underlyingObjectType) => AddItem(folderUrl, underlyingObjectType, null);

        public SPListItem AddItem(string folderUrl, SPFileSystemObjectType underlyingObjectType, string leafName) => Items.Add(folderUrl, underlyingObjectType, leafName);
        public string ImageUrl => "/_layouts/15/images/" + (BaseType == SPBaseType.DocumentLibrary ? "itdl.png" : "itgen.png");
        public int ItemCount => Data.Items.Count;
        public DateTime LastItemModifiedDate { get { return Setting("LastItemModifiedDate", DateTime.MinValue); } internal set { Setting("LastItemModifiedDate", (object)value); } }
        public DateTime LastItemDeletedDate { get { return Setting("LastItemDeletedDate", DateTime.MinValue); } internal set { Setting("LastItemDeletedDate", (object)value); } }
        public SPFieldCollection Fields => new SPFieldCollection(this);
        public SPViewCollection Views => new SPViewCollection(this);
        public SPView DefaultView => Views.Cast<SPView>().FirstOrDefault(v => v.DefaultView);
        public string DefaultViewUrl => DefaultView?.ServerRelativeUrl ?? Urls.Combine(RootFolder.ServerRelativeUrl, "AllItems.aspx");
        public SPContentTypeCollection ContentTypes => new SPContentTypeCollection(this);
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Data.EventReceivers);
        public SPUserCustomActionCollection UserCustomActions => new SPUserCustomActionCollection(Data.CustomActions);
        public SPWorkflowAssociationCollection WorkflowAssociations => new SPWorkflowAssociationCollection(Data.Workflows);
        public SPFolderCollection Folders => new SPFolderCollection(RootFolder);

        private string FormsPath => BaseType == SPBaseType.DocumentLibrary ? Urls.Combine(Data.Url, "Forms") : Data.Url;
        public string DefaultDisplayFormUrl { get { return Setting("DefaultDisplayFormUrl", Urls.Combine(ParentWeb.ServerRelativeUrl, Urls.Combine(FormsPath, "DispForm.aspx"))); } set { Setting("DefaultDisplayFormUrl", (object)value); } }
        public string DefaultEditFormUrl { get { return Setting("DefaultEditFormUrl", Urls.Combine(ParentWeb.ServerRelativeUrl, Urls.Combine(FormsPath, "EditForm.aspx"))); } set { Setting("DefaultEditFormUrl", (object)value); } }
        public string DefaultNewFormUrl { get { return Setting("DefaultNewFormUrl", Urls.Combine(ParentWeb.ServerRelativeUrl, Urls.Combine(FormsPath, "NewForm.aspx"))); } set { Setting("DefaultNewFormUrl", (object)value); } }

        public void Delete()
        {
            ParentWeb.Data.Lists.Remove(Data);
        }

        public SPListItem GetItemByUniqueId(Guid uniqueId) => new SPListItem(this, Data.Items.First(i => i.UniqueId == uniqueId));
    }

    public class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(SPWeb web, ListData data)
            : base(web, data)
        {
        }
    }

    public partial class SPListCollection
    {
        public int Count => web.Data.Lists.Count;

        public SPList this[string strListName]
        {
            get
            {
                var data = web.Data.Lists.FirstOrDefault(l => string.Equals(l.Title, strListName, StringComparison.OrdinalIgnoreCase));
                if (data == null) throw new ArgumentException("List '" + strListName + "' does not exist at site with URL '" + web.Url + "'.");
                return SPListFactory(data);
            }
        }

        public SPList TryGetList(string strListTitle)
        {
            var data = web.Data.Lists.FirstOrDefault(l => string.Equals(l.Title, strListTitle, StringComparison.OrdinalIgnoreCase));
            return data == null ? null : SPListFactory(data);
        }

        internal SPList SPListFactory(ListData data) => SPList.IsLibraryTemplate(data.BaseTemplate) ? new SPDocumentLibrary(web, data) : new SPList(web, data);

        public Guid Add(string title, string description, SPListTemplate template) => Add(title, description, (SPListTemplateType)template.Type);

        public void Delete(Guid uniqueID)
        {
            this[uniqueID].Delete();
        }
    }

    /// <summary>The list templates of the farm: SharePoint's own, by name.</summary>
    public class SPListTemplateCollection
    {
        public SPListTemplate this[string strName]
        {
            get
            {
                // Matches the name against the SPListTemplateType member names, with spaces
                // removed and case ignored. SharePoint looks the name up among the templates'
                // display names, in the web's language.
                if (!Enum.TryParse(strName.Replace(" ", ""), true, out SPListTemplateType type) || type == SPListTemplateType.InvalidType)
                    throw new ArgumentException("Value does not fall within the expected range.");
                return new SPListTemplate { Name = strName, Type = (int)type };
            }
        }
    }

    public class SPListTemplate
    {
        public string Name { get; set; }
        public int Type { get; set; }
    }

    public partial class SPListItem
    {
        public SPWeb Web => ParentList.ParentWeb;
        public Guid UniqueId => Data.UniqueId;
        public string Name => Data.Name;
        public string Url => Urls.Combine(ParentList.Data.Url, Data.Path);
        public SPFileSystemObjectType FileSystemObjectType => (SPFileSystemObjectType)Data.FileSystemObjectType;
        public SPFieldCollection Fields => ParentList.Fields;
        public SPFile File => Data.FileSystemObjectType == (int)SPFileSystemObjectType.File && SPList.IsLibraryTemplate(ParentList.Data.BaseTemplate) ? new SPFile(Web, ParentList, Data, Url) : null;
        public Hashtable Properties => new ItemPropertyBag(Data.Properties);
        public SPAttachmentCollection Attachments => new SPAttachmentCollection(this);
        public SPListItemVersionCollection Versions => new SPListItemVersionCollection(this);
        public object this[Guid fieldId]
        {
            get { return this[ParentList.Fields[fieldId].InternalName]; }
            set { this[ParentList.Fields[fieldId].InternalName] = value; }
        }

        public string GetFormattedValue(string fieldName) => Convert.ToString(this[fieldName]);


        /// <summary>The item's property bag; changes reach the content store on Update.</summary>
        private class ItemPropertyBag : Hashtable
        {
            private readonly Dictionary<string, string> target;

            public ItemPropertyBag(Dictionary<string, string> target)
            {
                this.target = target;
                foreach (var pair in target) base[pair.Key] = pair.Value;
            }

            public override void Add(object key, object value) { base.Add(key, value); target[(string)key] = Convert.ToString(value); }

            public override object this[object key]
            {
                get { return base[key]; }
                set { base[key] = value; if (value == null) target.Remove((string)key); else target[(string)key] = Convert.ToString(value); }
            }
        }
    }

    public class SPAttachmentCollection : IEnumerable
    {
        private readonly SPListItem item;

        internal SPAttachmentCollection(SPListItem item)
        {
            this.item = item;
        }

        public int Count => item.Data.Attachments.Count;
        public string UrlPrefix => Urls.Combine(item.ParentList.RootFolder.ServerRelativeUrl, "Attachments/" + item.ID) + "/";
        public string this[int index] => item.Data.Attachments.Keys.ElementAt(index);
        /// <summary>
        /// Stores the attachment at once. In SharePoint, Add takes effect only when the item is
        /// next updated, while AddNow saves immediately.
        /// </summary>
        public void Add(string leafName, byte[] data) => item.Data.Attachments[leafName] = data;
        public void Delete(string leafName) => item.Data.Attachments.Remove(leafName);
        /// <summary>Adds the attachment and returns its URL.</summary>
        public string AddNow(string leafName, byte[] data) { Add(leafName, data); return UrlPrefix + leafName; }
        public void DeleteNow(string leafName) => Delete(leafName);
        public IEnumerator GetEnumerator() => item.Data.Attachments.Keys.ToList().GetEnumerator();
    }

    public class SPListItemVersion
    {
        private readonly Dictionary<string, object> values;

        internal SPListItemVersion(SPListItem item, int index, Dictionary<string, object> values)
        {
            ListItem = item;
            // VersionId here is the version's position from the oldest (counting from 1) times
            // 512, with the label "n.0" and no minor part; SharePoint's VersionId is major × 512 +
            // minor. With three stored versions, index 0 of the collection maps to position 2
            // here, giving VersionId 1536 and the label "3.0".
            VersionId = (index + 1) * 512;
            this.values = values;
        }

        public SPListItem ListItem { get; }
        public SPFieldCollection Fields => ListItem.Fields;
        public int VersionId { get; }
        public string VersionLabel => (VersionId / 512) + ".0";
        public bool IsCurrentVersion => VersionId / 512 == ListItem.Data.Versions.Count;
        public object this[string fieldName] => values.TryGetValue(fieldName, out var v) ? v : null;

        public void Delete()
        {
            ListItem.Data.Versions.Remove(values);
        }
    }

    public class SPListItemVersionCollection : IEnumerable
    {
        private readonly SPListItem item;

        internal SPListItemVersionCollection(SPListItem item)
        {
            this.item = item;
        }

        public int Count => item.Data.Versions.Count;
        public SPListItemVersion this[int index] => new SPListItemVersion(item, item.Data.Versions.Count - 1 - index, item.Data.Versions[item.Data.Versions.Count - 1 - index]);
        public IEnumerator GetEnumerator() => Enumerable.Range(0, Count).Select(i => this[i]).ToList().GetEnumerator();
    }

    public partial class SPFolder
    {
        private readonly SPWeb web;
        private readonly string webPath;

        /// <summary>A folder of the web outside lists ("" for the web's root folder).</summary>
        internal SPFolder(SPWeb web, string webPath)
        {
            this.web = web;
            this.webPath = webPath;
        }

        /// <summary>A folder path in a list that holds no folder item (Exists is false).</summary>
        internal SPFolder(SPList list, string missingPath, bool missing)
        {
            this.list = list;
            web = list.ParentWeb;
            webPath = Urls.Combine(list.Data.Url, missingPath);
        }

        private bool Missing => list != null && webPath != null;
        public SPWeb ParentWeb => list?.ParentWeb ?? web;
        public bool Exists => !Missing && (list != null || webPath.Length == 0 || ParentWeb.Data.Files.Any(f => Urls.IsUnder(f.Name, webPath)));
        public Guid ParentListId => list?.ID ?? Guid.Empty;
        public Guid UniqueId => Item?.UniqueId ?? list?.ID ?? ParentWeb.ID;
        public SPFileCollection Files => new SPFileCollection(ParentWeb, this);
        public SPFolderCollection SubFolders => new SPFolderCollection(this);
        public int ItemCount => list == null ? 0 : list.Data.Items.Count(i => i.FolderPath == ListPath);
        public SPFolder ParentFolder => ParentWeb.GetFolder(Url.Contains("/") ? Url.Substring(0, Url.LastIndexOf('/')) : "");

        /// <summary>The content types of the list's New button (its own order, or all but the folder type).</summary>
        public IList<SPContentType> ContentTypeOrder
        {
            get
            {
                var types = list.ContentTypes.Cast<SPContentType>().ToList();
                var order = list.Setting<string>("ContentTypeOrder");
                if (order == null) return types.Where(t => !t.Id.ToString().StartsWith("0x0120")).ToList();
                return order.Split(';').Select(id => types.FirstOrDefault(t => t.Id.ToString() == id)).Where(t => t != null).ToList();
            }
        }

        public IList<SPContentType> UniqueContentTypeOrder
        {
            get { return list.Setting<string>("ContentTypeOrder") == null ? null : ContentTypeOrder; }
            set { list.Setting("ContentTypeOrder", value == null ? null : string.Join(";", value.Select(t => t.Id.ToString()))); }
        }

        internal SPList List => list;
        /// <summary>Path of the folder in its list ("" for the root folder).</summary>
        internal string ListPath => Item?.Data.Path ?? "";

        public string WelcomePage
        {
            get { return list == null ? ParentWeb.Data.WelcomePage : list.Setting<string>("WelcomePage"); }
            set { if (list == null) ParentWeb.Data.WelcomePage = value; else list.Setting("WelcomePage", (object)value); }
        }

        /// <summary>
        /// Does nothing, because WelcomePage and the content type order are written as they are
        /// set. SharePoint saves a folder's changes only on Update.
        /// </summary>
        public void Update()
        {
        }

        public void Delete()
        {
            if (Item != null)
            {
                var path = Item.Data.Path;
                list.Data.Items.RemoveAll(i => i == Item.Data || Urls.IsUnder(i.FolderPath, path));
            }
            else if (list == null) ParentWeb.Data.Files.RemoveAll(f => Urls.IsUnder(f.Name, webPath));
            else list.Delete();
        }

        public void MoveTo(string strNewUrl)
        {
            var target = ParentWeb.ToWebRelative(strNewUrl);
            var newPath = target.Substring(list.Data.Url.Length).Trim('/');
            var oldPath = Item.Data.Path;
            foreach (var i in list.Data.Items.Where(i => Urls.IsUnder(i.FolderPath, oldPath)))
                i.FolderPath = newPath + i.FolderPath.Substring(oldPath.Length);
            Item.Data.FolderPath = newPath.Contains("/") ? newPath.Substring(0, newPath.LastIndexOf('/')) : "";
            Item.Data.Name = newPath.Substring(newPath.LastIndexOf('/') + 1);
        }
    }

    public partial class SPFolderCollection : IEnumerable
    {
        private readonly SPFolder folder;

        internal SPFolderCollection(SPFolder folder)
        {
            this.folder = folder;
        }

        private IEnumerable<SPFolder> All
        {
            get
            {
                var list = folder.List;
                if (list != null)
                    return list.Data.Items.Where(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.Folder && i.FolderPath == folder.ListPath)
                        .Select(i => new SPFolder(list, new SPListItem(list, i))).ToList();
                var web = folder.ParentWeb;
                if (folder.Url.Length == 0)
                    return web.Data.Lists.Select(l => new SPFolder(new SPList(web, l), (SPListItem)null)).ToList();
                return new SPFolder[0];
            }
        }

        public int Count => All.Count();

        public SPFolder this[string urlOfFolder] => All.FirstOrDefault(f => string.Equals(f.Name, urlOfFolder.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("Folder " + urlOfFolder + " does not exist.");

        public SPFolder this[int index] => All.ElementAt(index);

        public SPFolder Add(string strUrl)
        {
            var list = folder.List;
            var name = strUrl.TrimEnd('/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            var item = list.Items.Add(folder.ServerRelativeUrl, SPFileSystemObjectType.Folder, name);
            item["Title"] = name;
            item.Update();
            return item.Folder;
        }

        public void Delete(string strUrl) => this[strUrl].Delete();

        public IEnumerator GetEnumerator() => All.GetEnumerator();
    }

    public partial class SPFile
    {
        private readonly SPWeb web;
        private readonly SPList list;
        private ItemData data;

        internal SPFile(SPWeb web, SPList list, ItemData data, string webRelativeUrl)
        {
            this.web = web;
            this.list = list;
            this.data = data;
            Url = webRelativeUrl;
        }

        /// <summary>The file at a web-relative path: an item of a library or a file of the web (Exists is false when there is none).</summary>
        internal static SPFile Open(SPWeb web, string path)
        {
            var list = web.FindListByPath(path);
            if (list != null && SPList.IsLibraryTemplate(list.Data.BaseTemplate))
            {
                var rest = path.Substring(list.Data.Url.Length).Trim('/');
                var item = list.Data.Items.FirstOrDefault(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.File && string.Equals(i.Path, rest, StringComparison.OrdinalIgnoreCase));
                if (item != null || !rest.StartsWith("Forms/")) return new SPFile(web, list, item, path);
            }
            // a list's item is the file <ID>_.000 in its folder
            var listItem = list?.Data.Items.FirstOrDefault(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.File && string.Equals(i.Path, path.Substring(list.Data.Url.Length).Trim('/'), StringComparison.OrdinalIgnoreCase));
            if (listItem != null) return new SPFile(web, list, listItem, path);
            return new SPFile(web, null, web.Data.Files.FirstOrDefault(f => string.Equals(f.Name, path, StringComparison.OrdinalIgnoreCase)) ?? ViewPage(web, list, path), path);
        }

        public string Url { get; }
        public string Name => Url.Substring(Url.LastIndexOf('/') + 1);
        public string ServerRelativeUrl => Urls.Combine(web.ServerRelativeUrl, Url);
        public bool Exists => data != null;
        public Guid UniqueId => data?.UniqueId ?? Guid.Empty;
        public long Length => data?.Content?.Length ?? 0;
        public SPWeb Web => web;
        public SPListItem Item => list == null || data == null ? null : new SPListItem(list, data);
        public SPFolder ParentFolder => web.GetFolder(Url.Contains("/") ? Url.Substring(0, Url.LastIndexOf('/')) : "");
        /// <summary>
        /// Returns a copy of the stored properties, so changes made through it are not kept. In
        /// SharePoint, changes to SPFile.Properties are saved by SPFile.Update.
        /// </summary>
        public Hashtable Properties => new Hashtable(Existing.Properties);
        internal ItemData Existing => data ?? throw new FileNotFoundException("File Not Found: " + Url);

        public byte[] OpenBinary() => (byte[])Existing.Content.Clone();
        public Stream OpenBinaryStream() => new MemoryStream(Existing.Content, false);

        public void SaveBinary(byte[] file)
        {
            Existing.Content = (byte[])file.Clone();
        }

        public void Update()
        {
        }

        public void Delete()
        {
            if (list != null) list.Data.Items.Remove(Existing);
            else web.Data.Files.Remove(Existing);
            data = null;
        }

        public void MoveTo(string newUrl) => MoveTo(newUrl, true);

        public void MoveTo(string newUrl, bool bOverWrite)
        {
            if (list != null && !SPList.IsLibraryTemplate(list.Data.BaseTemplate))
            {
                // a list item's file: the item moves into the folder
                var newPath = web.ToWebRelative(newUrl).Substring(list.Data.Url.Length).Trim('/');
                Existing.FolderPath = newPath.Contains("/") ? newPath.Substring(0, newPath.LastIndexOf('/')) : "";
                Existing.Name = newPath.Substring(newPath.LastIndexOf('/') + 1);
                return;
            }
            var content = OpenBinary();
            var target = web.GetFile(newUrl);
            if (target.Exists && !bOverWrite) throw new SPException("A file with the name " + newUrl + " already exists.");
            var moved = SPFileCollection.Write(web, web.ToWebRelative(newUrl), content, true);
            foreach (var part in Existing.WebParts) moved.Existing.WebParts.Add(part);
            Delete();
        }

        public void CopyTo(string strNewUrl, bool bOverWrite) => SPFileCollection.Write(web, web.ToWebRelative(strNewUrl), OpenBinary(), bOverWrite);

        /// <summary>
        /// The scope is ignored, so every caller shares the one set of parts stored with the page.
        /// SharePoint keeps separate personal customizations for the user scope.
        /// </summary>
        public WebPartPages.SPLimitedWebPartManager GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope scope)
            => new WebPartPages.SPLimitedWebPartManager(web, Existing);
    }

    public class SPFileCollection : IEnumerable
    {
        private readonly SPWeb web;
        private readonly SPFolder folder;

        internal SPFileCollection(SPWeb web, SPFolder folder)
        {
            this.web = web;
            this.folder = folder;
        }

        private string Resolve(string urlOfFile)
        {
            if (urlOfFile.StartsWith("/") || urlOfFile.StartsWith("http")) return web.ToWebRelative(urlOfFile);
            return folder == null || folder.Url.Length == 0 ? urlOfFile.Trim('/') : Urls.Combine(folder.Url, urlOfFile);
        }

        private IEnumerable<SPFile> All
        {
            get
            {
                var path = folder?.Url ?? "";
                var list = folder?.List;
                if (list != null)
                    return list.Data.Items.Where(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.File && i.FolderPath == folder.ListPath && SPList.IsLibraryTemplate(list.Data.BaseTemplate))
                        .Select(i => new SPFile(web, list, i, Urls.Combine(list.Data.Url, i.Path))).ToList();
                return web.Data.Files.Where(f => (f.Name.Contains("/") ? f.Name.Substring(0, f.Name.LastIndexOf('/')) : "") == path)
                    .Select(f => new SPFile(web, null, f, f.Name)).ToList();
            }
        }

        public int Count => All.Count();

        public SPFile this[string urlOfFile] => All.FirstOrDefault(f => string.Equals(f.Name, urlOfFile, StringComparison.OrdinalIgnoreCase) || string.Equals(f.Url, Resolve(urlOfFile), StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("File " + urlOfFile + " does not exist.");

        public SPFile this[int index] => All.ElementAt(index);

        public SPFile Add(string urlOfFile, byte[] file) => Add(urlOfFile, file, false);

        public SPFile Add(string urlOfFile, byte[] file, bool overwrite) => Write(web, Resolve(urlOfFile), file, overwrite);

        public SPFile Add(string urlOfFile, Stream file, bool overwrite)
        {
            using (var copy = new MemoryStream())
            {
                file.CopyTo(copy);
                return Add(urlOfFile, copy.ToArray(), overwrite);
            }
        }

        /// <summary>Adds an empty page (a form page or a web part page) that web parts can be added to.</summary>
        public SPFile Add(string urlOfFile, SPTemplateFileType templateFileType) => Write(web, Resolve(urlOfFile), new byte[0], false);

        public void Delete(string urlOfFile) => web.GetFile(Resolve(urlOfFile)).Delete();

        /// <summary>Writes a file at a web-relative path: a library item (with its folder) or a file of the web.</summary>
        internal static SPFile Write(SPWeb web, string path, byte[] content, bool overwrite)
        {
            var existing = SPFile.Open(web, path);
            if (existing.Exists)
            {
                if (!overwrite) throw new SPException("A file with the name " + path + " already exists.");
                existing.SaveBinary(content);
                return existing;
            }
            var list = web.FindListByPath(path);
            if (list != null && SPList.IsLibraryTemplate(list.Data.BaseTemplate) && !path.Substring(list.Data.Url.Length).Trim('/').StartsWith("Forms/"))
            {
                var rest = path.Substring(list.Data.Url.Length).Trim('/');
                var folderPath = rest.Contains("/") ? rest.Substring(0, rest.LastIndexOf('/')) : "";
                var item = list.Items.Add(Urls.Combine(list.Data.Url, folderPath), SPFileSystemObjectType.File, rest.Substring(rest.LastIndexOf('/') + 1));
                item.Data.Content = (byte[])content.Clone();
                item["FileLeafRef"] = item.Data.Name;
                item.Update();
                return SPFile.Open(web, path);
            }
            web.Data.Files.Add(new ItemData { UniqueId = Guid.NewGuid(), Name = path, Content = (byte[])content.Clone(), FileSystemObjectType = (int)SPFileSystemObjectType.File });
            return SPFile.Open(web, path);
        }

        public IEnumerator GetEnumerator() => All.GetEnumerator();
    }

    /// <summary>The web's property bag; entries reach the content store as they are set.</summary>
    public class SPPropertyBag : System.Collections.Specialized.StringDictionary
    {
        private readonly Dictionary<string, string> target;

        internal SPPropertyBag(Dictionary<string, string> target)
        {
            this.target = target;
            foreach (var pair in target) base.Add(pair.Key, pair.Value);
        }

        public override void Add(string key, string value) { base.Add(key, value); target[key] = value; }

        public override string this[string key]
        {
            get { return base[key]; }
            set { base[key] = value; target[key] = value; }
        }

        public override void Remove(string key) { base.Remove(key); target.Remove(key); }

        /// <summary>
        /// Does nothing, because each Add, set and Remove above already writes to the store. In
        /// SharePoint, the bag's changes are saved only by Update.
        /// </summary>
        public void Update()
        {
        }
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPWebCollection
    {
        public SPWeb this[string strUrl]
        {
            get
            {
                var name = strUrl.TrimEnd('/');
                name = name.Substring(name.LastIndexOf('/') + 1);
                var data = web.Data.Webs.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
                if (data == null) throw new ArgumentException("There is no Web named \"" + strUrl + "\".");
                return new SPWeb(web.Site, data, web, Urls.Combine(web.RelativePath, data.Name));
            }
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public partial class SPWebApplication
    {
        /// <summary>The web application's name: its host and port, as IIS names the site.</summary>
        public string Name => new Uri(Url).Authority;
    }
}
