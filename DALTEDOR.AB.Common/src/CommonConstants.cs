namespace DALTEDOR.AB.Common
{
	/// <summary>
	/// Константы общих контролов
	/// </summary>
	public static class CommonConstants
	{
		/// <summary>Истина</summary>
		public const string TRUE = "True";

		/// <summary>Все хорошо</summary>
		public const string OK = "Ok";

		/// <summary>Неизвестно</summary>
		public const string UNKNOWN = "Unknown";

		/// <summary>Суффикс резервной копии файла</summary>
		public const string BACKUP_SUFFIX = "-backup";

		/// <summary>Константы символов</summary>
		public static class CTRL
		{
			#region Разделители и обязательные символы

			/// <summary>Двоеточие</summary>
			public const string COLON = ":";

			/// <summary>Точка</summary>
			public const string DOT = ".";

			/// <summary>Восклицательный знак</summary>
			public const string EXLAIM = "!";

			/// <summary>Вопросительный знак</summary>
			public const string QUESTION = "?";

			/// <summary>Тире</summary>
			public const string DASH = "-";

			/// <summary>Пробел</summary>
			public const string SPACE = " ";
			
			/// <summary>Деление</summary>
			public const string SLASH = "/";

			/// <summary>Обратная косая черта</summary>
			public const string BACK_SLASH = "\\";

			/// <summary>Тире в пробелах</summary>
			public const string SPACE_DASH = " - ";

			/// <summary>Точка и косая черта</summary>
			public const string DOT_SLASH = "./";

			/// <summary>Символ подчеркивания</summary>
			public const string UNDER = "_";

			/// <summary>Запятая</summary>
			public const string COMMA = ",";

			/// <summary>Доллар</summary>
			public const string DOLLAR = "$";

			#region Скобки
			/// <summary>(): ( | )</summary>
			public static class BRACKET
			{
				/// <summary>Открывающая скобка</summary>
				public const string OPEN = "(";

				/// <summary>Закрывающая скобка</summary>
				public const string CLOSE = ")";
			}

			/// <summary>{}: { | }</summary>
			public static class BRACE
			{
				/// <summary>Открывающая скобка</summary>
				public const string OPEN = "{";

				/// <summary>Закрывающая скобка</summary>
				public const string CLOSE = "}";
			}

			#endregion // Скобки

			#endregion // Разделители
		}

		/// <summary>Формат даты и времени</summary>
		public const string DATE_TIME_FULL_FORMAT_STRING = "yyyy-MM-dd HH:mm:ss";

		/// <summary>Формат даты</summary>
		public const string DATE_FORMAT_STRING = "dd.MM.yyyy";

		/// <summary>Web Parts file extention</summary>
		public const string WEB_PART_EXTENTION = "webpart";
	}
}
