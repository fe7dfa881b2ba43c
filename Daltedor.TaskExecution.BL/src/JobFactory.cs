/*
 * Schedules and removes SharePoint timer jobs. AddJob builds a daily schedule and passes it to
 * UpdateJob, which stores the web URL under "WebUrl" on the job before saving it.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Daltedor.TaskExecution.BL
{
	public class JobFactory
	{
		public void AddJob(SPWeb web, SPJobDefinition job, int hour)
		{
			UpdateJob(job, web, CreateSPDailySchedule(hour));
		}

		public void UpdateJob(SPJobDefinition job, SPWeb web, SPDailySchedule schedule)
		{
			job.Properties.Add("WebUrl", web.Url);
			job.Schedule = schedule;
			job.Update();
		}

		/// <summary>
		/// The window covers the whole given hour, so hour 3 lets the job start between 3:00 and
		/// 3:59.
		/// </summary>
		private SPDailySchedule CreateSPDailySchedule(int hour)
		{
			return new SPDailySchedule()
			{
				BeginHour = hour,
				EndHour = hour,
				BeginMinute = 0,
				EndMinute = 59
			};
		}

		public void DeleteJobIfExists(SPWebApplication webApplication, string jobTitle)
		{
			foreach (SPJobDefinition job in webApplication.JobDefinitions)
				if (jobTitle == job.Title)
					job.Delete();
		}
	}
}
