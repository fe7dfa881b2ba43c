/*
 * Extension helpers that read the task-execution web URL from the root web's property bag and move
 * dates onto a midnight using the time-zone bias.
 */
using System;

namespace Daltedor.TaskExecution.Core
{
	public static class Extensions
	{
		public static string GetTaskWebUrl(this Microsoft.SharePoint.SPWeb web)
		{
			return ((System.Collections.Specialized.StringDictionary)(web.Site.RootWeb.Properties))[TaskExecutionConstants.TaskExecutionWebUrlKey];
		}

		public static DateTime? RoundDate(this DateTime? date, Microsoft.SharePoint.SPWeb web)
		{
			if (date == null)
				return null;

			return RoundDate(date.Value, web);
		}

		public static DateTime RoundDate(this DateTime date, Microsoft.SharePoint.SPWeb web)
		{
			if (date.Hour == 0)
				return date;

			var timeZone = (web.CurrentUser.RegionalSettings ?? web.RegionalSettings).TimeZone;

			// Bias -180 turns 21:00 into next-day 00:00 via the second check; if neither shift
			// reaches midnight, the time part is dropped.
			if (date.AddMinutes(timeZone.Information.Bias).Hour == 0)
				return date.AddMinutes(timeZone.Information.Bias);

			if (date.AddMinutes(-timeZone.Information.Bias).Hour == 0)
				return (date.AddMinutes(-timeZone.Information.Bias));

			return date.Date;
		}
	}
}
