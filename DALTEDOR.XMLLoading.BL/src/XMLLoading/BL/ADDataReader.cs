/*
 * Queries Active Directory over LDAP and returns the matching entries as a DataTable with one
 * nullable string column per configured field. The setting's Selector is the LDAP search filter,
 * and each field's Selector names the directory attribute to load. Only the first value of each
 * attribute is used. userPrincipalName and sAMAccountName values are rewritten into a prefixed
 * login form in ExtractProperyValue.
 */
using DALTEDOR.Logging;
using System;
using System.Data;
using System.DirectoryServices;
using System.Linq;

namespace DALTEDOR.XMLLoading.BL
{
    public class ADDataReader : IDataReader
    {
        public ListSyncSetting setting { get; set; }

        protected string DomainPath;
        protected string Domain;

        /// <summary>
        /// domainPath becomes an LDAP path. domain is stored behind the same prefix that
        /// ExtractProperyValue puts on user principal names.
        /// </summary>
        public ADDataReader(string domainPath, ListSyncSetting setting, string domain)
        {
            this.setting = setting;
            DomainPath = "LDAP://" + domainPath;
            Domain = "i:0#.w|" + domain;
        }

        public DataTable Read()
        {
            DataTable dataTable = new DataTable();
            AddColumnsToTable(dataTable, setting.FieldInfoCollection);

            using (DirectoryEntry entry = new DirectoryEntry(DomainPath))
            using (DirectorySearcher Searcher = new DirectorySearcher(entry))
            {
                Searcher.Filter = setting.Selector;
                // A non-zero PageSize makes the searcher page through results, so more entries
                // than a single server response holds are returned.
                Searcher.PageSize = 1000;
                foreach (FieldInfo field in setting.FieldInfoCollection.All)
                    Searcher.PropertiesToLoad.Add(field.Selector);

                using (SearchResultCollection results = Searcher.FindAll())
                {
                    if (results != null)
                    {
                        for (int counter = 0; counter < results.Count; counter++)
                        {
                            DataRow row = dataTable.NewRow();

                            SearchResult result = results[counter];
                            foreach (FieldInfo field in setting.FieldInfoCollection.All)
                            {
                                // An attribute missing from an entry leaves its column DBNull, and
                                // the row is still added.
                                if (result.Properties.Contains(field.Selector))
                                {
                                    string value = ExtractProperyValue(result, field);
                                    row[field.Name] = value;
                                }
                            }
                            dataTable.Rows.Add(row);
                        }
                    }
                }
            }

            return dataTable;
        }

        private string ExtractProperyValue(SearchResult result, FieldInfo FieldInfo)
        {
            if (FieldInfo.Selector.ToLower() == "userprincipalname")
            {
                string principal = (string)result.Properties[FieldInfo.Selector][0];
                string[] login_pass = principal.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                return "i:0#.w|" + login_pass[1] + "\\" + login_pass[0];
            }
            else if(FieldInfo.Selector.ToLower() == "samaccountname")
            {
                return (this.Domain + (string)result.Properties[FieldInfo.Selector][0]).ToLower();
            }
            else return (string)result.Properties[FieldInfo.Selector][0];

        }

        private void AddColumnsToTable(DataTable table, FieldInfoCollection fieldInfoCollection)
        {
            var columns = fieldInfoCollection.Names;
            foreach (var column in columns)
            {
                DataColumn col = new DataColumn(column, typeof(string));
                col.AllowDBNull = true;
                col.Caption = column;
                col.Unique = fieldInfoCollection.GetByName(column).IsKey;
                table.Columns.Add(col);
            }
        }
    }
}
