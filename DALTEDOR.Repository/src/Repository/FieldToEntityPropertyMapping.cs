using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.Repository.Repository
{
    /// <summary>
    /// Соответствие поля списка свойству сущности
    /// </summary>
    public class FieldToEntityPropertyMapping
    {
        /// <param name="fieldName">Внутреннее имя поля</param>
        /// <param name="propertyName">Имя свойства сущности</param>
        /// <param name="readOnly">Только чтение: при записи элемента поле не заполняется</param>
        public FieldToEntityPropertyMapping(string fieldName, string propertyName, bool readOnly = false)
        {
            FieldName = fieldName;
            PropertyName = propertyName;
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Соответствие по описанию столбца модели данных: поле InternalName - свойство PropertyName
        /// </summary>
        public FieldToEntityPropertyMapping(ColumnDefinition column)
            : this(column.InternalName, column.PropertyName, column.IsReadOnly)
        {
        }

        public string FieldName { get; private set; }

        public string PropertyName { get; private set; }

        public bool ReadOnly { get; private set; }
    }
}
