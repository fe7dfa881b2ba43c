/*
 * Builds ListSyncSetting objects for one target list from two SharePoint configuration lists,
 * Lists_Sync and Fields_Sync, on the web at the given URL. The constructor opens the site and web
 * and resolves both lists, throwing if either is missing. ReadSettings keeps the list-setting
 * entries whose List_Internal_Name matches, attaches field-setting entries by their
 * List_Settings_ID lookup, and turns each field entry into a FieldInfo. The opened site and web
 * are disposed only in the finalizer.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.XMLLoading.Repository;
using System;
using System.Collections.Generic;

namespace DALTEDOR.XMLLoading.BL
{
    public class FromSPListSettingsReader : ISettingsReader
    {
        private SPSite site;
        private SPWeb web;

        private string listInternalName;

        private SPList listsSyncSettings;
        private SPList fieldsSyncSettings;

        public FromSPListSettingsReader(string webUrl, string listInternalName)
        {
            this.listInternalName = listInternalName;

            var uri = new Uri(webUrl);

            this.site = new SPSite(uri.AbsoluteUri);
            this.web = this.site.OpenWeb(uri.AbsolutePath);

            // This call must come after web is assigned, because both lists are looked up on it.
            InitializeLists(listInternalName);
        }

        public ListSyncSetting[] ReadSettings()
        {
            IRepositoryFactory repositoryFactory = new XMLLoadingDataModelRepositoryFactory();

            XMLLoadingLists_SyncRepository listSettingRepository = repositoryFactory.GetRepository(listsSyncSettings) as XMLLoadingLists_SyncRepository;
            XMLLoadingFields_SyncRepository fieldSettingRepository = repositoryFactory.GetRepository(fieldsSyncSettings) as XMLLoadingFields_SyncRepository;

            XMLLoadingLists_SyncEntity[] listSettingEntities = listSettingRepository.GetAllEntities(web, false);

            Dictionary<XMLLoadingLists_SyncEntity, List<XMLLoadingFields_SyncEntity>> currentListSettings
                = new Dictionary<XMLLoadingLists_SyncEntity, List<XMLLoadingFields_SyncEntity>>();

            // Several list-setting entries can share the same internal name, and each yields its
            // own ListSyncSetting.
            Array.ForEach(listSettingEntities, entity =>
            {
                if (entity.List_Internal_Name == listInternalName)
                {
                    currentListSettings.Add(entity, new List<XMLLoadingFields_SyncEntity>());
                }
            });

            XMLLoadingFields_SyncEntity[] fieldSettingEntities = fieldSettingRepository.GetAllEntities(web, false);

            // Each field entry is compared with every kept list setting. Field entries whose
            // lookup points at a setting for another list are dropped.
            Array.ForEach(fieldSettingEntities, entity =>
            {
                foreach (XMLLoadingLists_SyncEntity setting in currentListSettings.Keys)
                {
                    if (setting.ID == entity.List_Settings_ID.LookupId)
                        currentListSettings[setting].Add(entity);
                }
            });

            // The array is empty when no list-setting entry names this list.
            ListSyncSetting[] settings = new ListSyncSetting[currentListSettings.Count];
            int i = 0;
            foreach (XMLLoadingLists_SyncEntity listSetting in currentListSettings.Keys)
            {
                // Author and AccountSync are converted to strings, with null becoming an empty
                // string.
                settings[i] = new ListSyncSetting(
                     listSetting.File_Path,
                     listSetting.File_Format,
                     listSetting.Selector,
                     listSetting.List_Internal_Name,
                       listSetting.Author == null ? "" : listSetting.Author.ToString(),
                        listSetting.AccountSync == null ? "" : listSetting.AccountSync.ToString(),
                     listSetting.Title,
                     listSetting.Load_File_From_Library,
                     listSetting.Load_File_Before_Sync,
                     listSetting.DeleteFromList
                 );
                // The setting carries the ID of its Lists_Sync entry.
                settings[i].ID = listSetting.ID;

                foreach (XMLLoadingFields_SyncEntity fieldSetting in currentListSettings[listSetting])
                {
                    // The arguments map in order to the FieldInfo constructor: list field name,
                    // selector, filter flag and key flag.
                    settings[i].AddFieldSetting(new FieldInfo(
                        fieldSetting.Field_Internal_Name_In_List,
                        fieldSetting.Selector,
                        fieldSetting.Is_Filter_Field,
                        fieldSetting.Is_Key_Field
                        ));
                }

                i++;
            }

            return settings;
        }

        private void InitializeLists(string listInternalName)
        {
            var elistService = new ListService();

            // Existence is checked before fetching, so a missing list raises an exception that
            // names it.
            if (elistService.IsExistByInternalName(web, "Lists_Sync"))
                listsSyncSettings = elistService.GetByInternalName(web, "Lists_Sync");
            else throw new Exception(String.Format("Список с именем {0} не существует", "Lists_Sync"));

            if (elistService.IsExistByInternalName(web, "Fields_Sync"))
                fieldsSyncSettings = elistService.GetByInternalName(web, "Fields_Sync");
            else throw new Exception(String.Format("Список с именем {0} не существует", "Fields_Sync"));

            // Rejects a null result from GetByInternalName with an ArgumentException whose
            // parameter name is the list name.
            ThrowIfNull("Lists_Sync", listsSyncSettings);
            ThrowIfNull("Fields_Sync", fieldsSyncSettings);

        }

        private void ThrowIfNull(string name, SPList list)
        {
            if (list == null)
                throw new ArgumentException("List does not exists at the specified List Internal Name", name);
        }

        /// <summary>
        /// Disposes the web before its site. As a finalizer, it runs only when the garbage
        /// collector collects the reader, not at a predictable point.
        /// </summary>
        ~FromSPListSettingsReader()
        {
            if (web != null)
                web.Dispose();
            if (site != null)
                site.Dispose();
        }
    }
}
