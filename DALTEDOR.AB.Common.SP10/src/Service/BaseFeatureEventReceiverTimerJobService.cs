/*
 * Manages one SharePoint timer job for a site-scoped feature. On activation, every job with the
 * given name in the web application is deleted, then a new one is created, given a daily schedule
 * and saved; on deactivation the same named jobs are deleted. Subclasses supply the job by
 * overriding CreateJob and may change the timing by overriding CreateSchedule or
 * CreateDailySchedule.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseFeatureEventReceiverTimerJobService
    {        
        /// <summary>
        /// Expects the feature's parent to be an SPSite; for any other parent the as-cast gives
        /// null and the WebApplication access throws. Clearing first keeps repeated activations
        /// from leaving several jobs with the same name.
        /// </summary>
        public virtual void Activate(SPFeatureReceiverProperties properties, string jobTitle)
        {
            CheckHelper.CheckNull(properties, "properties");
                        
            SPSite site = properties.Feature.Parent as SPSite;

            ClearJobList(site.WebApplication.JobDefinitions, jobTitle);

            SPSchedule schedule = CreateSchedule();            
            SPJobDefinition job = CreateJob(site, jobTitle);
            job.Schedule = schedule;
            job.Update();
        }

        /// <summary>
        /// Returns null here; Activate sets a schedule on and updates whatever this returns, so a
        /// subclass must override it to return a job.
        /// </summary>
        protected virtual SPJobDefinition CreateJob(SPSite site, string jobTitle)
        {
            //Override
            return null;
        }

        #region SPDailySchedule

        protected virtual SPSchedule CreateSchedule()
        {
            return CreateDailySchedule();            
        }        

        /// <summary>
        /// Begin and end are both 07:00:00, so the job is scheduled once a day at 7 o'clock with no
        /// spread window.
        /// </summary>
        protected virtual SPDailySchedule CreateDailySchedule()
        {
            SPDailySchedule schedule = new SPDailySchedule();
            schedule.BeginHour = 7;
            schedule.EndHour = 7;
            schedule.BeginMinute = 0;
            schedule.EndMinute = 0;
            schedule.BeginSecond = 0;
            schedule.EndSecond = 0;
            return schedule;
        }

        #endregion

        public virtual void Deactivate(SPFeatureReceiverProperties properties, string jobTitle)
        {            
            CheckHelper.CheckNull(properties, "properties");
            
            SPSite site = properties.Feature.Parent as SPSite;

            ClearJobList(site.WebApplication.JobDefinitions, jobTitle);
        }

        protected virtual void ClearJobList(SPJobDefinitionCollection jobList, string jobTitle)
        {
            CheckHelper.CheckNull(jobList, "jobList");
            CheckHelper.CheckNull(jobTitle, "jobTitle");

            foreach (SPJobDefinition job in jobList)
            {
                // Matching is on the job's Name with exact, case-sensitive equality, so jobTitle
                // must be the name the job was created with.
                if (job.Name.Equals(jobTitle))
                    job.Delete();
            }
        }
    }
}
