// Stand-in for SharePoint's built-in columns the phone book's data model takes: the site columns of the root web
// (Office, Gender, _Photo, Birthday, WorkAddress, Comments) and the fields the Contacts (105), Events (106) and wiki page
// library (119: its pages' text, WikiField) templates give a new list. Each built-in has a fixed ID, as in SharePoint.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPFieldCollection
    {
        private static FieldData BuiltIn(string name, string title, string type)
            => new FieldData { Id = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("builtin:" + name))), InternalName = name, Title = title, Type = type };

        /// <summary>The site columns every root web has from SharePoint's fields feature (titles of a Russian site, 1049).</summary>
        internal static IEnumerable<FieldData> BuiltInSiteColumns => new[]
        {
            BuiltIn("Office", "Расположение", "Text"), BuiltIn("Gender", "Пол", "Text"), BuiltIn("_Photo", "Фотография контакта", "URL"),
            BuiltIn("Birthday", "День рождения", "DateTime"), BuiltIn("WorkAddress", "Адрес", "Note"), BuiltIn("Comments", "Заметки", "Note")
        };

        private static void AddTemplateFields(SPList list)
        {
            var contacts = new[]
            {
                BuiltIn("FirstName", "Имя", "Text"), BuiltIn("FullName", "Полное имя", "Text"), BuiltIn("WorkPhone", "Рабочий телефон", "Text"),
                BuiltIn("Email", "Адрес электронной почты", "Text"), BuiltIn("Company", "Организация", "Text"), BuiltIn("JobTitle", "Должность", "Text"),
                BuiltIn("HomePhone", "Домашний телефон", "Text"), BuiltIn("CellPhone", "Мобильный телефон", "Text"), BuiltIn("WorkFax", "Номер факса", "Text"),
                BuiltIn("WorkCountry", "Страна", "Text"), BuiltIn("WorkCity", "Город", "Text"), BuiltIn("WorkZip", "Индекс", "Text"),
                BuiltIn("WorkAddress", "Адрес", "Note"), BuiltIn("Comments", "Заметки", "Note")
            };
            var events = new[]
            {
                BuiltIn("EventDate", "Время начала", "DateTime"), BuiltIn("EndDate", "Время окончания", "DateTime"), BuiltIn("Location", "Место", "Text"),
                BuiltIn("Description", "Описание", "Note"), BuiltIn("Category", "Категория", "Choice"), BuiltIn("fAllDayEvent", "Событие на весь день", "AllDayEvent")
            };
            var fields = list.Data.BaseTemplate == (int)SPListTemplateType.Contacts ? contacts
                : list.Data.BaseTemplate == (int)SPListTemplateType.Events ? events
                : list.Data.BaseTemplate == (int)SPListTemplateType.WebPageLibrary ? new[] { BuiltIn("WikiField", "Вики-содержимое", "Note") } : new FieldData[0];
            list.Data.Fields.AddRange(fields);
        }
    }
}
