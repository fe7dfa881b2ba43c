using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;
using System.Web.UI.WebControls.WebParts;
using WebPart = Microsoft.SharePoint.WebPartPages.WebPart;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    ///     базовый класс для сервисов по инициализации url заголовка на webparts
    /// </summary>
    public class BaseWebPartTitleUrlService
    {
        /// <summary>
        ///     установка url для заголовка webpart
        /// </summary>
        /// <param name="customPageIdList"></param>
        /// <param name="web"></param>
        public virtual void Process(SPWeb web, List<CustumPageWebPartInfo> customPageIdList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(customPageIdList, "customPageIdList");

            foreach (CustumPageWebPartInfo item in customPageIdList)
            {
                this.Process(web, item);
            }
        }


        /// <summary>
        ///     установка url для заголовка webpart
        /// </summary>
        /// <param name="customPageId"></param>
        /// <param name="web"></param>
        protected virtual void Process(SPWeb web, CustumPageWebPartInfo customPageId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(customPageId, "customPageId");

            SPFile file = web.GetFile(customPageId.PageUrl);
            using (SPLimitedWebPartManager webPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                try
                {
                    this.Process(customPageId, webPartManager);

                    file.Update();
                }
                finally
                {
                    webPartManager.Web.Dispose();
                }
            }
        }

        /// <summary>
        ///     установка url для заголовка webpart'а
        /// </summary>
        /// <param name="customPageId"></param>
        /// <param name="webPartManager"></param>
        protected virtual void Process(CustumPageWebPartInfo customPageId, SPLimitedWebPartManager webPartManager)
        {
            CheckHelper.CheckNull(webPartManager, "webPartManager");
            CheckHelper.CheckNull(customPageId, "customPageId");

            foreach (var webPartObj in webPartManager.WebParts)
            {
                if (webPartObj is WebPart)
                {
                    this.InitWebPart(webPartManager, customPageId, (WebPart)webPartObj);
                }
            }
        }


        /// <summary>
        ///     установка значения для titleUrl webpart
        /// </summary>
        /// <param name="webPartManager"></param>
        /// <param name="custumPageWebPartInfo"></param>
        /// <param name="webPart"></param>
        protected virtual void InitWebPart(SPLimitedWebPartManager webPartManager, CustumPageWebPartInfo custumPageWebPartInfo, WebPart webPart)
        {
            CheckHelper.CheckNull(webPartManager, "webPartManager");
            CheckHelper.CheckNull(custumPageWebPartInfo, "custumPageWebPartInfo");
            CheckHelper.CheckNull(webPart, "webPart");

            // если в списке titl url webpartов для страницы есть такой webpart, то ему сохраним titleurl
            if (custumPageWebPartInfo.WebPartTitleUrlDict.ContainsKey(webPart.Title))
            {
                webPart.TitleUrl = custumPageWebPartInfo.WebPartTitleUrlDict[webPart.Title];
                webPartManager.SaveChanges(webPart);
            }
        }
    }
}
