/*
 * Runs one parameterized SQL statement against a site's content database. Process(site, par) takes
 * the site's SPContentDatabase and opens a SqlConnection on its connection string. The command
 * text comes from CreateScript and the parameters from AddParameters, both given the same par
 * array, and ExecuteNonQuery runs it. Subclasses supply the SQL by overriding both; the base
 * versions provide none.
 */
using System;
using System.Data.SqlClient;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public abstract class BaseSpContentDbService
    {
        public virtual void Process(SPSite site, params string[] par)
        {
            CheckHelper.CheckNull(site, "site");

            SPContentDatabase database = site.ContentDatabase;
            Process(database, par);
        }

        protected virtual void Process(SPContentDatabase database, params String[] par)
        {
            CheckHelper.CheckNull(database, "database");

            using (SqlConnection connection = new SqlConnection(database.DatabaseConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = CreateScript(par);
                    AddParameters(command, par);
                    command.ExecuteNonQuery();
                }
            }
        }

        protected virtual string CreateScript(params string[] par)
        {
            return string.Empty;
        }

        protected virtual void AddParameters(SqlCommand command, params string[] par)
        {
        }
    }
}
