// Stand-in for Microsoft.SharePoint.Administration's timer jobs: SPJobDefinition, SPJobDefinitionCollection,
// SPSchedule and SPDailySchedule. A job's Update() registers it with its web application; the host runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public abstract class SPSchedule
    {
    }

    public class SPDailySchedule : SPSchedule
    {
        public int BeginHour { get; set; }
        public int EndHour { get; set; }
        public int BeginMinute { get; set; }
        public int EndMinute { get; set; }
        public int BeginSecond { get; set; }
        public int EndSecond { get; set; }
    }

    public enum SPJobLockType { None = 0, ContentDatabase = 1, Job = 2 }

    public partial class SPJobDefinition
    {
        public SPJobDefinition()
        {
        }

        /// <summary>
        /// Server and lockType are ignored here; SharePoint's SPJobDefinition keeps them as Server
        /// and LockType.
        /// </summary>
        public SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
        {
            Name = name;
            WebApplication = webApplication;
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public SPSchedule Schedule { get; set; }
        public SPWebApplication WebApplication { get; private set; }
        /// <summary>
        /// Each instance gets a fresh ID, so a job remade from the store changes ID; SharePoint
        /// keeps a job's ID in its configuration database.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        public virtual void Execute(Guid targetInstanceId)
        {
        }

        public virtual void Update()
        {
            var jobs = WebApplication.JobDefinitions.Jobs;
            lock (jobs) if (!jobs.Contains(this)) jobs.Add(this);
            Persist();
        }

        public virtual void Delete()
        {
            var jobs = WebApplication.JobDefinitions.Jobs;
            lock (jobs) jobs.Remove(this);
            Unpersist();
        }
    }

    public class SPJobDefinitionCollection : IEnumerable
    {
        internal SPJobDefinitionCollection(List<SPJobDefinition> jobs) { Jobs = jobs; }
        internal List<SPJobDefinition> Jobs { get; }
        public int Count => Jobs.Count;
        public IEnumerator GetEnumerator() { lock (Jobs) return Jobs.ToList().GetEnumerator(); }
    }

    public partial class SPWebApplication
    {
        private static readonly Dictionary<string, List<SPJobDefinition>> jobs = new Dictionary<string, List<SPJobDefinition>>();

        public SPJobDefinitionCollection JobDefinitions
        {
            get
            {
                lock (jobs) return new SPJobDefinitionCollection(jobs.TryGetValue(Url, out var list) ? list : jobs[Url] = SPJobDefinition.Persisted(this));
            }
        }
    }
}
