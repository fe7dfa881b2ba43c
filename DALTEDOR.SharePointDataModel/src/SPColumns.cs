/*
 * Supplies ready-made definitions of standard columns for reuse across lists. Each field is one
 * shared static instance with public setters, so a change made through it is seen everywhere it is
 * used; ShallowCopy or CopyWithNewDisplayName gives a separate object. Most entries rely on the
 * ColumnDefinition defaults and pick their value type through FieldType and IsStructValueRequired,
 * while a few pin PropertyType explicitly.
 */
using DALTEDOR.Core;

namespace DALTEDOR.SharePointDataModel
{
    using Microsoft.SharePoint;

    /// <summary>
    /// Support Columns definition
    /// </summary>
    public static class SPColumns
    {
        /// <summary>
        /// ID column with values not less than 1
        /// </summary>
        public static readonly NumberColumnDefinition ID = new NumberColumnDefinition("ID","ИД")
        {
            IsReadOnly = true,
            CountDecimalPlaces = SPNumberFormatTypes.NoDecimal,
            IsStructValueRequired = true
        };

        /// <summary>
        /// Guid has no case in the base type switch and would fall to string, so the Guid value
        /// type is pinned here.
        /// </summary>
        public static readonly ColumnDefinition GUID = new ColumnDefinition("GUID", "GUID")
                                                           {
                                                               FieldType = SPFieldType.Guid,
                                                               PropertyType = typeof(System.Guid),
                                                               IsReadOnly = true,
                                                               IsRequired = true,
                                                               IsStructValueRequired = true,
                                                               PropertyName = "GUID",
                                                               IsMultipleValue = false
                                                           };
        /// <summary>
        /// Pinning SPFieldUserValue gives the same type the User case yields for a single value,
        /// but keeps it even if IsMultipleValue is set later.
        /// </summary>
        public static readonly ColumnDefinition Editor = new ColumnDefinition("Editor", "Кем изменено")
        {
            FieldType = SPFieldType.User,
            PropertyName = "Editor",
            PropertyType = typeof(SPFieldUserValue),
            IsReadOnly = true
        };
        /// <summary>
        /// Same settings as Editor apart from the names.
        /// </summary>
        public static readonly ColumnDefinition Author = new ColumnDefinition("Author", "Кем создано")
        {
            FieldType = SPFieldType.User,
            PropertyName = "Author",
            PropertyType = typeof(SPFieldUserValue),
            IsReadOnly = true
        };

        /// <summary>
        /// Plain text columns, so values map to string. They share a display name but differ in
        /// InternalName, so a ListDefinition can hold them together.
        /// </summary>
        public static readonly ColumnDefinition Title = new ColumnDefinition("Title", "Название");

        public static readonly ColumnDefinition LinkTitle = new ColumnDefinition("LinkTitle", "Название");

	    public static readonly ColumnDefinition LinkTitleNoMenu = new ColumnDefinition("LinkTitleNoMenu", "Название");

	    public static readonly ColumnDefinition LinkFilename = new ColumnDefinition("LinkFilename", "Имя");

	    public static readonly ColumnDefinition LinkFilenameNoMenu = new ColumnDefinition("LinkFilenameNoMenu", "Имя");

	    /// <summary>
	    /// DateTime combined with IsStructValueRequired gives a non-nullable DateTime value type.
	    /// </summary>
	    public static readonly ColumnDefinition Created = new ColumnDefinition("Created", "Создано")
	                                                          {
	                                                              FieldType = SPFieldType.DateTime,
	                                                              IsStructValueRequired = true,
	                                                              IsReadOnly = true
	                                                          };
	    /// <summary>
	    /// The FieldType assignment is stored in the base property, but the subclass getter already
	    /// reads DateTime. Unlike Created, this column is not marked read-only.
	    /// </summary>
	    public static readonly DateTimeColumnDefinition Modified = new DateTimeColumnDefinition("Modified", "Изменено")
	                                                               {
	                                                                   FieldType = SPFieldType.DateTime,
	                                                                   IsStructValueRequired = true
	                                                               };
	    /// <summary>
	    /// User without IsMultipleValue maps to SPFieldUserValue.
	    /// </summary>
	    public static readonly ColumnDefinition CheckoutUser = new ColumnDefinition("CheckoutUser", "Кем извлечено")
	                                                               {
	                                                                   FieldType = SPFieldType.User
	                                                               };
	    /// <summary>
	    /// Same DateTime value type as Created, but not read-only.
	    /// </summary>
	    public static readonly ColumnDefinition ImageCreateDate = new ColumnDefinition("ImageCreateDate", "Дата создания рисунка")
	                                                               {
	                                                                   FieldType = SPFieldType.DateTime,
	                                                                   IsStructValueRequired = true
	                                                               };

