/*
 * Holds the configuration of one list sync: where and how to read the source, which options apply,
 * and the field list that drives key matching, filtering and updates. Every member except ID is
 * fixed by the constructor, and fields are appended afterwards through AddFieldSetting.
 */
using System;

namespace DALTEDOR.XMLLoading.BL
{
    public class ListSyncSetting
    {

        String ListInternalName;

        public String FilePath { get; private set; }

        public String FileFormat { get; private set; }

        public String Selector { get; private set; }

        public String List_Settings_Title { get; private set; }

        public String Author { get; private set; }

        public String AccountSync { get; private set; }


        public Boolean DeleteFromList { get; private set; }

        public Boolean Load_File_Before_Sync { get; private set; }

        public Boolean Load_File_From_Library { get; private set; }


        /// <summary>
        /// Starts empty. SyncManager takes its key fields, filter fields, full field list and names
        /// from here.
        /// </summary>
        public FieldInfoCollection FieldInfoCollection { get; private set; }

        /// <summary>ID of the settings item (Lists_Sync), which the file uploading page posts back</summary>
        public int ID { get; set; }


        /// <summary>
        /// The three Boolean options default to false. With DeleteFromList left false, SyncManager
        /// keeps list items that have no matching source row.
        /// </summary>
        public ListSyncSetting(String FilePath, String FileFormat, String Selector, String ListInternalName, String Author, String AccountSync, String List_Settings_Title, Boolean Load_File_From_Library = false, Boolean Load_File_Before_Sync = false, Boolean DeleteFromList = false)
        {
            this.FilePath = FilePath;
            this.FileFormat = FileFormat;
            this.Selector = Selector;
            this.ListInternalName = ListInternalName;
            this.List_Settings_Title = List_Settings_Title;
            this.DeleteFromList = DeleteFromList;
            this.Author = Author;
            this.AccountSync = AccountSync;
            this.Load_File_Before_Sync = Load_File_Before_Sync;
            this.Load_File_From_Library = Load_File_From_Library;
            // A fresh collection is made for each setting, so settings never share field lists.
            this.FieldInfoCollection = new FieldInfoCollection();
        }

        /// <summary>
        /// Fields have to be added before the setting reaches a reader or SyncManager, because both
        /// read FieldInfoCollection directly.
        /// </summary>
        public void AddFieldSetting(FieldInfo fieldInfo)
        {
            this.FieldInfoCollection.Add(fieldInfo);
        }


    }
}
