/*
 * Adjusts fields of a SharePoint list, each found by its static (internal) name through
 * TryGetFieldByStaticName; when no field matches, the methods do nothing. Besides single-field
 * changes (required flag, hiding from forms, deletion, title, lookup creation), it provisions sets
 * of CustomFieldDefinition. CreateLocalizedFieldList first adds any missing field from its Schema
 * and then sets each field's title to its DisplayName. Changes are saved with SPField.Update or
 * SPList.Update before each method returns.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListFieldService
    {
        #region Methods
        #region SetRequired(list, fieldName, isRequired)
        /// <summary>
        /// Sets and saves the Required flag; a missing field is ignored, so the caller gets no sign
        /// that nothing changed.
        /// </summary>
        public virtual void SetRequired(SPList list, string fieldName, bool isRequired)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(isRequired, "isRequired");

            // Try get field by name
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            // If field exists
            if (field!=null)
            {
                field.Required = isRequired;
                field.Update();
            }
        }
        #endregion
        #region HideInAllForm(list, fieldName)
        public virtual void HideInAllForm(SPList list, string fieldName)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");

            // Try get field by name
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            // If field exists
            if (field != null)
            {
                // Required is cleared along with hiding, since a required field absent from the
                // new and edit forms could not be filled in there.
                field.Required = false;
                field.ShowInNewForm = false;
                field.ShowInEditForm = false;
                field.ShowInDisplayForm = false;
                field.Update();
            }
        }
        #endregion
        #region Delete(list, fieldName)
        public virtual void Delete(SPList list, string fieldName)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");

            // Try get field by name
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            // If field exists
            if (field != null)
            {
                // The field is removed by SPField.Delete, and list.Update then saves the list.
                field.Delete();
                list.Update();
            }
        }
        #endregion
        #region CreateLocalizedFieldList(web, listRelativeUrl, fieldDefinitionList)
        /// <summary>
        /// Resolves the list from its web-relative URL through BaseListService, then delegates to
        /// the list overload.
        /// </summary>
        public virtual void CreateLocalizedFieldList(SPWeb web, string listRelativeUrl, List<CustomFieldDefinition> fieldDefinitionList)
        {
            // Check arguments
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listRelativeUrl, "listRelativeUrl");
            CheckHelper.CheckNull(fieldDefinitionList, "fieldDefinitionList");

            // Get list
            SPList list = ListService.GetByRelativeUrl(web, listRelativeUrl);

            // Create localized field list
            CreateLocalizedFieldList(list, fieldDefinitionList);
        }

        #endregion
        #region CreateLocalizedFieldList(list, fieldDefinitionList)
        /// <summary>
        /// Fields are created before titles are set, because LocalizeName finds each field by
        /// static name and skips any that does not exist yet.
        /// </summary>
        public virtual void CreateLocalizedFieldList(SPList list, List<CustomFieldDefinition> fieldDefinitionList)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldDefinitionList, "fieldDefinitionList");

            // Create field list
            CreateFieldList(list, fieldDefinitionList);

            // Localize field names  
            LocalizeName(list, fieldDefinitionList);
        }

        #endregion

        #region LocalizeName(list, fieldDefinitionList)
        /// <summary>
        /// Renames each definition's field, then saves the list once after all of them.
        /// </summary>
        protected virtual void LocalizeName(SPList list, List<CustomFieldDefinition> fieldDefinitionList)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldDefinitionList, "fieldDefinitionList");

            foreach (CustomFieldDefinition item in fieldDefinitionList)
            {
                LocalizeName(list, item);
            }

            list.Update();
        }

        #endregion
        #region LocalizeName(list, cistomField)
        /// <summary>
        /// Writes and saves the title only when it differs from DisplayName, so a repeated run
        /// performs no field updates.
        /// </summary>
        protected virtual void LocalizeName(SPList list, CustomFieldDefinition cistomField)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(cistomField, "cistomField");

            // Try get field by name
            SPField field = list.Fields.TryGetFieldByStaticName(cistomField.Name);
            // If field exists
            if (field != null && field.Title != cistomField.DisplayName)
            {
                // Set title
                field.Title = cistomField.DisplayName;
                // Update
                field.Update();
            }
        }

        #endregion
        #region LocalizeName(list, fieldName, fieldDisplayName)
        /// <summary>
        /// Renames a single field, given its static name and the new display title.
        /// </summary>
        public virtual void LocalizeName(SPList list, string fieldName, string fieldDisplayName)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldDisplayName, "fieldDisplayName");

            // Try get field by name
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            // If field exists
            if (field != null && field.Title != fieldDisplayName)
            {
                // Set title
                field.Title = fieldDisplayName;
                // Update
                field.Update();
            }
        }

        #endregion
        #region CreateFieldList(list, fieldDefinitionList)
        /// <summary>
        /// Existence is checked by item.Name while the field is created from item.Schema, so both
        /// must name the same static field for a repeated call to skip it. A field that already
        /// exists is left as it is and not updated from Schema.
        /// </summary>
        protected virtual void CreateFieldList(SPList list, List<CustomFieldDefinition> fieldDefinitionList)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldDefinitionList, "fieldDefinitionList");

            foreach (CustomFieldDefinition item in fieldDefinitionList)
            {
                SPField field = list.Fields.TryGetFieldByStaticName(item.Name);
                if (field == null)
                    list.Fields.AddFieldAsXml(item.Schema);
            }

            list.Update();
        }

        #endregion
        #region CreateLookup(list, fieldName, lookupListID, lookupListFieldName, isMultipleValue)
        /// <summary>
        /// Создание Lookup поля
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fieldName"></param>
        /// <param name="lookupListID">ID списка</param>
        /// <param name="lookupListFieldName">Поле отображаемое из списка</param>
        public virtual void CreateLookup(SPList list, string fieldName, Guid lookupListID, string lookupListFieldName, bool isMultipleValue)
        {
            // Check arguments
            CheckHelper.CheckNull(list, "list");
            // Nothing changes if a field named fieldName already exists, so an existing lookup
            // keeps its target, display field and multiplicity. Otherwise AddLookup creates a
            // non-required lookup to lookupListID, and the internal name it returns is wrapped in
            // a new SPFieldLookup. AllowMultipleValues and LookupField, the target list's field
            // shown as the value, are then set and saved with Update.
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListID, "lookupListID");
            CheckHelper.CheckNull(lookupListFieldName, "lookupListFieldName");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(isMultipleValue, "isMultipleValue");

            // Если не существует поля то создаем его
            if (list.Fields.TryGetFieldByStaticName(fieldName) == null)
            {
                // Добавляем поле
                string fieldId = list.Fields.AddLookup(fieldName, lookupListID, false);
                // Получаем новое поле
                SPField field = new SPFieldLookup(list.Fields, fieldId);

                // Устанавливаем параметры Lookup поля
                ((SPFieldLookup)field).AllowMultipleValues = isMultipleValue;
                ((SPFieldLookup)field).LookupField = lookupListFieldName;
                // Update
                field.Update();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Creates a new BaseListService on every access.
        /// </summary>
        private BaseListService ListService
        {
            get { return new BaseListService(); }
        }
    }
}
