/*
 * Keeps two lookup columns in step across lists and sites: when an item is added or updated, each
 * SPFieldDualListItem column on it that names a reverse field has its values mirrored into that
 * reverse field on the items it points to. The handlers parse the column's current value into
 * _resultLookup and store the event properties and field in instance fields. They then run
 * ProcessUpdate with elevated privileges; the elevated delegate takes no arguments, so it reads
 * that shared state. ProcessUpdate either strips every back-reference to the item when the column
 * is empty, or calls UpdateFieldsValues to drop stale back-references and add new ones. Event
 * firing is off during these writes, so saving the other items does not raise these handlers
 * again.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;

using System.Collections.Generic;

namespace DALTEDOR.LookupColumn.WebControls
{

    /// <summary>
    /// Instance fields carry state from the handler to the elevated methods, so each must be set
    /// before ProcessUpdate runs, and each is overwritten for the next column in the loop.
    /// </summary>
    public class DualCrossSiteLookupEventReceiver : SPItemEventReceiver
    {
        /// <summary>
        /// Event data of the current call; ProcessUpdate and the methods it calls take the site,
        /// web, list and item IDs from it.
        /// </summary>
        private SPItemEventProperties _eventProperties = null;
        /// <summary>
        /// Column being synchronised; its LookupWebId, LookupList and InternalReverseFieldName
        /// locate the reverse column on the other side.
        /// </summary>
        private SPFieldDualListItem _currentField = null;

        /// <summary>
        /// An item was added.
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            _eventProperties = properties;

            // Each dual column on the item is handled in turn, with one elevated pass per column,
            // reusing the shared fields.
            foreach (SPField field in properties.ListItem.Fields)
            {
                if (field is SPFieldDualListItem)
                {
                    try
                    {
                        _currentField = field as SPFieldDualListItem;
                        // A column with no reverse field name has nothing to mirror, so it is
                        // skipped.
                        if (String.IsNullOrEmpty(_currentField.ReverseFieldName))
                            continue;
                        // Reset first, so a column whose value is null reaches ProcessUpdate as
                        // empty instead of carrying over the previous column's values.
                        _resultLookup = null;
                        if (properties.ListItem[field.Title] != null)
                        {
                            // The stored value is parsed from its string form, for example
                            // "3;#Alpha;#5;#Beta" gives two lookup values with IDs 3 and 5;
                            // _resultLookup then gets a separate collection holding the same
                            // values.
                            _afterLookup = new SPFieldLookupValueCollection(properties.ListItem[field.Title].ToString());
                            _resultLookup = new SPFieldLookupValueCollection();
                            _resultLookup.AddRange(_afterLookup);
                        }

                        // RunWithElevatedPrivileges runs ProcessUpdate under the application pool
                        // identity, so the SPSite objects opened inside it can write to the
                        // reverse list even when the current user cannot.
                        SPSecurity.CodeToRunElevated process = new SPSecurity.CodeToRunElevated(ProcessUpdate);
                        SPSecurity.RunWithElevatedPrivileges(process);
                    }
                    catch { }
                }
            }
            base.ItemAdded(properties);
        }

        /// <summary>
        /// An item was updated.
        /// </summary>
        public override void ItemUpdated(SPItemEventProperties properties)
        {
            // Same steps as ItemAdded, run after the item is saved, so the value read is the
            // updated one.
            _eventProperties = properties;

            foreach (SPField field in properties.ListItem.Fields)
            {
                if (field is SPFieldDualListItem)
                {
                    try
                    {
                        _currentField = field as SPFieldDualListItem;
                        if (String.IsNullOrEmpty(_currentField.ReverseFieldName))
                            continue;
                        _resultLookup = null;
                        if (properties.ListItem[field.Title] != null)
                        {
                            _afterLookup = new SPFieldLookupValueCollection(properties.ListItem[field.Title].ToString());
                            _resultLookup = new SPFieldLookupValueCollection();
                            _resultLookup.AddRange(_afterLookup);
                        }

                        SPSecurity.CodeToRunElevated process = new SPSecurity.CodeToRunElevated(ProcessUpdate);
                        SPSecurity.RunWithElevatedPrivileges(process);
                    }
                    catch { }
                }
            }

            base.ItemUpdated(properties);
        }

        /// <summary>
        /// An item was is being deleted.
        /// </summary>
        public override void ItemDeleting(SPItemEventProperties properties)
        {
            base.ItemDeleting(properties);
        }

        #region custom methods

        /// <summary>
        /// Sync reverse lookups
        /// </summary>
        private void ProcessUpdate()
        {
            try
            {
                // Turned off before any write so that SystemUpdate on reverse items does not start
                // their item event receivers; the finally block turns it back on even when an
                // update throws.
                DisableEventFiring();
                // Если после обновления лукап не содержит значений, нужно очистить все указывающие на обновляемый элемент лукапы
                if (_resultLookup == null || _resultLookup.Count == 0)
                    this.DeletePoitingLookups();
                else
                {
                    this.UpdateFieldsValues();
                }
            }
            catch (Exception ex)
            {
                // Errors go to the trace log and are not rethrown, so the event completes and the
                // item stays saved even when syncing its reverse links fails.
                System.Diagnostics.Trace.TraceError("DualCrossSiteLookupEventReceiver.ProcessUpdate: " + ex.ToString());
            }
            finally
            {
                EnableEventFiring();
            }
        }

        /// <summary>
        /// Remove poining values.
        /// </summary>
        private void DeletePoitingLookups()
        {
            // Opens its own SPSite from the ID so it carries the elevated token; the web and list
            // come from the event's relative URL and list ID.
            Guid siteId = _eventProperties.SiteId;
            string relatveWebUrl = _eventProperties.RelativeWebUrl;

            using (SPSite site = new SPSite(siteId))
            {
                using (SPWeb web = site.OpenWeb(relatveWebUrl))
                {
                    SPList list = web.Lists[_eventProperties.ListId];

                    // The reverse column lives in the list the dual column looks up, which may sit
                    // in another web of the same site collection.
                    using (SPWeb lookedUpWeb = site.OpenWeb(_currentField.LookupWebId))
                    {
                        SPList lookupList = lookedUpWeb.Lists[new Guid(_currentField.LookupList)];
                        SPFieldDualListItem lookupListWeldDual = lookupList.Fields.GetFieldByInternalName(_currentField.InternalReverseFieldName) as SPFieldDualListItem;
                        // Reverse items are fetched by Queries.GetLookupItemsRecursiveAll for the
                        // reverse column and this item's ID; the loop below still checks each
                        // value for that ID before changing anything.
                        SPListItemCollection reverseListItems = Queries.GetLookupItemsRecursiveAll(lookupList, lookupListWeldDual.InternalName, _eventProperties.ListItemId);

                        foreach (SPListItem reverseLisItem in reverseListItems)
                        {
                            // The string form of the reverse value is parsed, the entry whose
                            // LookupId equals this item's ID is removed, and the rest is written
                            // back: the whole collection for a multi-value column, otherwise the
                            // first remaining value or null.
                            SPFieldLookupValueCollection reverseLookupValues = new SPFieldLookupValueCollection(reverseLisItem[lookupListWeldDual.Title].ToString());
                            foreach (SPFieldLookupValue reverseLookupValue in reverseLookupValues)
                                if (reverseLookupValue.LookupId == _eventProperties.ListItemId)
                                {
                                    reverseLookupValues.Remove(reverseLookupValue);
                                    if (lookupListWeldDual.AllowMultipleValues)
                                        reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues;
                                    else if (reverseLookupValues.Count > 0)
                                        reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues[0];
                                    else
                                        reverseLisItem[lookupListWeldDual.Title] = null;
                                    // SystemUpdate(false) saves without changing Modified or
                                    // Editor and without a new version; the break stops
                                    // enumeration right after Remove, so the changed collection is
                                    // not iterated further.
                                    reverseLisItem.SystemUpdate(false);
                                    break;
                                }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Update poining lookups including removing and adding updates
        /// </summary>
        private void UpdateFieldsValues()
        {
            // Synchronises in two passes: first over items that already refer back to this item,
            // then over IDs that this item newly references.
            Guid siteId = _eventProperties.SiteId;
            string relatveWebUrl = _eventProperties.RelativeWebUrl;

            using (SPSite site = new SPSite(siteId))
            {
                using (SPWeb web = site.OpenWeb(relatveWebUrl))
                {
                    // Lets updates through this web proceed without a form digest check.
                    web.AllowUnsafeUpdates = true;

                    // Получили лист текущего объекта
                    SPList list = web.Lists[_eventProperties.ListId];
                    using (SPWeb lookedUpWeb = site.OpenWeb(_currentField.LookupWebId))
                    {
                        // Получили обратный лукап
                        SPList lookupList = lookedUpWeb.Lists[new Guid(_currentField.LookupList)];
                        // The reverse column is found by internal name in the looked-up list; the
                        // same field object drives both passes.
                        SPFieldDualListItem lookupListWeldDual = lookupList.Fields.GetFieldByInternalName(_currentField.InternalReverseFieldName) as SPFieldDualListItem;
                        // Превращаем лукап в int
                        List<int> currentLookupValues = _resultLookup.ConvertAll(Converters.SPFieldLookupValueToItemIdConverter);

                        // Получили все элементы в обратном лукапе, которые связаны с текущим элементом
                        SPListItemCollection reverseListItems = Queries.GetLookupItemsRecursiveAll(lookupList, lookupListWeldDual.InternalName, _eventProperties.ListItemId);

                        // Пробегаем по ним и сверяем содержимое обратного поля со списком результата
                        foreach (SPListItem reverseLisItem in reverseListItems)
                        {
                            // Уже связанные с текущим элементом элементы не трогаем
                            if (currentLookupValues.Contains(reverseLisItem.ID))
                                currentLookupValues.Remove(reverseLisItem.ID);
                            else // Устаревшие значения жестко удаляем
                            {
                                // Example: this item 7 now points to {3, 5}, and items {5, 9}
                                // point back to it. Item 5 is kept and dropped from the pending
                                // list, leaving {3}. Item 9 reaches this branch and loses its
                                // reference to 7. The second loop then adds 7 to item 3.
                                SPFieldLookupValueCollection reverseLookupValues = new SPFieldLookupValueCollection(reverseLisItem[lookupListWeldDual.Title].ToString());
                                foreach (SPFieldLookupValue reverseLookupValue in reverseLookupValues)
                                    if (reverseLookupValue.LookupId == _eventProperties.ListItemId)
                                    {
                                        reverseLookupValues.Remove(reverseLookupValue);
                                        if (lookupListWeldDual.AllowMultipleValues)
                                            reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues;
                                        else if (reverseLookupValues.Count > 0)
                                            reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues[0];
                                        else
                                            reverseLisItem[lookupListWeldDual.Title] = null;
                                        reverseLisItem.SystemUpdate(false);
                                        break;
                                    }
                            }
                        }
                        // Добавляем новые связи
                        foreach (int lookupValue in currentLookupValues)
                        {
                            // Each remaining ID is a looked-up item that does not yet refer back;
                            // this item's ID is appended to its reverse value with an empty
                            // display text.
                            SPListItem reverseLisItem = lookupList.GetItemById(lookupValue);
                            SPFieldLookupValueCollection reverseLookupValues = null;
                            if(reverseLisItem[lookupListWeldDual.Title] != null)
                                reverseLookupValues = new SPFieldLookupValueCollection(reverseLisItem[lookupListWeldDual.Title].ToString());
                            // For a single-value reverse column the old value is discarded, so the
                            // collection holds only this item's ID.
                            if (reverseLookupValues == null || !lookupListWeldDual.AllowMultipleValues)
                                reverseLookupValues = new SPFieldLookupValueCollection();
                            reverseLookupValues.Add(new SPFieldLookupValue(_eventProperties.ListItemId, ""));

                            // A single-value reverse item can refer back to one item only, so any
                            // other item of this list whose dual column points at it first loses
                            // that pointer. Example: item 3 refers back to 4 and now item 7 picks
                            // 3; item 4's reference to 3 is removed, then item 3 is set to 7.
                            if (!lookupListWeldDual.AllowMultipleValues)
                            {
                                SPListItemCollection currentReversedListItems = Queries.GetLookupItemsRecursiveAll(list, _currentField.InternalName, lookupValue);
                                foreach (SPListItem item in currentReversedListItems)
                                {
                                    // The current item keeps its own reference to the looked-up
                                    // item.
                                    if (item.ID == _eventProperties.ListItemId)
                                        continue;

                                    // Only the first entry with that ID is removed; the remaining
                                    // values are written according to whether the dual column
                                    // itself allows several values.
                                    SPFieldLookupValueCollection itemLookupValues = new SPFieldLookupValueCollection(item[_currentField.Title].ToString());
                                    foreach (SPFieldLookupValue itemLookupValue in itemLookupValues)
                                        if (itemLookupValue.LookupId == lookupValue)
                                        {
                                            itemLookupValues.Remove(itemLookupValue);
                                            break;
                                        }
                                    if (_currentField.AllowMultipleValues)
                                        item[_currentField.Title] = itemLookupValues;
                                    else if (itemLookupValues.Count > 0)
                                        item[_currentField.Title] = itemLookupValues[0];
                                    else
                                        item[_currentField.Title] = null;
                                    item.SystemUpdate(false);
                                }
                                // Для single лукапов определяем продолжение связей старого значения и обрываем их
                                reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues[0];
                                reverseLisItem.SystemUpdate(false);
                            }
                            else
                            {
                                // A multi-value reverse item keeps its earlier references and
                                // gains this one.
                                reverseLisItem[lookupListWeldDual.Title] = reverseLookupValues;
                                reverseLisItem.SystemUpdate(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first value whose LookupId matches and returns the same collection; the
        /// break ends the loop right after Remove, so the modified collection is not enumerated
        /// further.
        /// </summary>
        private SPFieldLookupValueCollection RemoveLookupValue(SPFieldLookupValueCollection values, int itemIdToRemove)
        {
            foreach (SPFieldLookupValue value in values)
            {
                if (value.LookupId == itemIdToRemove)
                {
                    values.Remove(value);
                    break;
                }
            }

            return values;
        }

        /// <summary>
        /// Writes values into the field with the given display name in the same shape as the inline
        /// code above: the collection when multi is true, else the first value or null, then saves
        /// with SystemUpdate(false).
        /// </summary>
        private void SetItemLookupValues(SPListItem item, SPFieldLookupValueCollection values, String displayName, bool multi)
        {
            if (multi)
                item[displayName] = values;
            else if (values.Count > 0)
                item[displayName] = values[0];
            else
                item[displayName] = null;
            item.SystemUpdate(false);
        }

        #endregion

        #region custom fields

        /// <summary>
        /// Parsed value of the current column; _resultLookup holds a second collection with the
        /// same entries, and null there means the column is empty.
        /// </summary>
        private SPFieldLookupValueCollection _afterLookup = null;
        private SPFieldLookupValueCollection _resultLookup = null;

        #endregion
    }
}
