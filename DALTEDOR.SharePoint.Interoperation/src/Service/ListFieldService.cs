using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Taxonomy;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Сервис для работы со свойствами полей списка
    /// </summary>
    public class ListFieldService
    {
        private const int MAX_LENGTH_STATIC_NAME = 32;

        private void SetFieldProperty(SPWeb web, SPList list, string internalName, Action<SPField> action)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalName, "internalName");
            SPField field = GetField(list, internalName);
            action(field);
            Update(web, field);
        }

        /// <summary>
        /// Установка режима поиска для пользовательского поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="userfieldName">Имя поля</param>
        /// <param name="selectionMode">Режим выборки</param>
        public virtual void SetUserFieldSelectionMode(SPWeb web, SPList list, string userfieldName, 
            SPFieldUserSelectionMode selectionMode)
        {
            SetFieldProperty(web, list, userfieldName, field => (field as SPFieldUser).SelectionMode = selectionMode);
        }

        /// <summary>
        /// Установка возможности устанавливать несколько значений в поле типа LookUp
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="lookupfieldName">Имя поля</param>
        /// <param name="isMultypleValue">Признак наличия множественного значения в поле</param>
        public virtual void SetLookupFieldAllowMultiple(SPWeb web, SPList list, string lookupfieldName, bool isMultypleValue)
        {
            SetFieldProperty(web, list, lookupfieldName, field => (field as SPFieldLookup).AllowMultipleValues = isMultypleValue);
        }

        /// <summary>
        /// Добавление JS файла к полю описанного в fields.xml
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="scriptPath">Путь к файлу скрипта</param>
        public virtual void SetJSLinkToField(SPWeb web, SPList list, string fieldName, string scriptPath)
        {
            Action<SPField> f = (field => {
                if (string.IsNullOrEmpty(field.JSLink))
                    field.JSLink = scriptPath;
                else
                    if (!string.IsNullOrEmpty(scriptPath) && !field.JSLink.Contains(scriptPath))
                        field.JSLink = field.JSLink + "|" + scriptPath;
            });

            SetFieldProperty(web, list, fieldName, f);
        }

        /// <summary>
        /// Удаление JS файла из свойства поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="scriptPath">Путь к файлу скрипта</param>
        public virtual void DeleteJSLinkField(SPWeb web, SPList list, string fieldName, string scriptPath)
        {
            Action<SPField> f = (field => {
                if (!string.IsNullOrEmpty(field.JSLink) && field.JSLink.Contains(scriptPath))
                {
                    field.JSLink = field.JSLink.Replace("|" + scriptPath, "");
                    field.JSLink = field.JSLink.Replace(scriptPath + "|", "");
                    if (field.JSLink == scriptPath)
                        field.JSLink = string.Empty;
                }
            });

            SetFieldProperty(web, list, fieldName, f);
        }

        /// <summary>
        /// Установка возможности множественного выбора  значений в поле Lookup
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="isMultipleSelection">Признак того, может ли поле хранить несколько значений</param>
        public virtual void SetMultipleSelection(SPWeb web, SPList list, string fieldName, bool isMultipleSelection)
        {
            SetFieldProperty(web, list, fieldName, field => (field as SPFieldLookup).AllowMultipleValues = isMultipleSelection);
        }

        /// <summary>
        /// Установка связи с формой редактирования
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        public virtual void SetLinkToItem(SPWeb web, SPList list, string fieldName)
        {
            SetFieldProperty(web, list, fieldName, field => field.LinkToItem = true);
            SetFieldProperty(web, list, fieldName, field => field.LinkToItemAllowed = SPField.ListItemMenuState.Required);
        }

        public virtual void SetListItemMenu(SPWeb web, SPList list, string fieldName)
        {
            SetFieldProperty(web, list, fieldName, field => field.ListItemMenu = true);
            SetFieldProperty(web, list, fieldName, field => field.ListItemMenuAllowed = SPField.ListItemMenuState.Required);
        }

        /// <summary>
        /// Возвращает признак того, может ли поле хранить несколько значений
        /// </summary>
        public virtual bool IsFieldHasMultipleSelection(SPList list, string fieldName)
        {
            SPField field = GetField(list, fieldName);
            return field is SPFieldLookup ? (field as SPFieldLookup).AllowMultipleValues : false;
        }

        /// <summary>
        /// Установка требуемости поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="isRequired">Признак требуемости</param>
        public virtual void SetRequired(SPWeb web, SPList list, string fieldName, bool isRequired)
        {
            SetFieldProperty(web, list, fieldName, field => field.Required = isRequired);
        }

        /// <summary>
        /// Установка индексируемости поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="indexed">Признак индексации</param>
        public virtual void SetIndexed(SPWeb web, SPList list, string fieldName, bool indexed)
        {
            SetFieldProperty(web, list, fieldName, field => field.Indexed = indexed);
        }     
   
        /// <summary>
        /// Установка признака требования уникальности значения поля(включая индексирование)
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="isUnique">Требуется ли уникальность значения в списке</param>
        public virtual void SetUnique(SPWeb web, SPList list, string fieldName, bool isUnique)
        {
            SetFieldProperty(web, list, fieldName, field =>
            {
                field.Indexed = isUnique;
                field.EnforceUniqueValues = isUnique;
            });
        }

        /// <summary>
        /// Установка описания поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="description">Описание</param>
        public virtual void SetDescription(SPWeb web, SPList list, string fieldName, string description)
        {
            SetFieldProperty(web, list, fieldName, field => field.Description = description);
        }

        /// <summary>
        /// Установка типа поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="typeAsString">Тип как строка</param>
        public virtual void SetTypeName(SPWeb web, SPList list, string fieldName, string typeAsString)
        {
            SetFieldProperty(web, list, fieldName, field => field.TypeAsString = typeAsString);
        }

        private void SetHiddenFieldProperty(SPWeb web, SPList list, string fieldName, bool isHidden)
        {
            SetFieldProperty(web, list, fieldName, field => field.Hidden = isHidden);
        }

        /// <summary>
        /// Показать поле в бэк-офисе
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        public void ShowField(SPWeb web, SPList list, string fieldName)
        {
            SetHiddenFieldProperty(web, list, fieldName, false);
        }

        /// <summary>
        /// Скрыть поле в бэк-офисе
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        public void HideField(SPWeb web, SPList list, string fieldName)
        {
            SetHiddenFieldProperty(web, list, fieldName, true);
        }

        /// <summary>
        /// Скрыть поле во всех формах
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        public virtual void HideInAllForm(SPWeb web, SPList list, string fieldName)
        {
            SetFieldProperty(web, list, fieldName, field => {
                field.Required = false;
                field.ShowInNewForm = false;
                field.ShowInEditForm = false;
                field.ShowInDisplayForm = false;
                field.PushChangesToLists = true;
                });
        }
        
        /// <summary>
        /// Установка видимости поля в формах
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="formType">Тип формы</param>
        /// <param name="visible">Видимость</param>
        public void SetFieldVisibleInForm(SPWeb web, SPList list, string fieldName, PAGETYPE formType, bool visible)
        {
            SetFieldProperty(web, list, fieldName, field => {
            switch (formType)
            {
                case PAGETYPE.PAGE_DISPLAYFORM:
                case PAGETYPE.PAGE_DISPLAYFORMDIALOG:
                    field.ShowInDisplayForm = visible;
                    break;
                case PAGETYPE.PAGE_EDITFORM:
                case PAGETYPE.PAGE_EDITFORMDIALOG:
                    field.ShowInEditForm = visible;
                    break;
                case PAGETYPE.PAGE_NEWFORM:
                case PAGETYPE.PAGE_NEWFORMDIALOG:
                    field.ShowInNewForm = visible;
                    break;
            }}
            );
        }

        /// <summary>
        /// Установка формулы и сообщения проверки для поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="validationMessage">Сообщение об ошибке валидации</param>
        /// <param name="validationFormyla">Формула для валидации</param>
        public void SetFieldValidationFormyla(SPWeb web, SPList list, string fieldName, string validationMessage, string validationFormyla)
        {
            SetFieldProperty(web, list, fieldName, field => {
                    field.ValidationFormula = validationFormyla;
                    field.ValidationMessage = validationMessage;
            });
        }

        /// <summary>
        /// Установка вариантов выбора для поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldInternalName">Имя поля</param>
        /// <param name="choices">Варианты для выбора</param>
        public void SetChoiceValues(SPWeb web, SPList list, string fieldInternalName, string[] choices)
        {
            SetFieldProperty(web, list, fieldInternalName,
                field =>
                {
                    var choiceField = field as SPFieldChoice;
                    choiceField.Choices.Clear();
                    choiceField.Choices.AddRange(choices);
                });
        }


        /// <summary>
        /// Устанавливает Default значение для поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        public virtual void SetDefaultValue(SPWeb web, SPList list, string fieldName, string defaultValue)
        {
            SPField field = GetField(list, fieldName);
            field.DefaultValue = defaultValue;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает группу, из которой выбираются пользователи
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="selectionGroupName">Имя группы для выбора пользователя</param>
        public virtual void SetGroupSelectionNameToUserColumn(SPWeb web, SPList list, string fieldName, string selectionGroupName)
        {
            SPField field = GetField(list, fieldName);
            Contract.Assert(field is SPFieldUser, string.Format("Поле {0} имеет тип, отличный от SPFieldUser", field));
            SPGroup group = web.SiteGroups.Cast<SPGroup>().FirstOrDefault(siteGroup => siteGroup.Name.Equals(selectionGroupName, StringComparison.OrdinalIgnoreCase));
            if (group == null)
                throw new ArgumentException(string.Format("Группа {0} не найдена", selectionGroupName), "selectionGroupName");
            (field as SPFieldUser).SelectionGroup = group.ID;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает возможность выбора группы
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="fieldName">Имя поля</param>
        /// <param name="allowGroupSelection">Указывает, может ли быть выбрана группа</param>
        public virtual void SetGroupSelectionToUserColumn(SPWeb web, SPList list, string fieldName, bool allowGroupSelection)
        {
            SPField field = GetField(list, fieldName);
            Contract.Assert(field is SPFieldUser, string.Format("Поле {0} имеет тип, отличный от SPFieldUser", field));
            if (allowGroupSelection)
                (field as SPFieldUser).SelectionMode = SPFieldUserSelectionMode.PeopleAndGroups;
            else
                (field as SPFieldUser).SelectionMode = SPFieldUserSelectionMode.PeopleOnly;
            Update(web, field);
        }

        /// <summary>
        /// Установка модификаторов поля типа дата
        /// </summary>
        public virtual void SetDateProp(SPWeb web, SPList list, string fieldName, string fieldDisplayName, bool isTodayDefaultValue, SPDateTimeFieldFormatType dateFormat)
        {
            SPField field = GetField(list, fieldName);
            Contract.Assert(field is SPFieldDateTime, string.Format("Поле {0} имеет тип, отличный от SPFieldDateTime", field));
            CheckHelper.CheckNull(fieldDisplayName, "fieldDisplayName");
            LocalizeName(web, list, fieldName, fieldDisplayName);
            if (isTodayDefaultValue)
                field.DefaultValue = "[today]";
            (field as SPFieldDateTime).DisplayFormat = dateFormat;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает минимальное допустимое значение для числовое поля.
        /// </summary>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="min">Минимальное значение</param>
        public void SetMinValueForNumberField(SPWeb web, SPList list, string internalFieldName, double min=double.NegativeInfinity)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldNumber;
            if (field.MaximumValue < min)
                throw new ArgumentOutOfRangeException("min", "Минимальное значение для поля должно быть меньше максимального");
            field.MinimumValue = min;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает максимальное допустимое значение для числовое поля.
        /// </summary>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="max">Максимальное значение</param>
        public void SetMaxValueForNumberField(SPWeb web, SPList list, string internalFieldName, double max=double.PositiveInfinity)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldNumber;
            if (field.MinimumValue > max)
                throw new ArgumentOutOfRangeException("max", "Максимальное значение для поля должно быть больше минимального");
            field.MaximumValue = max;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает максимально и минимально  допустимые значения для числовое поля.
        /// </summary>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="min">Минимальное значение</param>
        /// <param name="max">Максимальное значение</param>
        public void SetRangeForNumberField(SPWeb web, SPList list, string internalFieldName, double min = double.NegativeInfinity, double max = double.PositiveInfinity)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldNumber;
            if (min > max)
                throw new ArgumentOutOfRangeException("max min", "Максимальное значение для поля должно быть больше минимального");

            field.MaximumValue = max;
            field.MinimumValue = min;
            Update(web, field);
        }


        /// <summary>
        /// Устанавливает кол-во знаков после запятой для числового поля.
        /// </summary>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="count">Кол-во знаков</param>
        public void SetCountDecimalsForNumberField(SPWeb web, SPList list, string internalFieldName, SPNumberFormatTypes count)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldNumber;
            field.DisplayFormat = count;           
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает флаг отображения как процент для числового поля.
        /// </summary>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="showAsPercentage">Отображение как процент</param>
        public void SetShowAsPercentageForNumberField(SPWeb web, SPList list, string internalFieldName, bool showAsPercentage)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldNumber;
            field.ShowAsPercentage = showAsPercentage;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает количество строк для поля типа Note.
        /// </summary>
        /// <param name="list">Список, содержащий поле.</param>
        /// <param name="internalFieldName">Внутреннее имя поля.</param>
        /// <param name="numberOfLines">Количество строк поля</param>
        public void SetNumberOfLinesForNoteField(SPWeb web, SPList list, string internalFieldName, int numberOfLines)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(internalFieldName, "internalFieldName");
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName) as SPFieldMultiLineText;
            field.NumberOfLines = numberOfLines;
            Update(web, field);
        }

        /// <summary>
        /// Установка формата отображения для DateTime поля
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        public void SetDateTimeFieldFormat(SPWeb web, SPList list, string fieldInternalName, SPDateTimeFieldFormatType displayFormat)
        {
            var field = GetField(list, fieldInternalName) as SPFieldDateTime;
            Contract.Assert(field != null);
            field.DisplayFormat = displayFormat;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает поведение при удалении элемента списка значений из связанного поля.
        /// </summary>
        /// <param name="list">Список, содержащий поле.</param>
        /// <param name="fieldInternalName">Внутреннее имя связанного поля.</param>
        /// <param name="relationshipDeleteBehavior">Действие</param>
        public void SetLookupRelationshipDeleteBehaviorValue(SPWeb web, SPList list, string fieldInternalName, SPRelationshipDeleteBehavior relationshipDeleteBehavior)
        {
            var field = GetField(list, fieldInternalName) as SPFieldLookup;
            Contract.Assert(field != null);
            if ( relationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                field.Indexed = true;
            field.RelationshipDeleteBehavior = relationshipDeleteBehavior;
            Update(web, field);
        }

        /// <summary>
        /// Устанавливает ограничение на длину строки типа Text
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список с полем</param>
        /// <param name="staticFieldName">Внутреннее имя типа Text</param>
        /// <param name="maxLength">Ограничение длины строки</param>
        public virtual void SetTextFieldMaxLength(SPWeb web, SPList list, string staticFieldName, int maxLength)
        {
            SPField field = GetField(list, staticFieldName);
            Contract.Assert(field is SPFieldText, string.Format("Поле {0} имеет тип, отличный от SPFieldText", field));
            CheckHelper.CheckNull(staticFieldName, "staticFieldName");
            (field as SPFieldText).MaxLength = maxLength;
            Update(web, field);
        }

        public virtual void SetDateFriendlyDisplayFormat(SPWeb web, SPList list, string internalName, SPDateTimeFieldFriendlyFormatType friendlyFormat)
        {
            SetFieldProperty(web, list, internalName, field => (field as SPFieldDateTime).FriendlyDisplayFormat = friendlyFormat);
        }

        public virtual void SetNewDisplayName(SPWeb web, SPList list, string internalName, string newDisplayName)
        {
            SetFieldProperty(web, list, internalName, field => field.Title = newDisplayName);
        }

        public virtual void SetIsTodayDefaultValue(SPWeb web, SPList list, string internalName, bool isTodayDefaultValue)
        {
            if (isTodayDefaultValue)
                SetFieldProperty(web, list, internalName, field => field.DefaultValue = "[today]");
            else
                SetFieldProperty(web, list, internalName, field => field.DefaultValue = "");
        }

        private bool IsFieldPropertySetted(SPList list, string internalName, Predicate<SPField> checker)
        {
            SPField field = GetField(list, internalName);
            return checker(field);
        }

        /// <summary>
        /// Возвращает признак обязательности поля
        /// </summary>
        public virtual bool IsFieldRequired(SPList list, string fieldName)
        {
            return IsFieldPropertySetted(list, fieldName, field => field.Required);
        }

        public virtual bool IsFieldUniqueValue(SPList list, string fieldName)
        {
            return IsFieldPropertySetted(list, fieldName, field => field.EnforceUniqueValues);
        }

        public virtual bool IsFieldIndexedValue(SPList list, string fieldName)
        {
            return IsFieldPropertySetted(list, fieldName, field => field.Indexed);
        }

        /// <summary>
        /// Удаление поля из списка
        /// </summary>
        /// <param name="web">Данные сайта</param>
        public virtual void Delete(SPWeb web, SPList list, string fieldName)
        {
            SPField field = GetField(list, fieldName);
            web.AllowUnsafeUpdates = true;
            field.Delete();
            list.Update();
            web.AllowUnsafeUpdates = false;
        }     

        public virtual void LocalizeName(SPWeb web, SPList list, string fieldName, string fieldDisplayName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldDisplayName, "fieldDisplayName");

            var ci = new System.Globalization.CultureInfo(1049);
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            Contract.Assert(field != null);
            if (field.TitleResource.GetValueForUICulture(ci) == fieldDisplayName) return;

            field.Title = fieldDisplayName;
            web.AllowUnsafeUpdates = true;
            Type t = field.GetType().BaseType;
            object o = t.InvokeMember("SetFieldAttributeValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, field, new object[] { "DisplayName", fieldDisplayName });
            field.Update();
            field.TitleResource.SetValueForUICulture(ci, fieldDisplayName);
            field.TitleResource.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Создать колонку, сформированную по Lookup коночке от другого Lookup поля
        /// </summary>
        /// <param name="InternalName">LKP.LKP - Lookup колонка по колонке Lookup из списка Документы</param>
        /// <param name="parentLookupFieldName">LKP - Lookup колонка</param>
        /// <returns>Внутреннее имя созданного поля</returns>
        public virtual string CreateDependedLookupField(SPWeb web, SPList list, string fieldDisplayName, string parentLookupFieldName, string lookupFieldDisplayName, string InternalName, string lookupFieldInternalName)
        {
            var parentLookupField = list.Fields.TryGetFieldByStaticName(parentLookupFieldName) as SPFieldLookup;
            Contract.Assert(parentLookupField != null);
            var parentId = parentLookupField.Id;
            web.AllowUnsafeUpdates = true;
            string fieldName = list.Fields.AddDependentLookup(InternalName, parentId);
            var field = (SPFieldLookup)list.Fields.GetFieldByInternalName(fieldName);
            field.LookupWebId = web.ID;
            SPList lookupList = web.Lists[new Guid(parentLookupField.LookupList)];
            field.LookupField = string.IsNullOrEmpty(lookupFieldInternalName)
                                    ? lookupList.Fields[lookupFieldDisplayName].InternalName
                                    : lookupFieldInternalName;
            field.Title = fieldDisplayName;
            field.Update();

            web.AllowUnsafeUpdates = false;
            return fieldName;
        }

        /// <summary>
        /// Создает Lookup поле
        /// </summary>
        /// <param name="list">Род. список</param>
        /// <param name="fieldName">Внутреннее имя поля</param> 
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        /// <param name="lookupListID">ИД список значений</param>
        /// <param name="lookupListFieldName">Отображаемое поле Lookup списка</param>
        /// <param name="isMultipleValue">Множественное значение?</param>
        public virtual void CreateLookup(SPWeb web, SPList list, string fieldName, string fieldDisplayName, Guid lookupListID, string lookupListFieldName, bool isMultipleValue)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListID, "lookupListID");            
            CheckHelper.CheckNull(lookupListFieldName, "lookupListFieldName");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(isMultipleValue, "isMultipleValue");
            Contract.Assert(list.Fields.TryGetFieldByStaticName(fieldName) == null);
            web.AllowUnsafeUpdates = true;
            var newFieldName = list.Fields.AddLookup(fieldName, lookupListID, false);
            var field = new SPFieldLookup(list.Fields, newFieldName)
            {
                AllowMultipleValues = isMultipleValue,
                LookupField = lookupListFieldName,
            };
            field.Update();
            LocalizeName(web, list, fieldName, fieldDisplayName);
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Создает Lookup поле
        /// </summary>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее имя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        /// <param name="lookupListInternalName">Внутреннее имя списка значений</param>
        /// <param name="lookupListFieldName">Отображаемое поле Lookup списка</param>
        /// <param name="isMultipleValue">Множественное значение?</param>
        public virtual void CreateLookup(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string lookupListInternalName,
            string lookupListFieldName, bool isMultipleValue, SPRelationshipDeleteBehavior relationshipDeleteBehavior, bool LookupListIsLibrary = false)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListInternalName, "lookupListID");
            CheckHelper.CheckNull(lookupListFieldName, "lookupListFieldName");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(isMultipleValue, "isMultipleValue");

            var listService = ListServiceInst;
            listService.IsLibrary = LookupListIsLibrary;
            var lookupList = listService.GetList(list.ParentWeb, lookupListInternalName);

            Contract.Assert(list.Fields.TryGetFieldByStaticName(fieldName) == null);
            web.AllowUnsafeUpdates = true;
            var newFieldName = list.Fields.AddLookup(fieldName, lookupList.ID, false);
            var field = new SPFieldLookup(list.Fields, newFieldName)
                {
                    AllowMultipleValues = isMultipleValue,
                    LookupField = lookupListFieldName,
                };
            if (relationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
            {
                field.Indexed = true;
            }
            field.RelationshipDeleteBehavior = relationshipDeleteBehavior;
            field.Update();
            LocalizeName(web, list, fieldName, fieldDisplayName);
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Создает Lookup поле
        /// </summary>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее имя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        /// <param name="lookupListInternalName">Внутреннее имя списка значений</param>
        /// <param name="lookupListFieldName">Отображаемое поле Lookup списка</param>
        /// <param name="isMultipleValue">Множественное значение?</param>
        /// <param name="LookupListIsLibrary">True - значения находятся в библиотеке документов</param>
        public virtual void CreateLookup(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string lookupListInternalName,
            string lookupListFieldName, bool isMultipleValue, bool LookupListIsLibrary)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListInternalName, "lookupListID");
            CheckHelper.CheckNull(lookupListFieldName, "lookupListFieldName");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(isMultipleValue, "isMultipleValue");

            ListService listService = ListServiceInst;
            listService.IsLibrary = LookupListIsLibrary;
            SPList lookupList = listService.GetList(list.ParentWeb, lookupListInternalName);

            if (list.Fields.TryGetFieldByStaticName(fieldName) == null)
            {
                CreateLookup(web, list, fieldName, fieldDisplayName, lookupList.ID, lookupListFieldName, isMultipleValue);
            }
            else
            {
                var exception = new ApplicationException("Поле не существует");
                exception.Data.Add("fieldName", fieldName);
                throw exception;
            }
        }

        /// <summary>
        /// Создает Lookup поле
        /// </summary>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее имя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        /// <param name="lookupListInternalName">Внутреннее имя списка значений</param>
        /// <param name="lookupListFieldName">Отображаемое поле Lookup списка</param>
        /// <param name="isMultipleValue">Множественное значение?</param>
        /// <param name="LookupListIsLibrary">True - значения находятся в библиотеке документов</param>
        public virtual void CreateLookup(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string lookupListParentWeb, string lookupListInternalName,
            string lookupListFieldName, bool isMultipleValue, SPRelationshipDeleteBehavior relationshipDeleteBehavior, bool LookupListIsLibrary = false)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListInternalName, "lookupListID");
            CheckHelper.CheckNull(lookupListFieldName, "lookupListFieldName");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(isMultipleValue, "isMultipleValue");

            var listService = ListServiceInst;
            listService.IsLibrary = LookupListIsLibrary;
            using (SPWeb lookupSite = list.ParentWeb.Site.OpenWeb(lookupListParentWeb))
            {
                var lookupList = listService.GetList(lookupSite, lookupListInternalName);

                Contract.Assert(list.Fields.TryGetFieldByStaticName(fieldName) == null);
                web.AllowUnsafeUpdates = true;
                var newFieldName = list.Fields.AddLookup(fieldName, lookupList.ID, false);
                var field = new SPFieldLookup(list.Fields, newFieldName)
                {
                    AllowMultipleValues = isMultipleValue,
                    LookupField = lookupListFieldName,
                };
                if (relationshipDeleteBehavior != SPRelationshipDeleteBehavior.None)
                {
                    field.Indexed = true;
                }
                field.RelationshipDeleteBehavior = relationshipDeleteBehavior;
                field.Update();
                LocalizeName(web, list, fieldName, fieldDisplayName);
                web.AllowUnsafeUpdates = false;
            }
        }

        /// <summary>
        /// Создает колонку по шаблону
        /// </summary>
        /// <param name="web">Сайт</param>
        /// <param name="siteColumnFieldInternalName">Внутреннее имя поля</param>
        /// <param name="list">Список, в котором надо создать колонку по шаблону</param>
        public virtual void CreateFromSiteColumn(SPWeb web, string siteColumnFieldInternalName, SPList list)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(siteColumnFieldInternalName, "siteColumnFieldInternalName");
            Contract.Assert(list.Fields.TryGetFieldByStaticName(siteColumnFieldInternalName) == null);
            web.AllowUnsafeUpdates = true;
            SPField field = web.AvailableFields.GetFieldByInternalName(siteColumnFieldInternalName);
            list.Fields.Add(field);
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        public virtual void CreateText(SPWeb web, SPList list, string fieldName, string fieldDisplayName, bool skipIfExist = false)
        {
            CreateText(web, list, fieldName, fieldDisplayName, "", skipIfExist);
        }

        public virtual void CreateText(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string defaultValue, bool skipIfExist = false)
        {
            Create(web, list, SPFieldType.Text, fieldName, fieldDisplayName, skipIfExist);
            SetDefaultValue(web, list, fieldName, defaultValue);
        }

        public virtual void CreateNote(SPWeb web, SPList list, string fieldName, string fieldDisplayName, bool richText = false, bool skipIfExist = false)
        {
            Create(web, list, SPFieldType.Note, fieldName, fieldDisplayName, skipIfExist);
            if (richText)
            {
                var noteField = list.Fields[fieldDisplayName] as SPFieldMultiLineText;
                noteField.RichText = true;
                noteField.RichTextMode = SPRichTextMode.FullHtml;
                Update(web, noteField);
            }
        }

        public virtual void CreateNote(SPWeb web, SPList list, string fieldName, string fieldDisplayName, SPRichTextMode richTextMode, bool RichText, bool appendOnly = false, bool skipIfExist = false)
        {
            Create(web, list, SPFieldType.Note, fieldName, fieldDisplayName, skipIfExist);
            var field = (list.Fields[fieldDisplayName] as SPFieldMultiLineText);
            field.RichText = RichText;
            field.AppendOnly = appendOnly;
            field.RichTextMode = richTextMode;
            Update(web, field);
        }

        public virtual void CreateUser(SPWeb web, SPList list, string fieldName, string fieldDisplayName,
            bool isRequired = false, bool isUnique =  false, bool isMultipleValue = false,
            bool allowGroupSelection =  false, string selectionGroupName = null)
        {
            Create(web, list, SPFieldType.User, fieldName, fieldDisplayName);
            SetRequired(web, list, fieldName, isRequired);
            SetUnique(web, list, fieldName, isUnique);
            SetMultipleSelection(web, list, fieldName, isMultipleValue);
            SetGroupSelectionToUserColumn(web, list, fieldName, allowGroupSelection);
            if (!string.IsNullOrEmpty(selectionGroupName))
                SetGroupSelectionNameToUserColumn(web, list, fieldName, selectionGroupName);
        }

        public virtual void CreateBoolean(SPWeb web, SPList list, string fieldName, string fieldDisplayName,
            bool isRequired = false, bool defaultValue = false)
        {
            Create(web, list, SPFieldType.Boolean, fieldName, fieldDisplayName);
            SetRequired(web, list, fieldName, isRequired);
            SetDefaultValue(web, list, fieldName, defaultValue.ToString());
        }

        /// <summary>
        /// Создание колонки text, note, user
        /// </summary>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее мя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        public virtual void Create(SPWeb web, SPList list, SPFieldType fieldType, string fieldName, string fieldDisplayName, bool skipIfColumnExist = false)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(fieldDisplayName, "fieldDisplayName");

            if (skipIfColumnExist && list.Fields.ContainsField(fieldName)) return;

            Contract.Assert(list.Fields.TryGetFieldByStaticName(fieldName) == null, string.Format("Поле {0} уже существует", fieldName));
            if (fieldName.Length > MAX_LENGTH_STATIC_NAME)
                throw new ArgumentOutOfRangeException("fieldName",
                    string.Format("Превышена длина внутреннего имени поля '{0}'", fieldName));
            web.AllowUnsafeUpdates = true;
            list.Fields.Add(fieldName, fieldType, false);
            LocalizeName(web, list, fieldName, fieldDisplayName);
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Создание колонки date
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее мя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        /// <param name="isTodayDefaultValue">Value by default set to today</param>
        /// <param name="dateFormat">Date format</param>
        /// <param name="friendlyFormat">Friendly date format</param>
        public virtual void CreateDate(SPWeb web, SPList list, string fieldName, string fieldDisplayName, bool isTodayDefaultValue, SPDateTimeFieldFormatType dateFormat, SPDateTimeFieldFriendlyFormatType friendlyFormat)
        {
            Create(web, list, SPFieldType.DateTime, fieldName, fieldDisplayName, false);
            var field = list.Fields.TryGetFieldByStaticName(fieldName) as SPFieldDateTime;
            Contract.Assert(field != null);
            if (isTodayDefaultValue)
                field.DefaultValue = "[today]";
            field.FriendlyDisplayFormat = friendlyFormat;
            field.DisplayFormat = dateFormat;
            Update(web, field);
        }

        /// <summary>
        /// Создание колонки choice и multiChoice
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее мя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        public virtual void CreateChoice(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string[] choiceList, string defaultValue, bool isMultiChoice = false)
        {
            Create(web, list, isMultiChoice ? SPFieldType.MultiChoice : SPFieldType.Choice, fieldName, fieldDisplayName, false);
            SPField field = isMultiChoice?  list.Fields.TryGetFieldByStaticName(fieldName) as SPFieldMultiChoice: list.Fields.TryGetFieldByStaticName(fieldName) as SPFieldChoice;
            Contract.Assert(field != null, string.Format("Поле {0} уже существует", fieldName));
            (field as SPFieldMultiChoice).Choices.AddRange(choiceList);            
            if (!string.IsNullOrEmpty(defaultValue))
            {
                field.DefaultValue = defaultValue;
            }

            Update(web, field);
        }

        /// <summary>
        /// Создание колонки Url
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее мя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        public virtual void CreateUrl(SPWeb web, SPList list, string fieldName, string fieldDisplayName, SPUrlFieldFormatType spUrlFieldFormatType)
        {
            Create(web, list, SPFieldType.URL, fieldName, fieldDisplayName, false);
            var field = list.Fields.TryGetFieldByStaticName(fieldName) as SPFieldUrl;
            Contract.Assert(field != null, string.Format("Поле {0} уже существует", fieldName));
            field.DisplayFormat = spUrlFieldFormatType;
            Update(web, field);
        }

        /// <summary>
        /// Создание колонки Calculate
        /// </summary>
        /// <param name="web">Данные сайта</param>
        /// <param name="list">Список для создаваемой колонки</param>
        /// <param name="fieldName">Внутреннее имя поля</param>
        /// <param name="fieldDisplayName">Отображаемое имя поля</param>
        public virtual void CreateCalculate(SPWeb web, SPList list, string fieldName, string fieldDisplayName, string formula, SPFieldType outputType, SPDateTimeFieldFormatType dateTimeFormat)
        {            
            Create(web, list, SPFieldType.Calculated, fieldName, fieldDisplayName, false);
            web.AllowUnsafeUpdates = true;
            var field = list.Fields.TryGetFieldByStaticName(fieldName) as SPFieldCalculated;
            Contract.Assert(field != null);
            field.Formula = formula;
            field.OutputType = outputType;
            if (outputType == SPFieldType.DateTime)
            {
                var schemaXml = new XmlDocument();
                schemaXml.LoadXml(field.SchemaXml);
                schemaXml.DocumentElement.SetAttribute("Format", dateTimeFormat.ToString());
                field.SchemaXml = schemaXml.OuterXml;
            }

            Update(web, field);
            web.AllowUnsafeUpdates = false;
        }

        /// <param name="termStoreName">Хранилище терминов</param>
        public virtual void CreateTaxonomy(SPWeb web, SPList list, string fieldName, string fieldDisplayName, bool isMultipleValue, 
            string termStoreName, string groupName, string termSetName, bool createValuesInEditForm, bool open)
        {
            string fieldType = isMultipleValue ? "TaxonomyFieldTypeMulti" : "TaxonomyFieldType";
            var taxonomyField = list.Fields.CreateNewField(fieldType, fieldName) as TaxonomyField;
                var taxonomySession = new TaxonomySession(web.Site);
                TermStore termStore = taxonomySession.TermStores.FirstOrDefault(termStoreObj => termStoreObj.Name == termStoreName);
            if (termStore == null)
            {
                string message = string.Format("Не найдено хранилище терминов с наименованием {0}", termStoreName);
                throw new Exception(message);
            }

            Group group = termStore.Groups.FirstOrDefault(groupObj => groupObj.Name == groupName);
            if (group == null)
            {
                string message = string.Format("Не найдена группа терминов с наименованием {0}", groupName);
                throw new Exception(message);
            }

            TermSet termSet = group.TermSets.FirstOrDefault(termSetObj => termSetObj.Name == termSetName);
            if (termSet == null)
            {
                string message = string.Format("Не найдено множество терминов с наименованием {0}", termSetName);
                throw new Exception(message);
            }

            taxonomyField.SspId = termStore.Id;
            taxonomyField.TermSetId = termSet.Id;
            taxonomyField.TargetTemplate = string.Empty;
            taxonomyField.AllowMultipleValues = isMultipleValue;
            taxonomyField.CreateValuesInEditForm = createValuesInEditForm;
            taxonomyField.Open = open;
            taxonomyField.AnchorId = Guid.Empty;
            list.Fields.Add(taxonomyField);
            LocalizeName(web, list, fieldName, fieldDisplayName);
        }   

        public virtual void AddChoiceValue(SPWeb web, SPList list, string fieldName, string value)
        {
            CheckHelper.CheckNull(value, "value");
            SPField field = GetField(list, fieldName);
            Contract.Assert(field is SPFieldChoice, string.Format("Поле {0} имеет тип, отличный от SPFieldChoice", field));
            var choiceField = field as SPFieldChoice;
            var find = false;
            foreach (var each in choiceField.Choices)
            {
                if (each.ToString()
                    .Trim() == value)
                {
                    find = true;
                    break;
                }
            }
            if (!find)
            {
                choiceField.Choices.Add(value);
                Update(web, choiceField);
            }
        }


        public string GetDisplayFieldName(SPList list, string internalFieldName)
        {
            var field = list.Fields.TryGetFieldByStaticName(internalFieldName);
            return field.Title;
        }

        public SPField GetField(SPList list, string fieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            var field = list.Fields.TryGetFieldByStaticName(fieldName);
            Contract.Assert(field != null, string.Format("Поля {0} не существует или его тип не DateTime", fieldName));
            return field;
        }

        private ListService ListServiceInst { get { return new ListService(); } }


        public void AddFieldToListsContentTypes(SPWeb web, SPList list, string InternalName)
        {
            var field = list.Fields.TryGetFieldByStaticName(InternalName);
            Contract.Assert(field != null, string.Format("Поля {0} не существует", InternalName));           
            var fieldLink = new SPFieldLink(field);
            var types = list.ContentTypes
                      .Cast<SPContentType>()
                      .Where(i => i.Parent.Id.ToString() != "0x01" && i.Parent.Id.ToString() != "0x0120")
                      .ToArray();
            foreach (var type in types)
                AddFieldToContentType(web, type, fieldLink);
        }

        private void AddFieldToContentType(SPWeb web, SPContentType type, SPFieldLink link)
        {
            web.AllowUnsafeUpdates = true;
            type.FieldLinks.Add(link);
            type.Update();
            web.AllowUnsafeUpdates = false;
        }

        public bool IsExist(SPList list, string internalName)
        {
            return list.Fields.ContainsField(internalName);
        }

        public void Update(SPWeb web, SPField field)
        {
            web.AllowUnsafeUpdates = true;
            field.Update();
            web.AllowUnsafeUpdates = false;
        }

        public SPRelationshipDeleteBehavior GetLookupRelationshipDeleteBehaviorValue(SPList list, string fieldInternalName)
        {
            var field = GetField(list, fieldInternalName) as SPFieldLookup;
            Contract.Assert(field != null);
            return field.RelationshipDeleteBehavior;
        }
    }
}
