/*
 * Brings a SharePoint list in line with rows read from a data source. Rows and list items are
 * matched by composite key values: matched items are updated, unmatched rows become new items, and
 * unmatched items are deleted when the setting allows it. One IFieldManager per field translates
 * values in both directions; all are built once per run and disposed at the end. Filter fields
 * narrow which list items take part, and progress goes to an optional log while final counts go to
 * an optional history writer.
 */
using System.Data;
using System.Linq;
using Microsoft.SharePoint;
using System.Collections.Generic;
using System;
using DALTEDOR.Logging;
using DALTEDOR.XMLLoading.Repository;
using System.IO;

namespace DALTEDOR.XMLLoading.BL
{

    public class SyncManager
    {

        /// <summary>
        /// Steps run in a fixed order: check fields, read data, filter items, match keys, update,
        /// delete, add, then write history. An exception at any step stops the run. Items already
        /// saved are not rolled back here.
        /// </summary>
        public void ExecuteSynchronization(IDataReader dataReader, SPSite site, SPWeb web, SPList list, ILog log = null, IHistoryWriter historyWriter = null)
        {

            ListSyncSetting setting = dataReader.setting;
            FieldInfoCollection fieldInfoCollection = setting.FieldInfoCollection;


            if (log != null)
                log.Info($"Проверка заданных настроек синхронизации для списка {list.Title}...",
                    "Синхронизация списков");

            // This check has to come before CreateFieldManagers, which looks each field up by
            // internal name.
            if (!this.CheckFieldExists(fieldInfoCollection, list))
                throw new InvalidDataException(
                    "Одно или несколько полей, заданных в настройках синхронизации для списка, не найдены в списке");

            if (log != null)
                log.Info($"Загрузка данных из источника данных {setting.FilePath}...",
                    "Синхронизация списков");

            DataTable loadedData = dataReader.Read();

            if (log != null)
                log.Info($"Загрузка данных из источника данных {setting.FilePath} прошла успешно!",
                    "Синхронизация списков");

            if (log != null)
                log.Info($"Количество записей в источнике данных {setting.FilePath}: {loadedData.Rows.Count}",
                    "Синхронизация списков");

            // Loads every item of the list into memory. Filtering then happens client side.
            List<SPListItem> items = list.Items.Cast<SPListItem>().ToList();

            if (log != null)
                log.Info($"Количество записей в списке {list.Title}: {items.Count}",
                    "Синхронизация списков");

            // Example: if the source's Region column holds only North and South, a list item with
            // Region East is dropped here. It is then neither updated nor deleted.
            SPListItem[] filteredItems = FilterListItems(loadedData, items, fieldInfoCollection.FilterFields);

            if (log != null)
                log.Info($"Количество записей в списке {list.Title} после применения фильтра: {filteredItems.Length}",
                    "Синхронизация списков");

            FieldInfo[] keyFields = fieldInfoCollection.KeyFields;
            FieldInfo[] fieldsInfo = fieldInfoCollection.All;

            Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldManagerDict =
                CreateFieldManagers(site, web, list, fieldsInfo);

            try
            {

            // ToDictionary throws ArgumentException if two filtered items give the same key, so
            // list keys must be unique within the filtered set.
            Dictionary<CompositeKey, SPListItem> itemKeyToListItemDict =
                filteredItems.ToDictionary(
                    item => new CompositeKey(GetKeyValuesFromSPListItem(item, keyFields, fieldInfoToFieldManagerDict)));

            // Duplicate keys among source rows throw here too, before anything in the list
            // changes.
            Dictionary<CompositeKey, DataRow> containerDataKeyToRowDict = loadedData.Rows.Cast<DataRow>().ToDictionary(
                row => new CompositeKey(GetKeyValuesFromRow(row, keyFields)), row => row);

            // Example: list keys {A,B} and source keys {B,C} give common {B}, delete {A} and
            // insert {C}. Matching relies on CompositeKey's equality.
            CompositeKey[] commonKeys = itemKeyToListItemDict.Keys.Intersect(containerDataKeyToRowDict.Keys).ToArray();
            CompositeKey[] toDeleteKeys = itemKeyToListItemDict.Keys.Where(key => !commonKeys.Contains(key)).ToArray();
            CompositeKey[] toInsertKeys = containerDataKeyToRowDict.Keys.Where(key => !commonKeys.Contains(key)).ToArray();

            if (log != null)
                log.Info($"Количество записей для обновления: {commonKeys.Length}", "Синхронизация списков");

            if (log != null)
                log.Info($"Количество записей для добавления: {toInsertKeys.Length}", "Синхронизация списков");

            // The delete count is logged only when deletion is enabled, because only then is it
            // acted on.
            if (setting.DeleteFromList)
                if (log != null)
                    log.Info($"Количество записей для удаления: {toDeleteKeys.Length}", "Синхронизация списков");

            // Set before any item write. The finally block resets it even if a step throws.
            web.AllowUnsafeUpdates = true;

            if (log != null)
                log.Info($"Обновление записей в списке {list.Title}...", "Синхронизация списков");

            this.UpdateListItems(itemKeyToListItemDict, containerDataKeyToRowDict, commonKeys,
                fieldInfoToFieldManagerDict, fieldsInfo);

            if (log != null)
                log.Info($"Во время синхронизации списка {list.Title} обновлено {commonKeys.Length} записей",
                    "Синхронизация списков");

            int NumUpdatesOps = commonKeys.Length;
            // Stays 0 when deletion is off, so the history entry never reports deletions that did
            // not happen.
            int NumDeleteOps = 0;

            if (setting.DeleteFromList)
            {
                if (log != null)
                    log.Info($"Удаление записей из списка {list.Title} ...", "Синхронизация списков");

                this.DeleteListItems(itemKeyToListItemDict, toDeleteKeys);

                if (log != null)
                    log.Info($"Во время синхронизации списка {list.Title} удалено {toDeleteKeys.Length} записей",
                        "Синхронизация списков");

                NumDeleteOps = toDeleteKeys.Length;
            }


            if (log != null)
                log.Info($"Добавление записей в список {list.Title}...", "Синхронизация списков");

            // Insertion runs after deletion. Both use key sets fixed earlier, so the order does
            // not change which items are touched.
            this.AddListItems(list, containerDataKeyToRowDict, toInsertKeys, fieldInfoToFieldManagerDict,
                fieldsInfo);

            if (log != null)
                log.Info($"Во время синхронизации списка {list.Title} добавлено {toInsertKeys.Length} записей",
                    "Синхронизация списков");


            int NumInsertOps = toInsertKeys.Length;

            if (log != null)
                log.Info("Добавление записи в журнал синхронизации...", "Синхронизация списков");

            // The history entry is written only after every item operation has succeeded.
            if (historyWriter != null)
                historyWriter.Write(setting.List_Settings_Title, NumDeleteOps, NumUpdatesOps, NumInsertOps);

            if (log != null)
                log.Info("Добавление записи в журнал синхронизации прошло успешно", "Синхронизация списков");

            web.AllowUnsafeUpdates = false;

            if (log != null)
                log.Info("Синхронизация прошла успешно!", "Синхронизация списков");
            }
            finally
            {
            web.AllowUnsafeUpdates = false;

            // Managers that hold resources are released whether the run succeeds or fails.
            foreach (IFieldManager fieldManager in fieldInfoToFieldManagerDict.Values)
            {
                if (fieldManager is IDisposable)
                    (fieldManager as IDisposable).Dispose();
            }
            }
        }


