/*
 * Copies values between list item fields and entity properties by reflection, driven by an ordered
 * list of field-to-property mappings. On reads, MapToEntity takes each raw field value from a
 * caller-supplied function and passes it through ToPropertyValue. That method picks a conversion
 * based on the property type: SharePoint value types are built from the field text, enums are
 * matched by name or by Description, dates are parsed as UTC, and everything else goes through
 * Convert.ChangeType. On writes, MapToListItem copies the mapped properties that are not read-only
 * back into the item and turns enums into their choice text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.SharePoint;

namespace DALTEDOR.Repository.Repository
{
    /// <summary>
    /// Переносит значения полей элемента списка в свойства сущности и обратно.
    /// Подстановка, пользователь, ссылка (и их коллекции) читаются из текста поля ("1;#Значение"),
    /// выбор - в перечисление по имени или по [Description], даты и числа - в тип свойства.
    /// </summary>
    public class ListItemFieldMapper
    {
        /// <summary>
        /// Mappings are kept in the order they were added, and duplicates are allowed; when two
        /// mappings target the same property, the later one's value is the one that remains.
        /// </summary>
        private readonly List<FieldToEntityPropertyMapping> mappings = new List<FieldToEntityPropertyMapping>();

        public ListItemFieldMapper(params FieldToEntityPropertyMapping[] mappings)
        {
            AddMapping(mappings);
        }

        public FieldToEntityPropertyMapping[] Mappings
        {
            // Returns a copy of the list, so changing the returned array does not change the
            // mapper.
            get { return mappings.ToArray(); }
        }

        public void AddMapping(params FieldToEntityPropertyMapping[] fieldMappings)
        {
            mappings.AddRange(fieldMappings);
        }

        /// <summary>
        /// Заполняет свойства сущности значениями полей (getValue - значение поля по внутреннему имени; null - поле пусто)
        /// </summary>
        public void MapToEntity(SPWeb web, Func<string, object> getValue, object entity)
        {
            foreach (var mapping in mappings)
            {
                var property = GetProperty(entity, mapping);
                var value = ToPropertyValue(web, getValue(mapping.FieldName), property.PropertyType);
                // A null result is not written to a non-nullable value type. For example, an int
                // property whose field is empty keeps its current value, which is 0 for a new T.
                // Reference types and nullable types are set to null.
                if (value != null || !property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null)
                    property.SetValue(entity, value, null);
            }
        }

        /// <summary>
        /// Записывает свойства сущности в поля элемента (кроме полей только для чтения)
        /// </summary>
        public void MapToListItem(object entity, SPListItem item)
        {
            foreach (var mapping in mappings.Where(m => !m.ReadOnly))
            {
                var value = GetProperty(entity, mapping).GetValue(entity, null);
                // Enums are written as their choice text (the Description if there is one,
                // otherwise the member name); any other value is assigned as it is.
                item[mapping.FieldName] = value is Enum ? GetChoiceText((Enum)value) : value;
            }
        }

        private static PropertyInfo GetProperty(object entity, FieldToEntityPropertyMapping mapping)
        {
            // The lookup is by exact public property name; a mapping to a property that does not
            // exist fails with InvalidOperationException.
            var property = entity.GetType().GetProperty(mapping.PropertyName);
            if (property == null)
                throw new InvalidOperationException(string.Format("У сущности {0} нет свойства {1}", entity.GetType().Name, mapping.PropertyName));
            return property;
        }

        private static object ToPropertyValue(SPWeb web, object value, Type propertyType)
        {
            // Both a null value and an empty string count as an empty field.
            if (value == null || value as string == string.Empty)
                return null;
            var type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            // Values that already have the target type are returned unchanged; for a nullable
            // property, the underlying type is what is checked.
            if (type.IsInstanceOfType(value))
                return value;
            // From here on, the value is converted through its invariant-culture text, for example
            // "3;#Ivanov" for a user or lookup field.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(SPFieldUserValue))
                return new SPFieldUserValue(web, text);
            if (type == typeof(SPFieldUserValueCollection))
                return new SPFieldUserValueCollection(web, text);
            if (type == typeof(SPFieldLookupValue))
                return new SPFieldLookupValue(text);
            if (type == typeof(SPFieldLookupValueCollection))
                return new SPFieldLookupValueCollection(text);
            if (type == typeof(SPFieldUrlValue))
                return new SPFieldUrlValue(text);
            if (type.IsEnum)
                return ParseChoice(type, text);
            if (type == typeof(Guid))
                return new Guid(text);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            // Boolean fields can be stored as "1" or "0", which Convert.ChangeType would not
            // accept; any other text falls through to ChangeType.
            if (type == typeof(bool) && (text == "1" || text == "0"))
                return text == "1";
            // This throws if the text cannot be converted to the target type.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static object ParseChoice(Type enumType, string text)
        {
            // Each public static field of an enum is one of its members; the first member whose
            // name or Description equals the text wins.
            foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (field.Name == text || (description != null && description.Description == text))
                    return field.GetValue(null);
            }
            throw new InvalidOperationException(string.Format("Значение \"{0}\" не найдено в перечислении {1}", text, enumType.Name));
        }

        private static string GetChoiceText(Enum value)
        {
            // GetField returns null when ToString does not give a single member name, for example
            // for a combined flag value or an undefined number; in that case the plain ToString
            // text is used.
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : value.ToString();
        }
    }
}
