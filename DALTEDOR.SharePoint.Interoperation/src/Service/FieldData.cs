namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Данные о поле
    /// </summary>
    public class FieldData
    {
        /// <summary>
        /// Внутреннее наименование поля.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Тип поля 
        /// </summary>
        public string FieldType { get; set; }

        /// <summary>
        /// Значение поля
        /// </summary>
        public string FieldValue { get; set; }

        public FieldData() { }

        /// <summary>
        /// Создание объекта и инициализация его свойств
        /// </summary>
        /// <param name="fieldName">Внутреннее наименование поля</param>
        /// <param name="fieldType">Тип поля</param>
        /// <param name="fieldValue">Значение поля</param>
        public FieldData(string fieldName, string fieldType, string fieldValue)
            : this()
        {
            FieldName = fieldName;
            FieldType = fieldType;
            FieldValue = fieldValue;
        }
    }
}
