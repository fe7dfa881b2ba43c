/*
 * Records per-user likes on SharePoint list items and keeps a separate like counter for each item.
 * Each public method passes a page URL to Process, which derives the web URL and the list's
 * web-relative URL from it, opens that web under the system account token, resolves the list and
 * runs a callback with both. Like entities and counter entities are read from the site's root web.
 * A new like raises the item's counter and a removed like lowers it, and the counter is keyed by
 * the item's display form URL. Results are returned as strings such as "True", "False" or a count.
 */
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint;
using DALTEDOR.Typical.Repository;
using DALTEDOR.Typical.BL.Likes;

namespace DALTEDOR.Typical.BL
{
    public class LikesHelper
    {
        /// <summary>
        /// Path segments that the URL extraction methods test for, in this order, to locate the
        /// list part of a page URL.
        /// </summary>
        private static class URL_SEPARATORS
        {
            public static string Lists = "/Lists/";
            public static string Forms = "/Forms/";
        }

        private LikesLikesRepository likesRepository;
        private LikesLikesCounterRepository likesCounterRepository;

        private static string[] separators = { URL_SEPARATORS.Lists, URL_SEPARATORS.Forms, "/" };

        /// <summary>
        /// Both repositories come from the LikesModule of a single factory instance.
        /// </summary>
        public LikesHelper()
        {
            var repositoryFactory = new DALTEDORTypicalRepositoryFactory();
            likesRepository = repositoryFactory.LikesModule.LikesRepository;
            likesCounterRepository = repositoryFactory.LikesModule.LikesCounterRepository;
        }

        /// <summary>
        /// Returns "True" or "False" from bool.ToString, depending on whether the root web holds a
        /// like entity for this user, list and item.
        /// </summary>
        public string ItemIsLiked(string pageUrl, int userID, int itemID)
        {
            return Process(pageUrl, (web, list) =>
            {
                LikesLikesEntity likesEntity = likesRepository.GetEntityByUserListItem(web.Site.RootWeb, userID, list.ID, itemID);
                return (likesEntity != null).ToString();
            });
        }

        /// <summary>
        /// Counts the like entities themselves rather than reading the counter entity, and a null
        /// result from the repository becomes "0".
        /// </summary>
        public string NumberOfLikes(string pageUrl, int itemID)
        {
            return Process(pageUrl, (web, list) =>
                {
                    LikesLikesEntity[] likesEntity = likesRepository.GetEntityByListItem(web.Site.RootWeb, list.ID, itemID);
                    return (likesEntity != null ? likesEntity.Length : 0).ToString();
                });
        }

        /// <summary>
        /// Creates the user's like if none exists, or refills the existing one. The counter is
        /// raised only for a new like, so with a count of 4 a first like gives 5 and a repeated
        /// like leaves 5. The method always returns "True".
        /// </summary>
        public string LikeItem(string pageUrl, int userID, int itemID)
        {
            SPWeb userWeb = SPContext.Current.Web;

            return Process(pageUrl, (web, list) =>
            {
                var rootWeb = web.Site.RootWeb;
                LikesLikesEntity likesEntity = likesRepository.GetEntityByUserListItem(rootWeb, userID, list.ID, itemID);

                bool itemIsAdded = likesEntity == null;

                if (itemIsAdded)
                    likesEntity = new LikesLikesEntity();

                // Runs for existing likes too, so the stored item URL, name and list and web
                // titles are refreshed on every like.
                FillEntity(web, list, likesEntity, itemID, userID);

                SaveChanges(userWeb, likesRepository, likesEntity, itemIsAdded);

                if (itemIsAdded)
                {
                    bool likesCounterIsAdded;
                    LikesLikesCounterEntity counterEntity = GetOrCreateCounterEntity(rootWeb, list, itemID, out likesCounterIsAdded);

                    counterEntity.Count += 1;

                    SaveChanges(rootWeb, likesCounterRepository, counterEntity, likesCounterIsAdded);
                }

                return "True";
            });
        }

