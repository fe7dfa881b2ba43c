/*
 * Adds a custom SPFieldDualListItem lookup column to a SharePoint list. Three
 * CreateLookupWithPicker overloads differ only in where the lookup list is found: a separate site
 * collection opened by URL, another web of the target list's own site collection, or the target
 * list's own web. Each overload checks its arguments, refuses a static name already on the list,
 * and fills an in-memory SPFieldDualListItem that only carries settings. It passes that object to
 * CreateSchemaXML, which asks GetAttributes for the attribute set and returns one Field element.
 * That XML, not the carrier object, is what AddFieldAsXml adds before list.Update, and the two
 * cross-web overloads also set the visible title through LocalizeName.
 */
using Microsoft.SharePoint;
using DALTEDOR.LookupColumn.WebControls;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using System.Xml;
using DALTEDOR.Core;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Service
{
    /// <summary>
    /// Extension methods on ListFieldService, called as
    /// listFieldService.CreateLookupWithPicker(...); only the two cross-web overloads actually use
    /// the service, for LocalizeName.
    /// </summary>
    public static class ListFieldServiceExtension
    {
        /// <summary>
        /// Создание событийной колонки, ссылающейся на другой список, между сайтами
        /// </summary>
        /// <param name="listFieldService">Сервис работы с колонками</param>
        /// <param name="web">Сайт</param>
        /// <param name="list">Список</param>
        /// <param name="InternalName">Внутреннее название колонки</param>
        /// <param name="DisplayName">Отображаемое название</param>
        /// <param name="lookupListParentSite">УРЛ родительского сайта, в котором расположен дополнительный список</param>
        /// <param name="LookupListParentWeb">УРЛ подсайта, в котором расположен дополнительный список</param>
        /// <param name="LookupListInternalName">Внутреннее название списка</param>
        /// <param name="LookupListFieldName">Внутреннее название поля отоообраюружения дополнительного списка</param>
        /// <param name="IsMultipleValue">Мултивалуе?</param>
        /// <param name="RelationshipDeleteBehavior">Поведение[0 - ничего неделать, 1 - ленивое каскадное, 2 - запрет]</param>
        /// <param name="SearchFields">Дополнительные поля отображания в диалоге выбора значений</param>
        /// <param name="ShowFields">Дополнительные поля отображания в диалоге выбора значений</param>
        public static void CreateLookupWithPicker(this ListFieldService listFieldService,
                                      SPWeb web,
                                      SPList list,
                                      string InternalName,
                                      string DisplayName,
                                      string lookupListParentSite,
                                      string LookupListParentWeb,
                                      string LookupListInternalName,
                                      string LookupListFieldName,
                                      bool IsMultipleValue = false,
                                      SPRelationshipDeleteBehavior RelationshipDeleteBehavior =
                                          SPRelationshipDeleteBehavior.None,
                                      List<string> SearchFields = null,
                                      List<string> ShowFields = null)
        {
            // Only these five arguments are checked here; web, the lookup URLs and the field lists
            // go on unchecked.
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            //Ищем по урлу дополнительный список
            ListService listService = new ListService();
            // A separate SPSite lets the lookup list live in another site collection; the nested
            // using blocks dispose the opened web and site on every exit, including the throw for
            // an existing field.
            using (SPSite lookupListSite = new SPSite(lookupListParentSite))
            {
                using (SPWeb lookupListWeb = lookupListSite.OpenWeb(LookupListParentWeb))
                {
                    // The lookup list is resolved before the duplicate check, and its ID feeds the
                    // LookupList property and, through it, the List and SourceID attributes of the
                    // schema.
                    SPList lookupList = listService.GetByInternalName(lookupListWeb, LookupListInternalName);
                    //Если поля не существует.
                    if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
                    {
                        //Указываем возможность массовых изменений
                        web.AllowUnsafeUpdates = true;

                        //Создаем новую событийную колонку
                        SPFieldDualListItem newLookup = new SPFieldDualListItem(list.Fields,
                            "SPFieldDualListItem", InternalName)
                        {
                            AllowMultipleValues = IsMultipleValue,
                            LookupSiteURL = lookupListSite.Url,
                            LookupList = lookupList.ID.ToString(),
                            LookupField = LookupListFieldName
                        };
                        // For a field built on list.Fields the parent list is the target list, so
                        // this records the target list's ID for the ListIdOnWhichFieldIsAdded
                        // attribute.
                        newLookup.ListIdOnWhichFieldIsAdded = newLookup.ParentList.ID;
                        // Both lists are later joined with commas into the schema, e.g. ShowFields
                        // ["Title", "Code"] becomes ShowField="Title,Code".
                        newLookup.SearchFields = SearchFields;
                        newLookup.ShowFields = ShowFields;
                        // GetAttributes writes this flag with bool.ToString, so the schema gets
                        // the text False rather than the upper-case FALSE used for the other
                        // flags.
                        newLookup.IsNew = false;
                        if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                        {
                            //Запрет удаления
                            newLookup.Indexed = true;
                        }
                        // GetAttributes reads the delete behaviour from its own parameter rather
                        // than from this property, so both receive the same value here.
                        newLookup.RelationshipDeleteBehavior = RelationshipDeleteBehavior;
                        //Ведение логов
                        Logging.Logger logger = new Logging.Logger
                        {
                            ApplicationName = "DALTEDOR.LookupColumn"
                        };
                        //Создание XML стрктуры колонки
                        string schema = CreateSchemaXML(newLookup, lookupListWeb.ID, InternalName, InternalName,
                            IsMultipleValue, RelationshipDeleteBehavior);

                        // Logs the carrier's own SchemaXml and the hand-built schema in one entry,
                        // separated by "\nNext: \n", so the two can be compared when the added
                        // column differs from what was expected.
                        logger.Info(string.Join("\nNext: \n", newLookup.SchemaXml, schema),
                            "DALTEDOR.LookupColumn");
                        //Добавление колонки на список
                        string id = list.Fields.AddFieldAsXml(schema);
                        //Обновление ссылок
                        list.Update();

                        // The schema's DisplayName was set to InternalName, so AddFieldAsXml,
                        // which derives the internal name from DisplayName, gives the column the
                        // intended internal name; the user-facing title is set only now, after
                        // list.Update has saved the column.
                        listFieldService.LocalizeName(web, list, InternalName, DisplayName);

                        //Указываем возможность массовых изменений
                        web.AllowUnsafeUpdates = false;
                    }
                    else //Если поле существует - просто вылетаем с ошибкой
                    {
                        // An existing column is never replaced; the exception carries the clashing
                        // name in Data["InternalName"] for the caller to report.
                        ApplicationException ex = new ApplicationException("Поле не существует");
                        ex.Data.Add("InternalName", InternalName);
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Создание событийной колонки, ссылающейся на другой список, между сайтами
        /// </summary>
        /// <param name="listFieldService">Сервис работы с колонками</param>
        /// <param name="web">Сайт</param>
        /// <param name="list">Список</param>
        /// <param name="InternalName">Внутреннее название колонки</param>
        /// <param name="DisplayName">Отображаемое название</param>
        /// <param name="LookupListParentWeb">УРЛ подсайта, в котором расположен дополнительный список</param>
        /// <param name="LookupListInternalName">Внутреннее название списка</param>
        /// <param name="LookupListFieldName">Внутреннее название поля отоообраюружения дополнительного списка</param>
        /// <param name="IsMultipleValue">Мултивалуе?</param>
        /// <param name="RelationshipDeleteBehavior">Поведение[0 - ничего неделать, 1 - ленивое каскадное, 2 - запрет]</param>
        /// <param name="SearchFields">Дополнительные поля отображания в диалоге выбора значений</param>
        /// <param name="ShowFields">Дополнительные поля отображания в диалоге выбора значений</param>
        public static void CreateLookupWithPicker(this ListFieldService listFieldService,
                                      SPWeb web,
                                      SPList list,
                                      string InternalName,
                                      string DisplayName,
                                      string LookupListParentWeb,
                                      string LookupListInternalName,
                                      string LookupListFieldName,
                                      bool IsMultipleValue = false,
                                      SPRelationshipDeleteBehavior RelationshipDeleteBehavior =
                                          SPRelationshipDeleteBehavior.None,
                                      List<string> SearchFields = null,
                                      List<string> ShowFields = null)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            //Ищем по урлу дополнительный список
            ListService listService = new ListService();
            // Unlike the overload above, the lookup web is opened inside the target list's own
            // site collection; only this opened web is disposed here, as list.ParentWeb and its
            // Site are not created by this method.
            using (SPWeb lookupWeb = list.ParentWeb.Site.OpenWeb(LookupListParentWeb))
            {
                // The lookup list is resolved by internal name in the opened web before the
                // duplicate check, and its ID becomes LookupList and SourceID in the schema.
                SPList lookupList = listService.GetByInternalName(lookupWeb, LookupListInternalName);
                //Если поля не существует.
                if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
                {
                    //Указываем возможность массовых изменений
                    web.AllowUnsafeUpdates = true;

                    //Создаем новую событийную колонку
                    SPFieldDualListItem newLookup = new SPFieldDualListItem(list.Fields,
                        "SPFieldDualListItem", InternalName)
                    {
                        AllowMultipleValues = IsMultipleValue,
                        LookupSiteURL = lookupWeb.Site.Url,
                        LookupList = lookupList.ID.ToString(),
                        LookupField = LookupListFieldName
                    };
                    // Same derivation as in the first overload: the parent list of a field built
                    // on list.Fields is the target list.
                    newLookup.ListIdOnWhichFieldIsAdded = newLookup.ParentList.ID;
                    newLookup.SearchFields = SearchFields;
                    newLookup.ShowFields = ShowFields;
                    newLookup.IsNew = false;
                    if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                    {
                        //Запрет удаления
                        newLookup.Indexed = true;
                    }
                    // As above, the schema takes its RelationshipDeleteBehavior from the
                    // parameter, so this property and the schema agree.
                    newLookup.RelationshipDeleteBehavior = RelationshipDeleteBehavior;
                    //Ведение логов
                    Logging.Logger logger = new Logging.Logger
                    {
                        ApplicationName = "DALTEDOR.ApplicationTrip1"
                    };
                    //Создание XML стрктуры колонки
                    string schema = CreateSchemaXML(newLookup, lookupWeb.ID, InternalName, InternalName, IsMultipleValue,
                        RelationshipDeleteBehavior);

                    // Same comparison log as the first overload, written under a different
                    // application name and source.
                    logger.Info(string.Join("\nNext: \n", newLookup.SchemaXml, schema),
                        "ApplicationTrip");
                    //Добавление колонки на список
                    string id = list.Fields.AddFieldAsXml(schema);
                    //Обновление ссылок
                    list.Update();
                    // Runs after list.Update so the column already exists under its internal name
                    // when its title is changed to DisplayName.
                    listFieldService.LocalizeName(web, list, InternalName, DisplayName);

                    //Указываем возможность массовых изменений
                    web.AllowUnsafeUpdates = false;
                }
                else //Если поле существует - просто вылетаем с ошибкой
                {
                    // Same rule as the first overload: an existing static name stops the call,
                    // with the name recorded in the exception's Data.
                    ApplicationException ex = new ApplicationException("Поле не существует");
                    ex.Data.Add("InternalName", InternalName);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Создание кастомной событийной колонки
        /// </summary>
        /// <param name="listFieldService"></param>
        /// <param name="list"></param>
        /// <param name="InternalName">Название колонки</param>
        /// <param name="DisplayName">Имя колонки для пользователя</param>
        /// <param name="LookupListInternalName"></param>
        /// <param name="IsMultipleValue"></param>
        /// <param name="LookupListFieldName">Поле для отображения в списке</param>
        public static void CreateLookupWithPicker(this ListFieldService listFieldService,
                                      SPList list,
                                      string InternalName,
                                      string DisplayName,
                                      string LookupListInternalName,
                                      string LookupListFieldName,
                                      bool IsMultipleValue = false,
                                      SPRelationshipDeleteBehavior RelationshipDeleteBehavior =
                                          SPRelationshipDeleteBehavior.None,
                                      List<string> SearchFields = null,
                                      List<string> ShowFields = null)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(InternalName, "InternalName");
            CheckHelper.CheckNull(DisplayName, "DisplayName");
            CheckHelper.CheckNull(LookupListInternalName, "LookupListInternalName");
            CheckHelper.CheckNull(LookupListFieldName, "LookupListFieldName");

            // Unlike the cross-web overloads, this one needs no separate web: the lookup list must
            // sit in the same web as the target list.
            ListService listService = new ListService();
            // currentWeb supplies both LookupSiteURL and the schema's WebId, so the lookup points
            // at the target list's own web.
            SPWeb currentWeb = list.ParentWeb;
            // The lookup list is searched in list.ParentWeb by internal name; its ID is read
            // without further checks below.
            SPList lookupList = listService.GetByInternalName(list.ParentWeb, LookupListInternalName);
            //Если поля не существует.
            if (list.Fields.TryGetFieldByStaticName(InternalName) == null)
            {
                //Создаем новую событийную колонку
                SPFieldDualListItem newLookup = new SPFieldDualListItem(list.Fields,
                                                                        "SPFieldDualListItem",
                                                                        InternalName)
                {
                    AllowMultipleValues = IsMultipleValue,
                    LookupSiteURL = currentWeb.Site.Url,
                    LookupList = lookupList.ID.ToString(),
                    LookupField = LookupListFieldName,
                    ListIdOnWhichFieldIsAdded = list.ID,
                    SearchFields = SearchFields,
                    ShowFields = ShowFields,
                    IsNew = false
                };
                // Any behaviour other than None also sets Indexed on the carrier; with None,
                // Indexed is left unchanged.
                if (RelationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                {
                    //Запрет удаления
                    newLookup.Indexed = true;
                }
                // The schema takes the delete behaviour from the parameter, so this assignment
                // keeps the carrier consistent with it.
                newLookup.RelationshipDeleteBehavior = RelationshipDeleteBehavior;
                //Ведение логов
                Logging.Logger logger = new Logging.Logger
                {
                    ApplicationName = "DALTEDOR.LookupColumn"
                };

                //Создание XML стрктуры колонки
                string schema = CreateSchemaXML(newLookup, currentWeb.ID, InternalName, DisplayName,
                    IsMultipleValue, RelationshipDeleteBehavior);
                // Here the schema carries DisplayName itself, and neither LocalizeName nor
                // AllowUnsafeUpdates is used, so the column's internal name is derived from
                // DisplayName by AddFieldAsXml.
                logger.Info(string.Join("\nNext: \n", newLookup.SchemaXml, schema),
                    "LookupColumn");

                //Добавление колонки на список
                string id = list.Fields.AddFieldAsXml(schema);
                //Обновление ссылок
                list.Update();
            }
            else //Если поле существует - просто вылетаем с ошибкой
            {
                // As in the other overloads, an existing static name throws with the name kept in
                // Data["InternalName"].
                ApplicationException ex = new ApplicationException("Поле не существует");
                ex.Data.Add("InternalName", InternalName);
                throw ex;
            }
        }

        /// <summary>
        /// Создание схемы колонки
        /// </summary>
        /// <param name="field"></param>
        /// <param name="lookupWebID"></param>
        /// <param name="InternalName">Внутреннее имя колонки</param>
        /// <param name="DisplayName">Отображаемое имя колонки</param>
        /// <param name="IsMultipleValue"></param>
        /// <param name="RelationshipDeleteBehavior"></param>
        /// <returns></returns>
        private static string CreateSchemaXML(SPFieldDualListItem field, Guid lookupWebID, string InternalName, string DisplayName, bool IsMultipleValue, SPRelationshipDeleteBehavior RelationshipDeleteBehavior)
        {
            // The XmlDocument only serves as a factory for the element and its attributes; nothing
            // is ever appended to the document itself.
            XmlDocument doc = new XmlDocument();
            // The element is serialised on its own through OuterXml, giving a single tag such as
            // <Field Type="SPFieldDualListItem" DisplayName="..." ... />.
            XmlElement schemaElement = doc.CreateElement("Field");
            XmlAttribute[] xmlAttributes = GetAttributes(doc, lookupWebID, field, InternalName, DisplayName, IsMultipleValue, RelationshipDeleteBehavior);
            // Attributes are appended in the order GetAttributes fills them, so Type always comes
            // first in the output.
            foreach (XmlAttribute attribute in xmlAttributes)
            {
                schemaElement.Attributes.Append(attribute);
            }
            // The returned string is what AddFieldAsXml receives in every overload and is also
            // written to the log.
            return schemaElement.OuterXml;
        }

        /// <summary>
        /// Описание атрибутов колонки
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="lookupWebID"></param>
        /// <param name="field"></param>
        /// <param name="InternalName">Внутреннее имя колонки</param>
        /// <param name="DisplayName">Отображаемое имя колонки</param>
        /// <param name="IsMultipleValue"></param>
        /// <param name="RelationshipDeleteBehavior"></param>
        /// <returns></returns>
        private static XmlAttribute[] GetAttributes(XmlDocument doc, Guid lookupWebID, SPFieldDualListItem field, string InternalName, string DisplayName, bool IsMultipleValue, SPRelationshipDeleteBehavior RelationshipDeleteBehavior)
        {
            // The array has exactly 20 slots for the 20 attributes written below, and
            // CreateSchemaXML appends every slot; adding an attribute means raising this size, or
            // the index runs past the end.
            XmlAttribute[] attributes = new XmlAttribute[20];
            int i = 0;
            // Each line creates the attribute in slot i and then sets its Value through
            // attributes[i++], so i moves to the next free slot only after the value is assigned.
            attributes[i] = doc.CreateAttribute("Type"); attributes[i++].Value = "SPFieldDualListItem";
            attributes[i] = doc.CreateAttribute("DisplayName"); attributes[i++].Value = DisplayName;
            // Boolean flags from the carrier are written as upper-case TRUE or FALSE.
            attributes[i] = doc.CreateAttribute("Required"); attributes[i++].Value = field.Required ? "TRUE" : "FALSE";
            attributes[i] = doc.CreateAttribute("EnforceUniqueValues"); attributes[i++].Value = field.EnforceUniqueValues ? "TRUE" : "FALSE";
            // LookupList holds the lookup list's ID as text, set by the caller from lookupList.ID.
            attributes[i] = doc.CreateAttribute("List"); attributes[i++].Value = field.LookupList;
            // WebId is the web holding the lookup list in the cross-web overloads and the target
            // list's own web in the third overload.
            attributes[i] = doc.CreateAttribute("WebId"); attributes[i++].Value = lookupWebID.ToString();
            // The carrier's ShowFields list goes into the single ShowField attribute as a
            // comma-separated string.
            attributes[i] = doc.CreateAttribute("ShowField"); attributes[i++].Value = string.Join(",", field.ShowFields);
            // IsNew uses bool.ToString, so it reads False or True, unlike the upper-case flags
            // around it.
            attributes[i] = doc.CreateAttribute("IsNew"); attributes[i++].Value = field.IsNew.ToString();
            attributes[i] = doc.CreateAttribute("UnlimitedLengthInDocumentLibrary"); attributes[i++].Value = field.UnlimitedLengthInDocumentLibrary ? "TRUE" : "FALSE";
            // SearchFields is joined the same way, e.g. ["Title", "Code"] gives "Title,Code".
            attributes[i] = doc.CreateAttribute("SearchFields"); attributes[i++].Value = string.Join(",", field.SearchFields);
            // SearchLimit and DefaultRows are taken from the carrier's values as set by its
            // constructor, since no overload assigns them.
            attributes[i] = doc.CreateAttribute("SearchLimit"); attributes[i++].Value = field.SearchLimit.ToString();
            attributes[i] = doc.CreateAttribute("DefaultRows"); attributes[i++].Value = field.DefaultRows.ToString();
            attributes[i] = doc.CreateAttribute("ListIdOnWhichFieldIsAdded"); attributes[i++].Value = field.ListIdOnWhichFieldIsAdded.ToString();
            // SourceID receives the same lookup list ID as the List attribute.
            attributes[i] = doc.CreateAttribute("SourceID"); attributes[i++].Value = field.LookupList;
            // StaticName and Name both get InternalName, which the overloads also use for the
            // duplicate check.
            attributes[i] = doc.CreateAttribute("StaticName"); attributes[i++].Value = InternalName;
            attributes[i] = doc.CreateAttribute("Name"); attributes[i++].Value = InternalName;
            // RowOrdinal and Sortable are fixed values, the same for every column created here.
            attributes[i] = doc.CreateAttribute("RowOrdinal"); attributes[i++].Value = "0";
            // Mult follows the method parameter, which the overloads also copy into
            // AllowMultipleValues.
            attributes[i] = doc.CreateAttribute("Mult"); attributes[i++].Value = IsMultipleValue ? "TRUE" : "FALSE";
            attributes[i] = doc.CreateAttribute("Sortable"); attributes[i++].Value = "FALSE";
            // The last attribute is created here without advancing i; its value is assigned after
            // the mapping below.
            attributes[i] = doc.CreateAttribute("RelationshipDeleteBehavior");
            //0 - none, 1-cascade, 2-restrict
            string vals = "None";
            // Only Cascade and Restrict change the default, e.g.
            // SPRelationshipDeleteBehavior.Restrict writes "Restrict"; None and any other value
            // write "None".
            if (RelationshipDeleteBehavior == SPRelationshipDeleteBehavior.Cascade) vals = "Cascade";
            if (RelationshipDeleteBehavior == SPRelationshipDeleteBehavior.Restrict) vals = "Restrict";
            // This final increment leaves i at 20, the full length of the array.
            attributes[i++].Value = vals;
            return attributes;
        }
    }
}
