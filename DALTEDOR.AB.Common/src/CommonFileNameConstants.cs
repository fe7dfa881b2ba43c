namespace DALTEDOR.AB.Common
{
	/// <summary>
	/// Константы имен файлов.
	/// </summary>
	public static class CommonFileNameConstants
	{
		/// <summary>Manifest file</summary>
		public const string MANIFEST_FILE_NAME = "Manifest.xml";

		/// <summary>SystemData file</summary>
		public const string SYSTEM_DATA_FILE_NAME = "SystemData.xml";

		/// <summary>Log file</summary>
		public const string LOG_FILE_NAME = "Log {0}.txt";

		/// <summary>Export log file</summary>
		public const string EXPORT_LOG_FILE_NAME = "ExportLog {0}.txt";

		/// <summary>Import log file</summary>
		public const string IMPORT_LOG_FILE_NAME = "ImportLog {0}.txt";

		/// <summary>Константы расширений</summary>
		public static class Extention
		{
			/// <summary>XML-файл</summary>
			public const string XML = ".xml";
		}
	}
}
