using System;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавление колонки к сайту
    /// </summary>
    public class AddColumnToSite : IUpgardeElement
    {

        /// <summary>
        /// Внутреннее имя колонки сайта
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Тип поля
        /// </summary>
        public SPFieldType FieldType { get; set; }

        /// <summary>
        /// Группа в которую добавляется поле
        /// </summary>
        public string GroupDescription { get; set; }

        /// <summary>
        /// Отображаемое имя колонки
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Определяет должны ли значения в поле быть уникальными или могут повторяться
        /// </summary>
        public bool EnforseUniqueValue { get; set; }

        /// <summary>
        /// Указывает обязательно ли заполнение поля
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Описание поля в формате XML. Можно задать для того что бы добавить колонку
        /// сложного типа, например управляемые метаданные
        /// </summary>
        public string SchemaXml { get; set; }

        /// <summary>
        /// Тип формата даты
        /// </summary>
        public SPDateTimeFieldFormatType DateTimeFormat { get; set; }

        /// <summary>
        /// Показывать колонку в форме просмотра
        /// </summary>
        public bool ShowInDisplayForm { get; set; }

        /// <summary>
        /// Показывать колонку в форме создания нового экземпляра
        /// </summary>
        public bool ShowInNewForm { get; set; }

        /// <summary>
        /// Показывать колонку в форме редактирования
        /// </summary>
        public bool ShowInEditForm { get; set; }

        /// <summary>
        /// Формат отображения десятичных знаков
        /// </summary>
        public SPNumberFormatTypes CountDecimalPlaces { get; set; }

        /// <summary>
        /// Создание ссылки на элемент
        /// </summary>
        public bool LinkToItem { get; set; }

        /// <summary>
        /// Определяет будет ли разрешена функция списка элементов для поля списка.
        /// </summary>
        public bool ListItemMenu { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Пропускать добавление если поле с таким именем уже есть?
        /// </summary>
        public bool SkipIfExists { get; set; }

        /// <summary>
        /// Использовать ли расширенное форматирование (использовать html теги для разметки текста)
        /// </summary>
        public bool RichText { get; set; }

        /// <summary>
        /// Колонка с набором значений или одним
        /// </summary>
        public bool IsMultipleValue { get; set; }

        public AddColumnToSite()
        {
            ShowInNewForm = ShowInEditForm = ShowInDisplayForm = true;
        }

        public AddColumnToSite(ColumnDefinition columnDefinition) : this()
        {
            InternalName = columnDefinition.InternalName;
            DisplayName = columnDefinition.DisplayName;
            FieldType = columnDefinition.FieldType;
            IsMultipleValue = columnDefinition.IsMultipleValue;
            IsRequired = columnDefinition.IsRequired;
            LinkToItem = columnDefinition.LinkToItem;
            ListItemMenu = columnDefinition.ListItemMenu;
            EnforseUniqueValue = columnDefinition.EnforceUniqueValues;
            DefaultValue = columnDefinition.DefaultValue;

            if (columnDefinition is NumberColumnDefinition)
            {
                CountDecimalPlaces = ((NumberColumnDefinition) columnDefinition).CountDecimalPlaces;
            }
        }

        private bool _skippedExisting;

        public void Apply(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            _skippedExisting = false;
            if (String.IsNullOrEmpty(SchemaXml))
            {
                if (SkipIfExists && web.Fields.ContainsFieldWithStaticName(InternalName))
                {
                    _skippedExisting = true;
                    return;
                }

                var field = SiteColumnServiceInst.CreateSiteColumn(web, InternalName, DisplayName, FieldType, GroupDescription, IsRequired, EnforseUniqueValue);
                if (FieldType == SPFieldType.DateTime)
                {
                    //Установка формата даты
                    SPFieldDateTime dateTime = field as SPFieldDateTime;
                    dateTime.DisplayFormat = DateTimeFormat;
                }

                if (FieldType == SPFieldType.Number)
                {
                    //Установка формата числа для десятичных дробей
                    SPFieldNumber number = field as SPFieldNumber;
                    number.DisplayFormat = CountDecimalPlaces;
                }

                if (FieldType == SPFieldType.Note && RichText)
                {
                    //Установка использования расширенного синтаксиса
                    SPFieldMultiLineText text = field as SPFieldMultiLineText;
                    text.RichText = true;
                    text.RichTextMode = SPRichTextMode.FullHtml;
                }

                if (FieldType == SPFieldType.User)
                {
                    var userField = field as SPFieldUser;
                    userField.AllowMultipleValues = IsMultipleValue;
                }

                if (LinkToItem)
                {
                    field.LinkToItem = LinkToItem;
                    field.LinkToItemAllowed = SPField.ListItemMenuState.Required;
                }

                if (ListItemMenu)
                {
                    field.ListItemMenu = ListItemMenu;
                    field.ListItemMenuAllowed = SPField.ListItemMenuState.Required;
                }

                field.DefaultValue = DefaultValue;

                field.ShowInDisplayForm = ShowInDisplayForm;
                field.ShowInEditForm = ShowInEditForm;
                field.ShowInNewForm = ShowInNewForm;

                field.Update();
                web.Update();
            }
            else
            {
                if (SkipIfExists)
                {
                    var doc = new System.Xml.XmlDocument() {XmlResolver = null, InnerXml = SchemaXml};
                    if (doc.DocumentElement.Attributes["Name"] != null 
                        && web.AvailableFields.ContainsFieldWithStaticName(doc.DocumentElement.Attributes["Name"].InnerText))
                    {
                        _skippedExisting = true;
                        return;
                    }
                }
                
                SiteColumnServiceInst.CreateSiteColumn(web, SchemaXml);
            }
        }


        public void Rollback(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            if (_skippedExisting)
            {
                return;
            }
            web.Fields.Delete(InternalName);
            web.Update();
        }

        private SiteColumnService SiteColumnServiceInst
        {
            get { return new SiteColumnService(); }
        }
    }
}