        /// <summary>
        /// SPFieldUser derives from SPFieldLookup, so the user test must come first or user fields
        /// would get the lookup manager. Any other field type gets the default manager.
        /// </summary>
        static Dictionary<FieldInfo, IFieldManager> CreateFieldManagers(SPSite site, SPWeb web, SPList list, FieldInfo[] fields)
        {
            Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldSetterDict = new Dictionary<FieldInfo, IFieldManager>();

            foreach (var fieldInfo in fields)
            {
                SPField field = list.Fields.GetFieldByInternalName(fieldInfo.Name);

                if (field is SPFieldUser)
                    fieldInfoToFieldSetterDict.Add(fieldInfo, new UserFieldValueManager(site, web, list, field as SPFieldUser));
                else if (field is SPFieldLookup)
                    fieldInfoToFieldSetterDict.Add(fieldInfo, new LookupFieldValueManager(site, web, list, field as SPFieldLookup));
                else
                    fieldInfoToFieldSetterDict.Add(fieldInfo, new DefaultFieldValueManager(site, web, list, field));
            }

            return fieldInfoToFieldSetterDict;
        }

        /// <summary>
        /// For each key, pairs the existing item with its source row and overwrites every
        /// configured field.
        /// </summary>
        void UpdateListItems(Dictionary<CompositeKey, SPListItem> compositeKeyToListItemDict,
            Dictionary<CompositeKey, DataRow> compositeKeyToRowDict, CompositeKey[] keys,
            Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldSetterDict, FieldInfo[] fieldsInfo)
        {
            Array.ForEach(keys, key =>
            {
                SPListItem item = compositeKeyToListItemDict[key];
                DataRow row = compositeKeyToRowDict[key];
                this.UpdateItem(item, fieldInfoToFieldSetterDict, fieldsInfo, row);
            });
        }

        /// <summary>
        /// Creates a new item for each source-only key. UpdateItem fills it and saves it through
        /// item.Update.
        /// </summary>
        void AddListItems(SPList list, Dictionary<CompositeKey, DataRow> compositeKeyToRowDict, CompositeKey[] keys,
            Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldSetterDict, FieldInfo[] fieldsInfo)
        {
            Array.ForEach(keys, key =>
            {
                SPListItem item = list.AddItem();
                DataRow row = compositeKeyToRowDict[key];
                this.UpdateItem(item, fieldInfoToFieldSetterDict, fieldsInfo, row);
            });
        }


