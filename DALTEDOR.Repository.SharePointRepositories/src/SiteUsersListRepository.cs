/*
 * Gives typed access to the SharePoint list titled "Список сведений о пользователях". The
 * repository passes that title to BaseRepository and registers one field-to-property mapping per
 * column in its constructor. SiteUsersListEntity is the data-contract item type whose properties
 * receive the mapped column values. Any T used with the repository must derive from that entity
 * and have a parameterless constructor.
 */
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePointDataModel.Definitions;
using System.Runtime.Serialization;
using Microsoft.SharePoint;
using System.Linq;

namespace DALTEDOR.Repository.SharePointRepositories
{ 
	/// <summary>
	/// Репозиторий для "Список сведений о пользователях"
	/// </summary>
    public class SiteUsersListRepository<T> : BaseRepository<T> where T:SiteUsersListEntity, new()
    {
        /// <summary>
        /// The base constructor receives the list title, so the repository is bound to the list by
        /// this display name. The title is Russian, so it must match the list's name exactly on the
        /// target site.
        /// </summary>
        public SiteUsersListRepository() : base("Список сведений о пользователях")
        {
			// All 31 columns listed here have a property of the same name on SiteUsersListEntity.
			// A column added to or removed from this array should be matched by a property change,
			// and the reverse, so the two stay in step.
			var fieldsToMap = new[] { SiteUsersListColumns.AdjustHijriDays, SiteUsersListColumns.AltCalendarType, SiteUsersListColumns.CalendarType, SiteUsersListColumns.CalendarViewOptions, SiteUsersListColumns.ContentTypeDisp, SiteUsersListColumns.Deleted, SiteUsersListColumns.Department, SiteUsersListColumns.EditUser, SiteUsersListColumns.EMail, SiteUsersListColumns.GroupEdit, SiteUsersListColumns.GroupLink, SiteUsersListColumns.ImnName, SiteUsersListColumns.IsActive, SiteUsersListColumns.IsSiteAdmin, SiteUsersListColumns.JobTitle, SiteUsersListColumns.Locale, SiteUsersListColumns.MobilePhone, SiteUsersListColumns.Name, SiteUsersListColumns.NameWithPicture, SiteUsersListColumns.NameWithPictureAndDetails, SiteUsersListColumns.Notes, SiteUsersListColumns.Picture, SiteUsersListColumns.PictureDisp, SiteUsersListColumns.SipAddress, SiteUsersListColumns.Time24, SiteUsersListColumns.TimeZone, SiteUsersListColumns.UserSelection, SiteUsersListColumns.WorkDayEndHour, SiteUsersListColumns.WorkDays, SiteUsersListColumns.WorkDayStartHour, SiteUsersListColumns.WorkflowVersion };
			// Each column definition is wrapped in its own FieldToEntityPropertyMapping. ToArray
			// turns the query into an array before AddMapping receives it, which registers the
			// whole set with the accessor's field mapper in one call.
			ListItemAccessor.ListItemFieldMapper.AddMapping(fieldsToMap.Select(c => new FieldToEntityPropertyMapping(c)).ToArray());
        }
	}

	/// <summary>
	/// Элемент списка "Список сведений о пользователях"
	/// </summary>
	[DataContract]
	public class SiteUsersListEntity : DALTEDOR.Repository.Entities.BaseGenericListEntity
	{
		#region Имя для входа

		/// <summary>
		/// Only properties marked with DataMember are written and read by DataContract
		/// serialization, so a new mapped property needs this attribute too if it is to be
		/// serialized.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion
		#region Адрес электронной почты

		[DataMember]
		public string EMail { get; set; }

		#endregion
		#region Мобильный телефон

		[DataMember]
		public string MobilePhone { get; set; }

		#endregion
		#region Заметки

		[DataMember]
		public string Notes { get; set; }

		#endregion
		#region Адрес интернет-телефонии

		[DataMember]
		public string SipAddress { get; set; }

		#endregion
		#region Региональный параметры

		[DataMember]
		public string Locale { get; set; }

		#endregion
		#region Тип календаря

		[DataMember]
		public string CalendarType { get; set; }

		#endregion
		#region Корректировка Х. д.

		[DataMember]
		public string AdjustHijriDays { get; set; }

		#endregion
		#region Часовой пояс

		[DataMember]
		public string TimeZone { get; set; }

		#endregion
		#region Время

		[DataMember]
		public string Time24 { get; set; }

		#endregion
		#region Запасной тип календаря

		[DataMember]
		public string AltCalendarType { get; set; }

		#endregion
		#region Параметры просмотра календаря

		[DataMember]
		public string CalendarViewOptions { get; set; }

		#endregion
		#region Рабочие дни

		/// <summary>
		/// Work days are held as raw text, and the entity does not turn them into a set of days.
		/// </summary>
		[DataMember]
		public string WorkDays { get; set; }

		#endregion
		#region Начало рабочего дня

		/// <summary>
		/// The start and end hours are strings rather than numbers, so any comparison or arithmetic
		/// must parse them first.
		/// </summary>
		[DataMember]
		public string WorkDayStartHour { get; set; }

		#endregion
		#region Конец рабочего дня

		[DataMember]
		public string WorkDayEndHour { get; set; }

		#endregion
		#region СтДля ст

		/// <summary>
		/// IsSiteAdmin, Deleted and IsActive are flags stored as strings rather than bool, so
		/// callers must interpret the text themselves.
		/// </summary>
		[DataMember]
		public string IsSiteAdmin { get; set; }

		#endregion
		#region УдаленоУдален

		[DataMember]
		public string Deleted { get; set; }

		#endregion
		#region КартинкаИзображение

		/// <summary>
		/// Picture is the only property that is not a string. It holds an SPFieldUrlValue, which
		/// carries a URL and a description together.
		/// </summary>
		[DataMember]
		public SPFieldUrlValue Picture { get; set; }

		#endregion
		#region Отдел

		[DataMember]
		public string Department { get; set; }

		#endregion
		#region Активен

		[DataMember]
		public string IsActive { get; set; }

		#endregion
		#region Ссылка на группу

		[DataMember]
		public string GroupLink { get; set; }

		#endregion
		#region Редактировать группу

		[DataMember]
		public string GroupEdit { get; set; }

		#endregion
		#region ИмяИмя

		[DataMember]
		public string ImnName { get; set; }

		#endregion
		#region КартинкаОтображение

		/// <summary>
		/// PictureDisp is plain text and separate from Picture, so updating one does not change the
		/// other.
		/// </summary>
		[DataMember]
		public string PictureDisp { get; set; }

		#endregion
		#region Имя с фотографииИмя с рисункомName with Picture

		[DataMember]
		public string NameWithPicture { get; set; }

		#endregion
		#region Имя с фотографией и деталямиИмя с рисунком и деталями

		[DataMember]
		public string NameWithPictureAndDetails { get; set; }

		#endregion
		#region Редактировать пользователя

		[DataMember]
		public string EditUser { get; set; }

		#endregion
		#region Выбор пользователя

		[DataMember]
		public string UserSelection { get; set; }

		#endregion
		#region Тип содержимогоТип контента

		[DataMember]
		public string ContentTypeDisp { get; set; }

		#endregion
		#region Должность

		[DataMember]
		public string JobTitle { get; set; }

		#endregion
		#region Версия рабочего процессаWorkflow Version

		/// <summary>
		/// WorkflowVersion is the last of the 31 mapped properties and is also kept as a string.
		/// </summary>
		[DataMember]
		public string WorkflowVersion { get; set; }

		#endregion
	}
}
