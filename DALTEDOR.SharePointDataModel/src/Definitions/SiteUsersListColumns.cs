/*
 * Defines a fixed set of column descriptors as shared static fields. Each one is built once from
 * an internal field name and a Russian display title. Callers read these fields instead of
 * repeating the string pairs. Picture is the only UrlColumnDefinition; all the others are
 * ColumnDefinition.
 */
namespace DALTEDOR.SharePointDataModel.Definitions
{
	/// <summary>
	/// Each field is static readonly, so its descriptor is created during type initialization and
	/// every read returns that same instance. The field can't be reassigned, but any changes the
	/// instance itself permits would be seen by all readers.
	/// </summary>
	public static class SiteUsersListColumns
	{
		public static readonly ColumnDefinition Name = new ColumnDefinition("Name", "Учетная запись");
		/// <summary>
		/// Адрес электронной почты
		/// </summary>
		public static readonly ColumnDefinition EMail = new ColumnDefinition("EMail", "Адрес электронной почты");
		/// <summary>
		/// Мобильный телефон
		/// </summary>
		public static readonly ColumnDefinition MobilePhone = new ColumnDefinition("MobilePhone", "Мобильный телефон");
		/// <summary>
		/// Обо мне
		/// </summary>
		public static readonly ColumnDefinition Notes = new ColumnDefinition("Notes", "Обо мне");
		/// <summary>
		/// The fields from here to WorkDayEndHour have no summaries, but they keep the same
		/// argument order of internal name, then title. Renaming a C# field does not change the
		/// internal name string passed to the constructor.
		/// </summary>
		public static readonly ColumnDefinition SipAddress = new ColumnDefinition("SipAddress", "Адрес SIP");
		public static readonly ColumnDefinition Locale = new ColumnDefinition("Locale", "Язык");
		public static readonly ColumnDefinition CalendarType = new ColumnDefinition("CalendarType", "Тип календаря");
		public static readonly ColumnDefinition AdjustHijriDays = new ColumnDefinition("AdjustHijriDays", "Корректировка дней хиджры");
		public static readonly ColumnDefinition TimeZone = new ColumnDefinition("TimeZone", "Часовой пояс");
		public static readonly ColumnDefinition Time24 = new ColumnDefinition("Time24", "Формат времени");
		public static readonly ColumnDefinition AltCalendarType = new ColumnDefinition("AltCalendarType", "Тип дополнительного календаря");
		public static readonly ColumnDefinition CalendarViewOptions = new ColumnDefinition("CalendarViewOptions", "Параметры представления календаря");
		public static readonly ColumnDefinition WorkDays = new ColumnDefinition("WorkDays", "Рабочие дни");
		public static readonly ColumnDefinition WorkDayStartHour = new ColumnDefinition("WorkDayStartHour", "Час начала рабочего дня");
		public static readonly ColumnDefinition WorkDayEndHour = new ColumnDefinition("WorkDayEndHour", "Час окончания рабочего дня");
		/// <summary>
		/// Является администратором сайта
		/// </summary>
		public static readonly ColumnDefinition IsSiteAdmin = new ColumnDefinition("IsSiteAdmin", "Является администратором сайта");
		/// <summary>
		/// Удален
		/// </summary>
		public static readonly ColumnDefinition Deleted = new ColumnDefinition("Deleted", "Удален");
		/// <summary>
		/// PictureDisp below has the same title, "Рисунок", but is a plain ColumnDefinition. Code
		/// that must tell the two apart has to use the internal name or the type.
		/// </summary>
		public static readonly UrlColumnDefinition Picture = new UrlColumnDefinition("Picture", "Рисунок");
		/// <summary>
		/// Отдел
		/// </summary>
		public static readonly ColumnDefinition Department = new ColumnDefinition("Department", "Отдел");
		/// <summary>
		/// Активна
		/// </summary>
		public static readonly ColumnDefinition IsActive = new ColumnDefinition("IsActive", "Активна");
		/// <summary>
		/// Titles repeat in this block. GroupEdit and EditUser both use "Изменить", while ImnName,
		/// NameWithPicture and NameWithPictureAndDetails all use "Имя". A lookup by title alone
		/// would therefore match several fields.
		/// </summary>
		public static readonly ColumnDefinition GroupLink = new ColumnDefinition("GroupLink", "Группа");
		public static readonly ColumnDefinition GroupEdit = new ColumnDefinition("GroupEdit", "Изменить");
		public static readonly ColumnDefinition ImnName = new ColumnDefinition("ImnName", "Имя");
		public static readonly ColumnDefinition PictureDisp = new ColumnDefinition("PictureDisp", "Рисунок");
		public static readonly ColumnDefinition NameWithPicture = new ColumnDefinition("NameWithPicture", "Имя");
		public static readonly ColumnDefinition NameWithPictureAndDetails = new ColumnDefinition("NameWithPictureAndDetails", "Имя");
		public static readonly ColumnDefinition EditUser = new ColumnDefinition("EditUser", "Изменить");
		public static readonly ColumnDefinition UserSelection = new ColumnDefinition("UserSelection", "Флажок выбора");
		/// <summary>
		/// Тип контента
		/// </summary>
		public static readonly ColumnDefinition ContentTypeDisp = new ColumnDefinition("ContentTypeDisp", "Тип контента");
		/// <summary>
		/// Должность
		/// </summary>
		public static readonly ColumnDefinition JobTitle = new ColumnDefinition("JobTitle", "Должность");
		/// <summary>
		/// Every internal name in the list is distinct, unlike the titles.
		/// </summary>
		public static readonly ColumnDefinition WorkflowVersion = new ColumnDefinition("WorkflowVersion", "Версия рабочего процесса");
	}
}
