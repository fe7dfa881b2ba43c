/*
 * Collects descriptive records for the lists of a SharePoint web that changed after a given
 * moment. The URL overload opens the site and web, disposes them afterwards and delegates to the
 * SPWeb overload. That overload walks every list, logs it, and turns each list that IsTargetList
 * accepts into a ListInfo record whose values are all converted to strings.
 */
using log4net;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Entity;
using System;
using System.Collections.Generic;

namespace DALTEDOR.AB.Common.SP10.Migration.Service.Impl
{
    public class BaseGetListInfoService : IGetListInfo
    {
        public static readonly ILog log = LogManager.GetLogger(typeof(BaseGetListInfoService));

        public virtual List<ListInfo> Process(string WEB_URL, System.DateTime migrateDate)
        {
            List<ListInfo> listInfos = new List<ListInfo>();
            // Site and web are disposed when the using blocks end; the returned ListInfo objects
            // hold only strings, so they stay usable afterwards.
            using (SPSite spSite = new SPSite(WEB_URL))
            {
                using (SPWeb spWeb = spSite.OpenWeb())
                {
                    listInfos = Process(spWeb, migrateDate);
                }
            }
            return listInfos;
        }
        
        public virtual List<ListInfo> Process(SPWeb web, System.DateTime migrateDate)
        {
            List<ListInfo> listInfos = new List<ListInfo>();
            foreach (SPList list in web.Lists)
            {
                log.Info(string.Format("List \"{0}\" processing ...", list.Title));

                if (IsTargetList(list, migrateDate))
                {
                    ListInfo listInfo = new ListInfo
                    {
                        title = list.Title,
                        url = list.RootFolder.Url,
                        id = list.ID.ToString(),
                        lastDeletedDate = list.LastItemDeletedDate.ToString(),
                        lastModifiedDate = list.LastItemModifiedDate.ToString(),
                        webUrl = list.ParentWeb.Url,
                        itemCount = list.ItemCount.ToString(),
                        fieldCount = list.Fields.Count.ToString()
                    };
                    listInfos.Add(listInfo);
                }
                else
                    log.Warn(string.Format("List \"{0}\" export skiped.", list.Title));
            }
            return listInfos;
        }

        /// <summary>
        /// A list qualifies when it is visible, is a generic list or a document library, and its
        /// last item change or last deletion is strictly later than migrateDate. A list last
        /// modified exactly at migrateDate is therefore skipped.
        /// </summary>
        protected virtual bool IsTargetList(SPList list, System.DateTime migrateDate)
        {
            if (!list.Hidden && ((list.LastItemModifiedDate > migrateDate) || (list.LastItemDeletedDate > migrateDate))
                && ((list.BaseType == SPBaseType.GenericList) || (list.BaseType == SPBaseType.DocumentLibrary)))
                return true;
            return false;
        }
    }
}
