/*
 * Adds a lookup-with-picker column of type SPFieldDualListItem to a SharePoint list through three
 * ListFieldService extension overloads, which differ in where the lookup list lives: the target
 * list's own web, a web opened inside the target's site collection, or a web in a separately
 * opened site collection. Each overload checks its arguments, resolves the lookup list by internal
 * name and fills an in-memory SPFieldDualListItem with settings. It then passes that field to
 * CreateSchemaXML, which uses GetAttributes to turn the settings into a Field element. The
 * resulting XML string, not the in-memory field, is what AddFieldAsXml adds before the list is
 * updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.SharePoint.Interoperation.Util;
using DALTEDOR.LookupColumn.WebControls;
using System.Xml;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Service
{
    /// <summary>
    /// Holds no state; every call builds its own ListService, XML document and Logger.
    /// </summary>
    public static class ListFieldServiceExtension
    {
        /// <summary>
        /// Looks up the lookup list in the target list's own web. DisplayName goes straight into
        /// the schema, and no unsafe-update or localization step is taken.
        /// </summary>
        public static void CreateLookupWithPicker
            (
                this ListFieldService listFieldService
                , SPList list
                , String InternalName
                , String DisplayName
                , String LookupListInternalName
                , String LookupListFieldName
                , Boolean IsMultipleValue = false
                , SPRelationshipDeleteBehavior RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
                , List<String> SearchFields = null
                , List<String> ShowFields = null
            )
        {
            // Only these five arguments are checked; SearchFields and ShowFields pass through
            // unchecked to GetAttributes.
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            ListService listService = new ListService();

            SPWeb web = list.ParentWeb;
            // Resolves the lookup list by internal name in the same web as the target list; what
            // happens when none matches depends on ListService.
            SPList lookupList = listService.GetByInternalName(list.ParentWeb, LookupListInternalName);

            // A field with this static name must not already exist; otherwise the else branch
            // throws an ApplicationException whose Data carries InternalName, and nothing is
            // changed.
            if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
            {
                // Built on list.Fields but never added itself; it only holds properties for
                // GetAttributes to read, including defaults not set here such as Required,
                // SearchLimit and DefaultRows.
                SPFieldDualListItem field = new SPFieldDualListItem(list.Fields, "SPFieldDualListItem", InternalName);

                field.AllowMultipleValues = IsMultipleValue;
                field.LookupSiteURL = web.Site.Url;
                // Stored as the lookup list's GUID string; GetAttributes writes it into both the
                // List and SourceID attributes.
                field.LookupList = lookupList.ID.ToString();
                field.LookupField = LookupListFieldName;
                field.ListIdOnWhichFieldIsAdded = list.ID;
                field.SearchFields = SearchFields;
                field.ShowFields = ShowFields;
                // GetAttributes writes this with ToString, so the schema gets IsNew="False" rather
                // than the upper-case TRUE/FALSE used for the other flags.
                field.IsNew = false;


                if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                {
                    field.Indexed = true;
                }

                // Also passed separately to CreateSchemaXML, where GetAttributes maps it to the
                // RelationshipDeleteBehavior attribute text.
                field.RelationshipDeleteBehavior = RelationshipDeleteBehavior;


                Logger log = new Logger() { ApplicationName = "DALTEDOR.LookupColumn" };
                String schemaXML = CreateSchemaXML
                    (
                        field
                        , web.ID
                        , InternalName
                        , DisplayName
                        , IsMultipleValue
                        , RelationshipDeleteBehavior
                    );

                // Logs the holder's own SchemaXml, then a "Next:" line, then the generated schema,
                // so both can be compared in the log.
                log.Info(String.Join("\nNext: \n", field.SchemaXml, schemaXML), "LookupColumn");
                // The column is created from the generated XML string; list.Update then saves the
                // list.
                String id = list.Fields.AddFieldAsXml(schemaXML);
                list.Update();
            }
            else
            {
                ApplicationException exception = new ApplicationException("Поле не существует");
                exception.Data.Add("InternalName", InternalName);
                throw exception;
            }
        }




        /// <summary>
        /// Follows the same flow as the first overload, but reads the lookup list from a web opened
        /// by the relative URL LookupListParentWeb in the target list's site collection. The
        /// display name is applied through LocalizeName after creation.
        /// </summary>
        public static void CreateLookupWithPicker
         (
           this ListFieldService listFieldService
           , SPWeb web
           , SPList list
           , String InternalName
           , String DisplayName
           , String LookupListParentWeb
           , String LookupListInternalName
           , String LookupListFieldName
           , Boolean IsMultipleValue = false
           , SPRelationshipDeleteBehavior RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
           , List<String> SearchFields = null
           , List<String> ShowFields = null
         )
        {

            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            ListService listService = new ListService();
            
            // OpenWeb returns a new SPWeb that needs disposing; the using block releases it after
            // the field is added or the exception is thrown.
            using (SPWeb LookupListParentWebSite = list.ParentWeb.Site.OpenWeb(LookupListParentWeb))
            {

                SPList lookupList = listService.GetByInternalName(LookupListParentWebSite, LookupListInternalName);

                if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
                {
                    // Unsafe updates are enabled on the passed web around the add, update and
                    // localization steps, then turned off again at the end of this branch.
                    web.AllowUnsafeUpdates = true;

                     SPFieldDualListItem field = new SPFieldDualListItem(list.Fields, "SPFieldDualListItem", InternalName);

                    field.AllowMultipleValues = IsMultipleValue;
                    field.LookupSiteURL = LookupListParentWebSite.Site.Url;
                    field.LookupList = lookupList.ID.ToString();
                    field.LookupField = LookupListFieldName;
                    field.ListIdOnWhichFieldIsAdded = field.ParentList.ID;
                    field.SearchFields = SearchFields;
                    field.ShowFields = ShowFields;
                    field.IsNew = false;


                    if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                    {
                        field.Indexed = true;
                    }

                    field.RelationshipDeleteBehavior = RelationshipDeleteBehavior;

                    Logger log = new Logger() { ApplicationName = "DALTEDOR.ApplicationTrip1" };
                    // InternalName is passed for both the name and DisplayName parameters, so the
                    // column is first created titled with its internal name; WebId here is the
                    // opened lookup web's ID.
                    String schemaXML = CreateSchemaXML
                        (
                            field
                            , LookupListParentWebSite.ID
                            , InternalName
                            , InternalName
                            , IsMultipleValue
                            , RelationshipDeleteBehavior
                        );

                    log.Info(String.Join("\nNext: \n", field.SchemaXml, schemaXML), "ApplicationTrip");
                    String id = list.Fields.AddFieldAsXml(schemaXML);
                    list.Update();
                    // Runs after list.Update, so the column already exists under InternalName when
                    // LocalizeName receives the requested DisplayName.
                    listFieldService.LocalizeName(web, list, InternalName, DisplayName);

                    web.AllowUnsafeUpdates = false;
                }
                else
                {
                    ApplicationException exception = new ApplicationException("Поле не существует");
                    exception.Data.Add("InternalName", InternalName);
                    throw exception;
                }
            }
        }


        /// <summary>
        /// Handles a lookup list in another site collection: a new SPSite is opened from the URL
        /// lookupListParentSite, and LookupListParentWeb is opened inside it. Otherwise the steps
        /// match the second overload.
        /// </summary>
        public static void CreateLookupWithPicker
          (
              this ListFieldService listFieldService
            , SPWeb web
            , SPList list
            , String InternalName
            , String DisplayName
            , String lookupListParentSite
            , String LookupListParentWeb
            , String LookupListInternalName
            , String LookupListFieldName
            , Boolean IsMultipleValue = false
            , SPRelationshipDeleteBehavior RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
            , List<String> SearchFields = null
            , List<String> ShowFields = null
          )
        {

            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            ListService listService = new ListService();

            // Both the SPSite and the SPWeb are created here and disposed by the nested using
            // blocks, the web first.
            using (SPSite lookupListSite = new SPSite(lookupListParentSite))
            {
                using (SPWeb LookupListParentWebSite = lookupListSite.OpenWeb(LookupListParentWeb))
                {
                    SPList lookupList = listService.GetByInternalName(LookupListParentWebSite, LookupListInternalName);

                    if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
                    {
                        web.AllowUnsafeUpdates = true;

                        SPFieldDualListItem field = new SPFieldDualListItem(list.Fields, "SPFieldDualListItem", InternalName);

                        field.AllowMultipleValues = IsMultipleValue;
                        // Uses the opened site's URL, so the picker points into that site
                        // collection rather than the target list's.
                        field.LookupSiteURL = lookupListSite.Url;
                        field.LookupList = lookupList.ID.ToString();
                        field.LookupField = LookupListFieldName;
                        field.ListIdOnWhichFieldIsAdded = field.ParentList.ID;
                        field.SearchFields = SearchFields;
                        field.ShowFields = ShowFields;
                        field.IsNew = false;


                        if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                        {
                            field.Indexed = true;
                        }

                        field.RelationshipDeleteBehavior = RelationshipDeleteBehavior;
                    
                        Logger log = new Logger() { ApplicationName = "DALTEDOR.LookupColumn" };
                        // As in the second overload, the column is created titled with
                        // InternalName and renamed by LocalizeName below.
                        String schemaXML = CreateSchemaXML
                            (
                                field
                                , LookupListParentWebSite.ID
                                , InternalName
                                , InternalName
                                , IsMultipleValue
                                , RelationshipDeleteBehavior
                            );

                        log.Info(String.Join("\nNext: \n", field.SchemaXml, schemaXML), "DALTEDOR.LookupColumn");
                        String id = list.Fields.AddFieldAsXml(schemaXML);
                        list.Update();
                        listFieldService.LocalizeName(web, list, InternalName, DisplayName);

                        web.AllowUnsafeUpdates = false;
                    }
                    else
                    {
                        ApplicationException exception = new ApplicationException("Поле не существует");
                        exception.Data.Add("InternalName", InternalName);
                        throw exception;
                    }

                }
            }
        }



        /// <summary>
        /// Builds a detached Field element in a throwaway XmlDocument, appends the attributes from
        /// GetAttributes in order and returns its OuterXml, e.g. &lt;Field
        /// Type="SPFieldDualListItem" DisplayName="..." ... RelationshipDeleteBehavior="None"
        /// /&gt;. OuterXml works even though the element is never appended to the document.
        /// </summary>
        private static String CreateSchemaXML(
            SPFieldDualListItem field
            , Guid lookupWebID
            , String InternalName
            , String DisplayName
            , Boolean IsMultipleValue
            , SPRelationshipDeleteBehavior RelationshipDeleteBehavior
        )
        {
            #region
            XmlDocument doc = new XmlDocument();
            XmlElement fieldNode = doc.CreateElement("Field");

            XmlAttribute[] at = GetAttributes(doc, lookupWebID, field, InternalName, DisplayName, IsMultipleValue, RelationshipDeleteBehavior);

            foreach (XmlAttribute xa in at)
            {
                fieldNode.Attributes.Append(xa);
            }


            return fieldNode.OuterXml;
            #endregion
        }


        /// <summary>
        /// The array length is fixed at 20 and all 20 slots are filled, so adding another attribute
        /// needs a larger array or the extra index throws IndexOutOfRangeException.
        /// </summary>
        private static XmlAttribute[] GetAttributes
            (
                XmlDocument doc
               , Guid lookupWebID
               , SPFieldDualListItem field
               , String InternalName
               , String DisplayName
               , Boolean IsMultipleValue
               , SPRelationshipDeleteBehavior RelationshipDeleteBehavior
            )
        {
            XmlAttribute[] localXmlAttribute = new XmlAttribute[20];
            // Each statement pair creates the attribute at slot i, then sets its value and
            // advances i with the post-increment. A value therefore always lands on the attribute
            // just created.
            Int32 i = 0;
            localXmlAttribute[i] = doc.CreateAttribute("Type");
            localXmlAttribute[i++].Value = "SPFieldDualListItem";

            localXmlAttribute[i] = doc.CreateAttribute("DisplayName");
            localXmlAttribute[i++].Value = DisplayName;

            localXmlAttribute[i] = doc.CreateAttribute("Required");
            localXmlAttribute[i++].Value = field.Required ? "TRUE" : "FALSE";

            localXmlAttribute[i] = doc.CreateAttribute("EnforceUniqueValues");
            localXmlAttribute[i++].Value = field.EnforceUniqueValues ? "TRUE" : "FALSE";

            localXmlAttribute[i] = doc.CreateAttribute("List");
            localXmlAttribute[i++].Value = field.LookupList;

            localXmlAttribute[i] = doc.CreateAttribute("WebId");
            localXmlAttribute[i++].Value = lookupWebID.ToString();

            localXmlAttribute[i] = doc.CreateAttribute("ShowField");
            // Joins column names with commas; for example, a list holding Title and Code becomes
            // "Title,Code". SearchFields below is written the same way.
            localXmlAttribute[i++].Value = String.Join(",", field.ShowFields);

            localXmlAttribute[i] = doc.CreateAttribute("IsNew");
            localXmlAttribute[i++].Value = field.IsNew.ToString();

            localXmlAttribute[i] = doc.CreateAttribute("UnlimitedLengthInDocumentLibrary");
            localXmlAttribute[i++].Value = field.UnlimitedLengthInDocumentLibrary ? "TRUE" : "FALSE";

            localXmlAttribute[i] = doc.CreateAttribute("SearchFields");
            localXmlAttribute[i++].Value = String.Join(",", field.SearchFields);

            localXmlAttribute[i] = doc.CreateAttribute("SearchLimit");
            localXmlAttribute[i++].Value = field.SearchLimit.ToString();

            localXmlAttribute[i] = doc.CreateAttribute("DefaultRows");
            localXmlAttribute[i++].Value = field.DefaultRows.ToString();

            localXmlAttribute[i] = doc.CreateAttribute("ListIdOnWhichFieldIsAdded");
            localXmlAttribute[i++].Value = field.ListIdOnWhichFieldIsAdded.ToString();

            localXmlAttribute[i] = doc.CreateAttribute("SourceID");
            localXmlAttribute[i++].Value = field.LookupList;

            localXmlAttribute[i] = doc.CreateAttribute("StaticName");
            // StaticName and Name both take InternalName, the same name the overloads check with
            // TryGetFieldByStaticName.
            localXmlAttribute[i++].Value = InternalName;

            localXmlAttribute[i] = doc.CreateAttribute("Name");
            localXmlAttribute[i++].Value = InternalName;

            localXmlAttribute[i] = doc.CreateAttribute("RowOrdinal");
            // RowOrdinal and Sortable are fixed constants rather than values read from the field.
            localXmlAttribute[i++].Value = "0";

            localXmlAttribute[i] = doc.CreateAttribute("Mult");
            localXmlAttribute[i++].Value = IsMultipleValue ? "TRUE" : "FALSE";

            localXmlAttribute[i] = doc.CreateAttribute("Sortable");
            localXmlAttribute[i++].Value = "FALSE";

            localXmlAttribute[i] = doc.CreateAttribute("RelationshipDeleteBehavior");
            // Maps the enum to its schema text: Cascade gives "Cascade", Restrict gives
            // "Restrict", and any other value, including None, gives "None".
            String rdb = "None";
            if (RelationshipDeleteBehavior == SPRelationshipDeleteBehavior.Cascade) rdb = "Cascade";
            if (RelationshipDeleteBehavior == SPRelationshipDeleteBehavior.Restrict) rdb = "Restrict";
            localXmlAttribute[i++].Value = rdb;

            return localXmlAttribute;
        }
    }
}
