using System;

namespace DALTEDOR.AB.Common.Util
{
	/// <summary>
	/// Хелпер манипуляций с именами файлов
	/// </summary>
	public class FileNameHelper
	{
		/// <summary>
		/// Создание имени файла лога
		/// </summary>
		/// <param name="baseLogFileName">Шаблон имени файла лога, в которое еще не подставлено фактическое значение текущей даты и времени</param>
		/// <remarks>Фактическое значение текущей даты и времени вставляется в имя файла на место специального символа {0}.</remarks>
		public static string CreateLogName(string baseLogFileName)
		{
			CheckHelper.CheckNull(baseLogFileName, "baseLogFileName");

			string logFileName = string.Format(
				baseLogFileName, DateTime.Now.ToString(CommonConstants.DATE_TIME_FULL_FORMAT_STRING)
			);

			return NormalizeLogFileName(logFileName);
		}

		/// <summary>
		/// Нормализация имени файла лога
		/// </summary>
		/// <param name="logFileName">Имя файла лога для нормализации</param>
		protected static string NormalizeLogFileName(string logFileName)
		{
			CheckHelper.CheckNull(logFileName, "logFileName");

			logFileName = logFileName.Replace(' ', '_');
			logFileName = logFileName.Replace(":", string.Empty);
			logFileName = logFileName.Replace("-", string.Empty);

			return logFileName;
		}
	}
}