	    // servicr SPColumns
	    public static readonly ColumnDefinition Description = new ColumnDefinition("Description", "Описание");
	    /// <summary>
	    /// Keywords and Status keep the Text default, so values map to string.
	    /// </summary>
	    public static readonly ColumnDefinition Keywords = new ColumnDefinition("Keywords", "Ключевые слова");
	    public static readonly ColumnDefinition Status = new ColumnDefinition("Status", "Состояние задачи");
	    /// <summary>
	    /// IsStructValueRequired is left false, so values map to DateTime? and may be null.
	    /// </summary>
	    public static readonly ColumnDefinition StartDate = new ColumnDefinition("StartDate", "Дата начала") {FieldType = SPFieldType.DateTime};
	    /// <summary>
	    /// Built with an object initializer instead of the two-argument constructor. The result is
	    /// the same, since both run the parameterless constructor first.
	    /// </summary>
	    public static readonly ColumnDefinition AssignedTo = new ColumnDefinition()
	                                                             {
	                                                                 DisplayName = "Кому назначено",
	                                                                 InternalName = "AssignedTo",
	                                                                 FieldType = SPFieldType.User
	                                                             };
	    /// <summary>
	    /// Plain text column mapping to string, unlike FileDirRef and FileRef, which are read-only.
	    /// </summary>
	    public static readonly ColumnDefinition FileLeafRef = new ColumnDefinition("FileLeafRef","Имя");
	    /// <summary>
	    /// Each explicit setting here matches what the defaults would give. PropertyType is pinned
	    /// to string, so later FieldType changes do not alter it.
	    /// </summary>
	    public static readonly ColumnDefinition FileDirRef = new ColumnDefinition("FileDirRef", "Путь")
	                                                             {
	                                                                 IsReadOnly = true,
	                                                                 PropertyType = typeof(string),
	                                                                 PropertyName = "FileDirRef",
	                                                                 FieldType = SPFieldType.Text,
	                                                                 IsMultipleValue = false
	                                                             };
	    /// <summary>
	    /// Same settings as FileDirRef, under its own names.
	    /// </summary>
	    public static readonly ColumnDefinition FileRef = new ColumnDefinition("FileRef", "Путь URL-адреса")
	                                                          {
	                                                              IsReadOnly = true,
	                                                              PropertyType = typeof(string),
	                                                              PropertyName = "FileRef",
	                                                              FieldType = SPFieldType.Text,
	                                                              IsMultipleValue = false
	                                                          };
	    /// <summary>
	    /// Maps to SPContentTypeId. That switch case does not consult IsStructValueRequired, so
	    /// setting it changes nothing about the type.
	    /// </summary>
	    public static readonly ColumnDefinition ContentTypeId = new ColumnDefinition("ContentTypeId", "Идентификатор типа содержимого")
	                                                                {
	                                                                    FieldType = SPFieldType.ContentTypeId,
	                                                                    IsStructValueRequired = true
	                                                                };
	    /// <summary>
	    /// FieldType stays Text, and PropertyType is pinned to string regardless of later FieldType
	    /// changes.
	    /// </summary>
	    public static readonly ColumnDefinition ContentType = new ColumnDefinition("ContentType", "Типа содержимого")
	                                                              {
	                                                                  PropertyType = typeof(string)
	                                                              };
	    /// <summary>
	    /// Plain text column, kept separate from Status by its InternalName.
	    /// </summary>
	    public static readonly ColumnDefinition TaskStatus = new ColumnDefinition("TaskStatus", "Состояние задачи");
	}
}
