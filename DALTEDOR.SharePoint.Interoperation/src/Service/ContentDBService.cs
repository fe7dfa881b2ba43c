/*
 * Farm-level database helpers: one creates a content database in a web application found by URL,
 * the other reports the SQL Server that the farm's database service runs on.
 */
using System;
using System.Linq;
using Microsoft.SharePoint.Administration;
using System.Linq.Expressions;
using DALTEDOR.SharePoint.Interoperation.Entity;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class ContentDBService
    {
        public SPContentDatabase Create(string webApplicationUrl, ContentDBCreationalData creationalData)
        {
            // The web application is resolved from the URL; the creational data supplies server,
            // name, credentials, site count limits and status in the order ContentDatabases.Add
            // takes them.
            var webApplication = SPWebApplication.Lookup(new Uri(webApplicationUrl));
            return webApplication.ContentDatabases.Add(creationalData.DbServer, creationalData.DbName, 
                                                creationalData.DbUserName, 
                                                creationalData.DbPassword, 
                                                creationalData.WarningSiteCount, 
                                                creationalData.MaxSiteCount, 
                                                creationalData.Status);
        }

        public string GetSharePointSQLServerName()
        {
            // The first database service instance found wins; the result is the server name, or
            // server\instance when an instance is set, for example SQL01 with instance MAIN gives
            // SQL01\MAIN, and an empty string when no server hosts one.
            foreach (SPServer spServer in SPFarm.Local.Servers)
                foreach (SPServiceInstance instance in spServer.ServiceInstances)
                {
                    SPDatabaseServiceInstance db = instance as SPDatabaseServiceInstance;
                    if (db != null)
                    {
                        return String.IsNullOrEmpty(db.Instance) ? spServer.DisplayName : spServer.DisplayName + "\\" +
                            db.Instance;
                    }
                }
            return String.Empty;
        }
    }
}
