/*
 * Provides ready-made definitions for standard SharePoint fields, each pairing a built-in internal
 * name with a Russian display name and, where needed, a field type. Fields created without a
 * FieldType keep the Text default from the FieldPropertiesDefinition constructor, so their
 * PropertyType is string. The date fields set IsStructValueRequired, which makes PropertyType
 * return DateTime rather than a nullable DateTime.
 */
using Microsoft.SharePoint;
using System;
using DALTEDOR.SharePoint.Interoperation.Entity;

namespace DALTEDOR.SharePoint.Interoperation.Constants
{
    [Obsolete("Use DALTEDOR.SharePointDataModel.SPColumns")]
    public static class SPFields
    {
        /// <summary>
        /// Each field is one shared static instance with public setters, so a change made through
        /// it is seen everywhere it is used; CopyWithNewDisplayName gives a separate object.
        /// </summary>
        public static readonly FieldPropertiesDefinition Editor = new FieldPropertiesDefinition("Editor", "Кем изменено") { FieldType = SPFieldType.User };
        public static readonly FieldPropertiesDefinition Author = new FieldPropertiesDefinition("Author", "Кем создано") { FieldType = SPFieldType.User };
        /// <summary>
        /// Title, LinkTitle and LinkTitleNoMenu share one display name, so only their internal
        /// names tell them apart.
        /// </summary>
        public static readonly FieldPropertiesDefinition Title = new FieldPropertiesDefinition("Title", "Название");
        public static readonly FieldPropertiesDefinition LinkTitle = new FieldPropertiesDefinition("LinkTitle", "Название");
        public static readonly FieldPropertiesDefinition LinkTitleNoMenu = new FieldPropertiesDefinition("LinkTitleNoMenu", "Название");
        public static readonly FieldPropertiesDefinition Created = new FieldPropertiesDefinition("Created", "Создано") { FieldType = SPFieldType.DateTime, IsStructValueRequired = true };
        public static readonly FieldPropertiesDefinition Modified = new FieldPropertiesDefinition("Modified", "Изменено") { FieldType = SPFieldType.DateTime, IsStructValueRequired = true };
        public static readonly FieldPropertiesDefinition CheckoutUser = new FieldPropertiesDefinition("CheckoutUser", "Кем извлечено") { FieldType = SPFieldType.User };
        public static readonly FieldPropertiesDefinition ImageCreateDate = new FieldPropertiesDefinition("ImageCreateDate", "Дата создания рисунка") { FieldType = SPFieldType.DateTime, IsStructValueRequired = true };
        public static readonly FieldPropertiesDefinition Description = new FieldPropertiesDefinition("Description", "Описание");
        public static readonly FieldPropertiesDefinition Keywords = new FieldPropertiesDefinition("Keywords", "Ключевые слова");
        public static readonly FieldPropertiesDefinition FileLeafRef = new FieldPropertiesDefinition("FileLeafRef", "Имя");
        public static readonly FieldPropertiesDefinition ContentTypeId = new FieldPropertiesDefinition("ContentTypeId", "Тип содержимого") { FieldType = SPFieldType.ContentTypeId };
    }
}
