// Stand-in for Microsoft.SharePoint.Administration: content databases (connection string and the site
// collections in them), web.config modifications, the farm's servers, the outbound mail settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public enum SPObjectStatus { Online = 0, Disabled = 1, Offline = 2, Unprovisioning = 3, Provisioning = 4, Upgrading = 5 }

    public partial class SPWebApplication
    {
        private static readonly Dictionary<string, Collection<SPWebConfigModification>> modifications = new Dictionary<string, Collection<SPWebConfigModification>>();

        public SPContentDatabaseCollection ContentDatabases => new SPContentDatabaseCollection(this);

        public Collection<SPWebConfigModification> WebConfigModifications
        {
            get
            {
                lock (modifications)
                    return modifications.TryGetValue(Url, out var list) ? list : modifications[Url] = new Collection<SPWebConfigModification>();
            }
        }

        public SPWebService WebService => new SPWebService();

        /// <summary>Outbound mail goes to an SMTP server on this machine; SPUtility.SendEmail drops it in a folder.</summary>
        public SPOutboundMailServiceInstance OutboundMailServiceInstance => new SPOutboundMailServiceInstance();

        public string OutboundMailSenderAddress => "sharepoint@" + new Uri(Url).Host;

        /// <summary>
        /// Nothing is persisted: the modification lists live only in a static dictionary keyed by
        /// URL, for the life of the process.
        /// </summary>
        public void Update()
        {
        }
    }

    public partial class SPWebService
    {
        /// <summary>The stand-in has no IIS web.config to rewrite: the modifications stay in the web application's list.</summary>
        public void ApplyWebConfigModifications()
        {
        }
    }

    public class SPOutboundMailServiceInstance
    {
        public SPServer Server => new SPServer("localhost");
    }

    public class SPWebConfigModification
    {
        public enum SPWebConfigModificationType { EnsureChildNode = 0, EnsureAttribute = 1, EnsureSection = 2 }

        public string Name { get; set; }
        public string Path { get; set; }
        public string Owner { get; set; }
        public uint Sequence { get; set; }
        public SPWebConfigModificationType Type { get; set; }
        public string Value { get; set; }
    }

    public class SPContentDatabase
    {
        internal SPContentDatabase() : this("WSS_Content", "localhost") { }

        internal SPContentDatabase(string name, string server)
        {
            Name = name;
            Server = server;
        }

        public string Name { get; }
        public string Server { get; }
        public Guid Id { get; } = Guid.NewGuid();
        public string DatabaseConnectionString => "Data Source=" + Server + ";Initial Catalog=" + Name + ";Integrated Security=True";
        public SPSiteCollection Sites => SPWebApplication.Lookup(new Uri("http://localhost")).Sites;
    }

    public class SPContentDatabaseCollection : IEnumerable
    {
        private readonly SPWebApplication application;

        internal SPContentDatabaseCollection(SPWebApplication application) { this.application = application; }

        /// <summary>
        /// Creates no database and does not add one to the collection, which still yields only the
        /// default WSS_Content database on localhost. User name, password, site counts and status
        /// are ignored.
        /// </summary>
        public SPContentDatabase Add(string databaseServer, string databaseName, string databaseUsername, string databasePassword, int warningSiteCount, int maximumSiteCount, int status)
            => new SPContentDatabase(databaseName, databaseServer);

        public IEnumerator GetEnumerator() => new[] { new SPContentDatabase() }.GetEnumerator();
    }

    public class SPServer
    {
        internal SPServer(string name) { Address = name; DisplayName = name; }
        public string Address { get; }
        public string DisplayName { get; }
        public string Name => DisplayName;
        public IEnumerable<SPServiceInstance> ServiceInstances => new SPServiceInstance[] { new SPDatabaseServiceInstance() };
    }

    public class SPServiceInstance
    {
    }

    public class SPDatabaseServiceInstance : SPServiceInstance
    {
        public string Instance => Environment.GetEnvironmentVariable("SP_SQL_INSTANCE") ?? "";
    }

    public partial class SPFarm
    {
        public static SPFarm Local { get; } = new SPFarm();
        public IEnumerable<SPServer> Servers => new[] { new SPServer(Environment.MachineName) };
    }
}
