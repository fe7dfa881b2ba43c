// Stand-in for the timer jobs' place in SharePoint's configuration database: SPJobDefinition.Properties, and each
// job a web application holds is kept with the farm (its type, name, title and properties), so that a job one run
// registers is there in the next (the timer service makes it again through its parameterless constructor, as
// SharePoint deserializes a persisted job). Also SPWebService.ContentService (RemoteAdministratorAccessDenied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SharePointStandIn;

namespace SharePointStandIn
{
    [DataContract(Namespace = "")]
    internal class JobData
    {
        [DataMember] public string WebApplicationUrl;
        [DataMember] public string TypeName;
        [DataMember] public string Name;
        [DataMember] public string Title;
        [DataMember] public Dictionary<string, string> Properties = new Dictionary<string, string>();
    }

    internal partial class FarmData
    {
        [DataMember] public List<JobData> Jobs;
    }
}

namespace Microsoft.SharePoint.Administration
{
    public partial class SPJobDefinition
    {
        public Hashtable Properties { get; } = new Hashtable();

        private void Persist()
        {
            lock (FarmStore.Sync)
            {
                var jobs = FarmStore.Data.Jobs ?? (FarmStore.Data.Jobs = new List<JobData>());
                jobs.RemoveAll(j => j.WebApplicationUrl == WebApplication.Url && j.Name == Name);
                jobs.Add(new JobData
                {
                    WebApplicationUrl = WebApplication.Url, TypeName = GetType().AssemblyQualifiedName, Name = Name, Title = Title,
                    Properties = Properties.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Convert.ToString(Properties[k]))
                });
            }
        }

        private void Unpersist()
        {
            lock (FarmStore.Sync)
                FarmStore.Data.Jobs?.RemoveAll(j => j.WebApplicationUrl == WebApplication.Url && j.Name == Name);
        }

        /// <summary>The jobs of a web application kept with the farm, made again from their types.</summary>
        internal static List<SPJobDefinition> Persisted(SPWebApplication webApplication)
        {
            lock (FarmStore.Sync)
                return (FarmStore.Data.Jobs ?? new List<JobData>()).Where(j => j.WebApplicationUrl == webApplication.Url)
                    .Select(j => new { Data = j, Type = Type.GetType(j.TypeName, false) })
                    .Where(j => j.Type != null)
                    .Select(j =>
                    {
                        var job = (SPJobDefinition)Activator.CreateInstance(j.Type);
                        job.Name = j.Data.Name;
                        job.Title = j.Data.Title;
                        job.WebApplication = webApplication;
                        foreach (var property in j.Data.Properties) job.Properties[property.Key] = property.Value;
                        return job;
                    }).ToList();
        }
    }

    public partial class SPWebService
    {
        public static SPWebService ContentService { get; } = new SPWebService();

        public bool RemoteAdministratorAccessDenied { get; set; } = true;
    }
}