        /// <summary>
        /// Deletes the user's like and lowers the counter without going below zero. A missing
        /// counter is created at 0, a count of 0 stays 0, and 3 becomes 2. If the user has no like,
        /// nothing changes and the method still returns "True".
        /// </summary>
        public string DislikeItem(string pageUrl, int userID, int itemID)
        {
            return Process(pageUrl, (web, list) =>
                {
                    var rootWeb = web.Site.RootWeb;
                    LikesLikesEntity likesEntity = likesRepository.GetEntityByUserListItem(rootWeb, userID, list.ID, itemID);

                    if (likesEntity != null)
                    {
                        likesRepository.Delete(likesEntity, rootWeb);

                        bool likesCounterIsAdded;
                        LikesLikesCounterEntity counterEntity = GetOrCreateCounterEntity(rootWeb, list, itemID, out likesCounterIsAdded);

                        if (likesCounterIsAdded) counterEntity.Count = 0;
                        else counterEntity.Count = counterEntity.Count > 0 ? counterEntity.Count - 1 : 0;

                        SaveChanges(rootWeb, likesCounterRepository, counterEntity, likesCounterIsAdded);
                    }

                    return "True";
                });
        }

        /// <summary>
        /// The isAdded flag comes from the get-or-create step: a new entity is added and an
        /// existing one is updated.
        /// </summary>
        private void SaveChanges<T>(SPWeb web, DALTEDOR.Repository.Repository.BaseEntityRepository<T> repository, T entity, bool isAdded) where T : DALTEDOR.Repository.Entities.BaseEntity, new()
        {
            if (isAdded) repository.Add(entity, web);
            else repository.Update(entity, web, false);
        }

        /// <summary>
        /// The item URL, for example "&lt;DefaultDisplayFormUrl&gt;?ID=7", is both the lookup key
        /// and the stored link. The title falls back from Title to FileLeafRef to the item ID. A
        /// null Count is set to 0 so callers can add or subtract, and the out flag tells
        /// SaveChanges whether to Add.
        /// </summary>
        private LikesLikesCounterEntity GetOrCreateCounterEntity(SPWeb web, SPList list, int itemID, out bool likesCounterIsAdded)
        {
            var item = list.GetItemById(itemID);
            string itemUrl = string.Format("{0}?ID={1}", list.DefaultDisplayFormUrl, itemID);
            string itemTitle = ((item["Title"] ?? item["FileLeafRef"]) ?? itemID).ToString();

            LikesLikesCounterEntity counterEntity = likesCounterRepository.GetEntityByItemUrl(web, itemUrl);
            likesCounterIsAdded = (counterEntity == null);

            if (counterEntity == null)
                counterEntity = new LikesLikesCounterEntity();

            if (counterEntity.Count == null)
                counterEntity.Count = 0;

            counterEntity.ItemURLStr = itemUrl;
            counterEntity.Title = itemTitle;
            counterEntity.ItemURL = new SPFieldUrlValue { Url = itemUrl, Description = itemTitle };
            counterEntity.ItemID = itemID;

            return counterEntity;
        }

        /// <summary>
        /// Fills the like entity with the item ID, its display form link labelled with the item
        /// name, the list and web IDs and titles, and the user as a lookup value.
        /// </summary>
        private LikesLikesEntity FillEntity(SPWeb web, SPList list, LikesLikesEntity likesEntity, int itemID, int userID)
        {
            likesEntity.Item = itemID;

            likesEntity.ItemURL = new SPFieldUrlValue();
            likesEntity.ItemURL.Url = string.Format("{0}?ID={1}", list.DefaultDisplayFormUrl, itemID);

            var item = list.GetItemById(itemID);
            var name = item["Title"] ?? item["FileLeafRef"] ?? itemID;

            string strName = name.ToString();
            likesEntity.ItemURL.Description = strName;

            likesEntity.List = list.ID;
            likesEntity.ListTitle = list.Title;

            likesEntity.Web = web.ID;
            likesEntity.WebTitle = web.Title;

            likesEntity.WhoLike = new SPFieldUserValue(web, userID, "");

            return likesEntity;
        }

