/*
 * Describes one list field by internal name, display name, SharePoint field type and two flags,
 * and derives from them the .NET type that holds the field's value in code. PropertyType is
 * computed on each read unless an explicit type has been set, and an explicit type takes priority
 * over FieldType. The flags shape the result: IsMultipleValue switches user and lookup fields to
 * their collection types, and IsStructValueRequired decides whether value types come back plain or
 * wrapped in Nullable.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.SharePoint.Interoperation.Entity
{

    [Obsolete("Используйте вместо этого DALTEDOR.SharePointDataModel.ColumnDefinition")]
    public class FieldPropertiesDefinition
    {
        /// <summary>
        /// Внутреннее имя
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Тип значений в коде
        /// </summary>
        public Type PropertyType
        {
            get
            {
                if (customFieldPropertyType != null)
                {
                    // An explicit value type is wrapped in Nullable unless plain values are
                    // required; for example, an explicit int gives int? when IsStructValueRequired
                    // is false and int when it is true.
                    if (customFieldPropertyType.IsValueType && !IsStructValueRequired
                        && Nullable.GetUnderlyingType(customFieldPropertyType) == null)
                        return typeof(Nullable<>).MakeGenericType(new[] { customFieldPropertyType });

                    return customFieldPropertyType;
                }

                switch (FieldType)
                {
                    case SPFieldType.User:

                        // With IsMultipleValue a user field maps to SPFieldUserValueCollection and
                        // otherwise to a single SPFieldUserValue; lookup fields follow the same
                        // rule below.
                        return IsMultipleValue ?  typeof(SPFieldUserValueCollection) : typeof(SPFieldUserValue);

                    case SPFieldType.Lookup:

                        return IsMultipleValue ? typeof(SPFieldLookupValueCollection) : typeof(SPFieldLookupValue);

                    case SPFieldType.MultiChoice:

                        return typeof(SPFieldMultiChoiceValue);

                    case SPFieldType.URL:

                        return typeof(SPFieldUrlValue);

                    case SPFieldType.DateTime:

                        return IsStructValueRequired ? typeof(DateTime) : typeof(Nullable<DateTime>);

                    case SPFieldType.Number:

                        return IsStructValueRequired ? typeof(double) : typeof(Nullable<double>);

                    case SPFieldType.Boolean:

                         return IsStructValueRequired ? typeof(bool) : typeof(Nullable<bool>);

                    case SPFieldType.ContentTypeId:

                        return typeof(SPContentTypeId);

                    // Every type not listed, including the Text default, maps to string.
                    default:

                        return typeof(string);
                }
            }
            // Setting null goes back to the type derived from FieldType and the flags.
            set { customFieldPropertyType = value; }
        }

        /// <summary>
        /// Требуются ли значения типа к которым можно применять 
        /// опреатор (&lt;, &gt;, &lt;=, &gt;=)
        /// </summary>
        public bool IsStructValueRequired { get; set; }

        /// <summary>
        /// Является ли это поле множественным выбором
        /// </summary>
        public bool IsMultipleValue { get; set; }

        /// <summary>
        /// Тип поля
        /// </summary>
        public SPFieldType FieldType { get; set; }

        /// <summary>
        /// Создает экземпляр объекта FieldPropertiesDefinition, не инициализируя его свойства
        /// </summary>
        public FieldPropertiesDefinition()
        {
            // Text is the starting type, so a definition built without a FieldType maps to string.
            FieldType = SPFieldType.Text;
        }

        /// <summary>
        /// Создает экземпляр объекта FieldPropertiesDefinition, инициализируя его свойства
        /// </summary>
        /// <param name="internalName">Внутреннее имя</param>
        /// <param name="displayName">Отображаемое имя</param>
        public FieldPropertiesDefinition(string internalName, string displayName) : this()
        {
            InternalName = internalName;
            DisplayName = displayName;
        }



        /// <summary>
        /// Создает копию этого определения, меняя ею Отображаемое имя
        /// </summary>
        /// <param name="newDisplayName"></param>
        /// <returns></returns>
        public FieldPropertiesDefinition CopyWithNewDisplayName(string newDisplayName)
        {
            // Copies the private field rather than PropertyType, so a copy without an explicit
            // type keeps deriving its type instead of fixing the value computed now.
            return new FieldPropertiesDefinition()
            {
                InternalName = this.InternalName,
                DisplayName = newDisplayName,
                FieldType = this.FieldType,
                IsMultipleValue = this.IsMultipleValue,
                IsStructValueRequired = this.IsStructValueRequired,
                customFieldPropertyType = this.customFieldPropertyType
            };
        }

        private Type customFieldPropertyType;
    }
}
