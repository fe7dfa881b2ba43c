// Stand-in for Microsoft.SharePoint.SPList, SPListCollection and SPListTemplateType: lists of a web,
// holding their items and folders in the content store.
using System;
using System.Collections;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPListTemplateType
    {
        InvalidType = -1,
        GenericList = 100,
        DocumentLibrary = 101,
        Survey = 102,
        Links = 103,
        Announcements = 104,
        Contacts = 105,
        Events = 106,
        Tasks = 107,
        DiscussionBoard = 108,
        PictureLibrary = 109,
        DataSources = 110,
        WebTemplateCatalog = 111,
        UserInformation = 112,
        WebPartCatalog = 113,
        ListTemplateCatalog = 114,
        XMLForm = 115,
        MasterPageCatalog = 116,
        WebPageLibrary = 119,
        DataConnectionLibrary = 130,
        WorkflowHistory = 140,
        GanttTasks = 150,
        HelpLibrary = 151,
        TasksWithTimelineAndHierarchy = 171,
        SolutionCatalog = 121,
        HomePageLibrary = 212,
        MySiteDocumentLibrary = 700
    }

    public partial class SPList : SPSecurableObject
    {
        internal readonly ListData Data;

        internal SPList(SPWeb web, ListData data)
        {
            ParentWeb = web;
            Data = data;
        }

        public SPWeb ParentWeb { get; }

        public Guid ID => Data.Id;

        /// <summary>
        /// Setting Title changes the stored list at once in this stub, unlike SharePoint, which
        /// keeps it only once Update is called.
        /// </summary>
        public string Title { get { return Data.Title; } set { Data.Title = value; } }

        public SPFolder RootFolder => new SPFolder(this, null);

        public SPListItemCollection Items => new SPListItemCollection(this);

        public SPListItem AddItem() => new SPListItem(this, new ItemData());

        public SPListItem GetItemById(int id)
        {
            var data = Data.Items.FirstOrDefault(i => i.Id == id);
            if (data == null) throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            return new SPListItem(this, data);
        }

        /// <summary>The list's properties are written through to the content store as they are set.</summary>
        public void Update()
        {
        }

        internal override SecurableData SecurableData => Data;

        internal override SPSecurableObject ParentSecurableObject => ParentWeb;

        internal override SPWeb SecurityWeb => ParentWeb;
    }

    public partial class SPListCollection : IEnumerable
    {
        private readonly SPWeb web;

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        public SPList this[Guid uniqueID]
        {
            get
            {
                var data = web.Data.Lists.FirstOrDefault(l => l.Id == uniqueID);
                if (data == null) throw new ArgumentException("List does not exist.");
                return new SPList(web, data);
            }
        }

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            var url = SPList.IsLibraryTemplate((int)templateType) ? title : "Lists/" + title;
            if (web.Data.Lists.Any(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase) || string.Equals(l.Url, url, StringComparison.OrdinalIgnoreCase)))
                throw new SPException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.");
            var data = new ListData { Id = Guid.NewGuid(), Title = title, Description = description, Url = url, BaseTemplate = (int)templateType };
            web.Data.Lists.Add(data);
            return data.Id;
        }

        public IEnumerator GetEnumerator() => web.Data.Lists.Select(l => new SPList(web, l)).ToList().GetEnumerator();
    }
}