        /// <summary>
        /// The callback runs while the elevated site and web are still open, and both are disposed
        /// after it returns or throws. The callback's result is passed back unchanged.
        /// </summary>
        private T Process<T>(string pageUrl, System.Func<SPWeb, SPList, T> func)
        {
            var webUrl = ExtractWebUrl(pageUrl);
            var listWebRelativeUrl = ExtractListWebRelativeUrl(pageUrl);

            using (SPSite site = new SPSite(webUrl, SPUserToken.SystemAccount))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    ListService listService = new ListService();
                    SPList list = listService.GetByRelativeUrl(web, listWebRelativeUrl);

                    return func(web, list);
                }
            }
        }

        /// <summary>
        /// Example: ".../sites/a/Lists/Tasks/DispForm.aspx" gives ".../sites/a".
        /// ".../sites/a/Docs/Forms/AllItems.aspx" cuts at "/Forms/" and then drops "Docs", giving
        /// ".../sites/a". Any other URL loses its last two segments, so ".../sites/a/Pages/x.aspx"
        /// gives ".../sites/a".
        /// </summary>
        protected string ExtractWebUrl(string pageUrl)
        {
            if (pageUrl.Contains(URL_SEPARATORS.Lists))
                return pageUrl.Split(new[] { URL_SEPARATORS.Lists }, System.StringSplitOptions.RemoveEmptyEntries)[0];

            int idx = 0;
            string tempResult = "";

            if (pageUrl.Contains(URL_SEPARATORS.Forms))
            {
                tempResult = pageUrl.Split(new[] { URL_SEPARATORS.Forms }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                idx = tempResult.LastIndexOf('/');
                return tempResult.Substring(0, idx);
            }

            idx = pageUrl.LastIndexOf('/');
            tempResult = pageUrl.Substring(0, idx);
            return tempResult.Substring(0, tempResult.LastIndexOf("/"));
        }

        /// <summary>
        /// The query string is removed first. ".../Lists/Tasks/DispForm.aspx" gives "/Lists/Tasks",
        /// with a leading slash. ".../Docs/Forms/AllItems.aspx" gives "Docs", without one.
        /// Otherwise a trailing ".aspx" segment is dropped and the last remaining segment is
        /// returned, so ".../Pages/x.aspx" gives "Pages".
        /// </summary>
        protected string ExtractListWebRelativeUrl(string pageUrl)
        {
            if (pageUrl.Contains("?"))
                pageUrl = pageUrl.Split('?')[0];

            string tempResult = "";
            if (pageUrl.Contains(URL_SEPARATORS.Lists))
            {
                tempResult = pageUrl.Split(new[] { URL_SEPARATORS.Lists }, System.StringSplitOptions.RemoveEmptyEntries)[1];
                return URL_SEPARATORS.Lists + (tempResult.Contains("/") ? tempResult.Substring(0, tempResult.IndexOf("/")) : tempResult);
            }

            int idx = 0;
            string tmpPageUrl = "";
            if (pageUrl.Contains(URL_SEPARATORS.Forms))
            {
                tmpPageUrl = pageUrl.Split(new[] { URL_SEPARATORS.Forms }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                idx = tmpPageUrl.LastIndexOf('/');
                return tmpPageUrl.Substring(idx + 1, tmpPageUrl.Length - idx - 1);
            }

            idx = pageUrl.LastIndexOf('/');
            tempResult = pageUrl.Substring(idx + 1, pageUrl.Length - idx - 1);

            // Only a last segment containing ".aspx" is treated as a page. A URL ending in a
            // folder name keeps that name as the result.
            if (tempResult.Contains(".aspx"))
                tmpPageUrl = pageUrl.Substring(0, idx);
            else
                tmpPageUrl = pageUrl;

            idx = tmpPageUrl.LastIndexOf('/');
            return tmpPageUrl.Substring(idx + 1, tmpPageUrl.Length - idx - 1); 
        }

        /// <summary>
        /// Matches counter entities by the list's display form URL and the given item IDs. The
        /// result is null, not an empty array, when nothing matches. A missing Count or ItemID is
        /// reported as 0.
        /// </summary>
        public LikesCount[] CountLikes(string pageUrl, int[] ids)
        {
            return Process(pageUrl, (web, list) =>
            {
                var rootWeb = web.Site.RootWeb;
                LikesLikesCounterEntity[] counterEntity = likesCounterRepository.GetEntitiesByUrlAndIds(rootWeb, list.DefaultDisplayFormUrl, ids);
                LikesCount[] lc = null;
                if (counterEntity != null && counterEntity.Length > 0)
                {
                    lc = new LikesCount[counterEntity.Length];
                    for (int i = 0; i < counterEntity.Length; i++)
                    {
                        lc[i] = new LikesCount();
                        lc[i].Url = counterEntity[i].ItemURLStr;
                        lc[i].Count = counterEntity[i].Count.HasValue?counterEntity[i].Count.Value:0;
                        lc[i].ItemId = counterEntity[i].ItemID.HasValue?counterEntity[i].ItemID.Value:0;
                    }
                }
                return lc;
            });
        }
    }
}
