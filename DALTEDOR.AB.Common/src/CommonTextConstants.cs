/*
 * Holds message templates whose {0} placeholder is filled by string.Format or Console.WriteLine;
 * PathHelper prints the MISSING file and folder templates when a path is absent.
 */
namespace DALTEDOR.AB.Common
{
	/// <summary>
	/// Текстовые константы общих контролов
	/// </summary>
	public class CommonTextConstants
	{
		public static class MSG
		{
			public const string ACTION_SUCCESSED = "Действие \"{0}\" успешно выполнено.";
			
			public static class MISSING
			{   
				/// <summary>
				/// These templates end with a trailing space after the exclamation mark.
				/// </summary>
				public const string FILE_PATH = "File \"{0}\" not found! ";
				public const string FOLDER_PATH = "Folder \"{0}\" not found! ";
				public const string SETTING_FILE = "Read setting error form file \"{0}\"! ";
			}

			public const string PRESS_ANY_KEY = "Press any key ...";
		}
	}
}
