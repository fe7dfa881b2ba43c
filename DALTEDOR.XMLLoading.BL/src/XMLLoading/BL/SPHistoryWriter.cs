/*
 * Writes sync history entries into the web's Lists_Sync_History list through a repository. The
 * constructor finds the list and gets the repository up front, so a missing list makes
 * construction fail and Write never runs.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.XMLLoading.Repository;

namespace DALTEDOR.XMLLoading.BL
{
    public class SPHistoryWriter : IHistoryWriter
    {
        readonly SPWeb web;
        XMLLoadingLists_Sync_HistoryRepository lists_Sync_HistoryRepository;
        /// <summary>
        /// One entity object is created here, then refilled and passed to the repository on each
        /// Write call.
        /// </summary>
        XMLLoadingLists_Sync_HistoryEntity historyEntity;

        public SPHistoryWriter(SPWeb web)
        {
            this.web = web;
            IRepositoryFactory factory = new XMLLoadingDataModelRepositoryFactory();
            SPList HistoryList = this.GetHistoryList(web);
            lists_Sync_HistoryRepository = factory.GetRepository(HistoryList) as
                XMLLoadingLists_Sync_HistoryRepository;
            historyEntity = new XMLLoadingLists_Sync_HistoryEntity();
        }

        /// <summary>
        /// SyncManager passes the setting's title as DataSourceName. The counts arrive in delete,
        /// update, insert order, which is not the order of the assignments below.
        /// </summary>
        public void Write(string DataSourceName, int NumDeleteEntities, int NumUpdateEntities, int NumInsertEntities)
        {
            this.historyEntity.List_Settings_DataSource = DataSourceName;
            this.historyEntity.Num_Create_Entries = NumInsertEntities;
            this.historyEntity.Num_Delete_Entries = NumDeleteEntities;
            this.historyEntity.Num_Update_Entries = NumUpdateEntities;
            this.lists_Sync_HistoryRepository.Add(this.historyEntity, this.web);
        }

        private SPList GetHistoryList(SPWeb web)
        {
            string HistoryListInternalName = "Lists_Sync_History";
            SPList list = null;
            ListService listService = new ListService();
            // Looks the list up by internal name. If it is absent, a plain Exception naming the
            // list is thrown.
            if (listService.IsExistByInternalName(web, HistoryListInternalName))
                list = listService.GetByInternalName(web, HistoryListInternalName);
            else
                throw new Exception(String.Format("Список с именем {0} не существует", HistoryListInternalName));
            return list;
        }


    }
}
