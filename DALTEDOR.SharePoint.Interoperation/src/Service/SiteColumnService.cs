/*
 * Creates, changes, localizes and deletes site columns in a web's field collection. The creation
 * methods add a field, reload it by the internal name SharePoint returns, set its properties and
 * call Update. Changes to existing fields go through SetFieldProperty, which resolves the field
 * with GetField and saves it through Update, switching AllowUnsafeUpdates on around the save.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using DALTEDOR.Core;


namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class SiteColumnService
    {
        public SPField CreateSiteColumn(SPWeb web, string internalName, string displayName, SPFieldType fieldType,
                                        string groupDescriptor, bool fldRequired, bool EnforceUniqueValue)
        {
            // Fields.Add returns the internal name actually assigned, and that name, not the one
            // passed in, is used to reload the field.
            string id = web.Fields.Add(internalName, fieldType, fldRequired);
            SPField field = web.Fields.GetFieldByInternalName(id);
            field.Group = groupDescriptor;
            field.Required = fldRequired;
            field.EnforceUniqueValues = EnforceUniqueValue;
            // A null display name falls back to the internal name, so ("DocCode", null) gives the
            // title "DocCode".
            field.Title = displayName == null ? internalName : displayName;
            field.Update();
            return field;
        }

        public SPField CreateChoiceColumn(SPWeb web, string internalName, string displayName, string groupDescriptor, bool fldRequired, string[] choiceList,
            string defaultValue, bool isMultiChoice = false)
        {
            SPFieldType choiseType = isMultiChoice ? SPFieldType.MultiChoice : SPFieldType.Choice;
          
            string id = web.Fields.Add(internalName, choiseType, fldRequired);
            // SPFieldChoice derives from SPFieldMultiChoice, so one variable of the base type
            // serves both kinds of field.
            SPFieldMultiChoice field = isMultiChoice ? web.Fields.GetFieldByInternalName(id) as SPFieldMultiChoice : web.Fields.GetFieldByInternalName(id) as SPFieldChoice;
            field.Group = groupDescriptor;
            field.Required = fldRequired;
            field.Title = displayName == null ? internalName : displayName;
            field.Choices.AddRange(choiceList);
            // A null or empty default leaves the field without a default value.
            if (!String.IsNullOrEmpty(defaultValue))
            {
                field.DefaultValue = defaultValue;
            }
            field.Update();

            return field;
        }

        public void CreateSiteColumn(SPWeb web, string schemaXml)
        {
            web.Fields.AddFieldAsXml(schemaXml);
        }

        /// <summary>
        /// Returns one field per requested name, in the same order as the input array.
        /// </summary>
        public SPField[] GetSiteColumnsByNames(SPWeb web, string[] fieldsDisplayNames)
        {
            var fields = new List<SPField>();

            for (int i = 0; i < fieldsDisplayNames.Length; i++)
            {
                fields.Add(web.Fields.GetField(fieldsDisplayNames[i]));
            }
            return fields.ToArray();
        }

        public void CreateLookup(SPWeb web, string internalName, string displayName, string group,
            string lookupListInternalName, string lookupListFieldDisplayName, bool isMultipleValue)
        {
            // The target list is resolved by internal name before the column is created.
            // lookupListFieldDisplayName is then resolved on that list to its internal name, which
            // is what LookupField expects.
            SPList lookupList = new ListService().GetByInternalName(web, lookupListInternalName);

            web.AllowUnsafeUpdates = true;
            web.Fields.AddLookup(internalName, lookupList.ID, false);
            SPFieldLookup addedLookupColumn = (SPFieldLookup)web.Fields.GetField(internalName);
            addedLookupColumn.Title = displayName;
            addedLookupColumn.Group = group;
            addedLookupColumn.LookupField = lookupList.Fields.GetField(lookupListFieldDisplayName).InternalName;
            // The column is indexed and uses RelationshipDeleteBehavior None, so deleting a
            // looked-up item imposes no cascade or restriction.
            addedLookupColumn.AllowMultipleValues = isMultipleValue;
            addedLookupColumn.Indexed = true;
            addedLookupColumn.RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None;
            addedLookupColumn.Update();
            web.AllowUnsafeUpdates = false;
        }


        public void CreateDependedLookupField(SPWeb web, string siteLookupFieldInternalName, string createdDependLookupFieldDisplayName,
            SPList lookupList, string dependLookupFieldInternalName, string createdDependLookupFieldInternalName)
        {
            SPFieldLookup parentField = web.Fields.TryGetFieldByStaticName(siteLookupFieldInternalName) as SPFieldLookup;


            web.AllowUnsafeUpdates = true;
            // When no internal name is given, the display name is used as the name of the new
            // dependent field, which is attached to the parent lookup found by static name.
            string newFieldInternalName = web.Fields.AddDependentLookup(createdDependLookupFieldInternalName == null
                ? createdDependLookupFieldDisplayName : createdDependLookupFieldInternalName, parentField.Id);
            SPFieldLookup newField = (SPFieldLookup)web.Fields.GetFieldByInternalName(newFieldInternalName);
            newField.LookupWebId = web.ID; //Hack for fields in cross-sites 
            // The projected column is resolved on the given list by its internal name.
            newField.LookupField = lookupList.Fields.GetFieldByInternalName(dependLookupFieldInternalName).InternalName;
            newField.Title = createdDependLookupFieldDisplayName;
            newField.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void DeleteIfExists(SPWeb web, string fieldName)
        {
            web.AllowUnsafeUpdates = true;

            // Deleting only when the field is present makes repeated calls harmless.
            if (web.Fields.ContainsField(fieldName))
                web.Fields.Delete(fieldName);

            web.AllowUnsafeUpdates = false;
        }

        public void LocalizeName(SPWeb web, string fieldName, string fieldDisplayName)
        {
            // LCID of the Russian culture; the localized title is stored for that UI culture only.
            const int ruLangId = 1049;
            SPField field = web.Fields.TryGetFieldByStaticName(fieldName);

            Contract.Assert(field != null);

            CultureInfo ruCultureInfo = new CultureInfo(ruLangId);

            // Returns early when the Russian title already equals fieldDisplayName, so nothing is
            // saved.
            if (field.TitleResource.GetValueForUICulture(ruCultureInfo) == fieldDisplayName) 
                return;

            field.Title = fieldDisplayName;

            web.AllowUnsafeUpdates = true;
            field.Update();
            // The resource value is set after field.Update and saved separately by
            // TitleResource.Update.
            field.TitleResource.SetValueForUICulture(ruCultureInfo, fieldDisplayName);

            field.TitleResource.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void SetFieldValidationFormula(SPWeb web, 
            string fieldName,
            string validationFormula, 
            string validationMessage)
        {
            SetFieldProperty(web, fieldName, field =>
            {
                field.ValidationFormula = validationFormula;
                field.ValidationMessage = validationMessage;
            });
        }

        /// <summary>
        /// The action runs on the field before it is saved, so any number of properties can be set
        /// with one save.
        /// </summary>
        private void SetFieldProperty(SPWeb web, string internalName, Action<SPField> action)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(internalName, "internalName");

            var field = GetField(web, internalName);
            action(field);
            Update(web, field);
        }

        private SPField GetField(SPWeb web, string fieldName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(fieldName, "fieldName");

            // TryGetFieldByStaticName returns null instead of throwing when no field matches; the
            // assertion reports that case.
            var field = web.Fields.TryGetFieldByStaticName(fieldName);

            Contract.Assert(field != null, string.Format("Поля {0} не существует или его тип не DateTime", fieldName));

            return field;
        }

        public void Update(SPWeb web, SPField field)
        {
            web.AllowUnsafeUpdates = true;
            field.Update();
            web.AllowUnsafeUpdates = false;
        }
    }
}