        /// <summary>
        /// Deletes each item at once through SPListItem.Delete. Only keys from the filtered item
        /// set are involved.
        /// </summary>
        void DeleteListItems(Dictionary<CompositeKey, SPListItem> compositeKeyToListItemDict, CompositeKey[] keys)
        {
            Array.ForEach(keys, key =>
            {
                SPListItem item = compositeKeyToListItemDict[key];
                item.Delete();
            });
        }

        private string[] GetKeyValuesFromRow(DataRow row, FieldInfo[] keyFields)
        {
            string[] keyValues = new String[keyFields.Length];

            for (int i = 0; i < keyFields.Length; i++)
            {
                // A null cell in a DataRow reads as DBNull, whose ToString is empty, so missing
                // key values become "".
                keyValues[i] = row[keyFields[i].Name] == null ? "" : row[keyFields[i].Name].ToString();
            }

            return keyValues;
        }

        private string[] GetKeyValuesFromSPListItem(SPListItem item, FieldInfo[] keyFields, Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldManagerDict)
        {
            string[] keyValues = new String[keyFields.Length];

            for (int i = 0; i < keyFields.Length; i++)
                keyValues[i] = fieldInfoToFieldManagerDict[keyFields[i]].Get(item);

            return keyValues;
        }


        /// <summary>
        /// With no filter fields the dictionary is empty and every item is kept. With filter fields
        /// but zero loaded rows, each value set is empty, no item passes, and nothing gets deleted.
        /// </summary>
        SPListItem[] FilterListItems(DataTable table, List<SPListItem> items, FieldInfo[] filteredFields)
        {
            Dictionary<FieldInfo, String[]> filterFieldsToFilterValuesDict =
                this.ExtractFilterValues(table, filteredFields);

            if (filterFieldsToFilterValuesDict.Count == 0)
                return items.ToArray();

            SPListItem[] filteredListItem = items.Where(item => this.IsInFilter(item, filterFieldsToFilterValuesDict))
                .ToArray();


            return filteredListItem;
        }

        /// <summary>
        /// Maps each filter field to the distinct values found in its source column.
        /// </summary>
        Dictionary<FieldInfo, string[]> ExtractFilterValues(DataTable table, FieldInfo[] filteredFields)
        {
            Dictionary<FieldInfo, String[]> filterFieldsToFilterValuesDict = new Dictionary<FieldInfo, string[]>();

            foreach (FieldInfo filteredField in filteredFields)
            {
                HashSet<String> valuesFromColumn = this.GetValuesFromColumn(table.Rows, filteredField.Name);
                filterFieldsToFilterValuesDict.Add(filteredField, valuesFromColumn.ToArray());
            }
            return filterFieldsToFilterValuesDict;
        }

        /// <summary>
        /// An item passes only if, for every filter field, the string form of its raw value appears
        /// among that field's loaded values.
        /// </summary>
        bool IsInFilter(SPListItem item, Dictionary<FieldInfo, string[]> filterFieldsToFilterValuesDict)
        {
            foreach (FieldInfo fieldInfo in filterFieldsToFilterValuesDict.Keys)
            {
                if (!filterFieldsToFilterValuesDict[fieldInfo].Contains(item[fieldInfo.Name]?.ToString()))
                    return false;
            }
            return true;
        }

        HashSet<String> GetValuesFromColumn(DataRowCollection rows, String columnName)
        {
            HashSet<string> set = new HashSet<string>();

            foreach (DataRow row in rows)
                set.Add(row[columnName] as String);

            return set;
        }


        /// <summary>
        /// Returns true as soon as any single cell in any row equals the item's value in the column
        /// of the same name, so one shared cell is enough.
        /// </summary>
        private bool DataTableContainsItem(DataTable table, SPListItem item)
        {
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (Object.Equals(row[column], item[column.ColumnName]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every configured field is written, key fields included, before one Update saves the
        /// item.
        /// </summary>
        void UpdateItem(SPListItem item, Dictionary<FieldInfo, IFieldManager> fieldInfoToFieldSetterDict, FieldInfo[] fieldsInfo, DataRow row)
        {
            try
            {
                foreach (var fieldInfo in fieldsInfo)
                    fieldInfoToFieldSetterDict[fieldInfo].Set(item, row[fieldInfo.Name] as String);

                item.Update();
            }
            catch (Exception ex)
            {
                // Wraps any failure with the row's values joined by newlines. The first bad row
                // stops the whole sync.
                string message = $"Ошибка при обновлении записи {String.Join("\n", row.ItemArray) }";
                throw new InvalidDataException(message, ex);
            }
        }


        bool CheckFieldExists(FieldInfoCollection fieldInfoCollection, SPList list)
        {
            String[] fieldNames = fieldInfoCollection.Names;

            // Returns true only if every configured name exists among the list's fields. An empty
            // name list passes.
            return Array.TrueForAll(fieldNames, fieldName => list.Fields.ContainsField(fieldName));
        }

    }
}
