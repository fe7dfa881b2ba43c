/*
 * Builds CAML queries that match a field by value, by lookup ID or by emptiness. Equality and
 * inequality queries come from base-class builders; lookup and null queries are built here. Every
 * query built by CreateQuery searches all subfolders and also returns folder items.
 */
using System.Security;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Service;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// CAML-запросы по значению поля (FieldData): равно, не равно, пусто, равно по идентификатору подстановки.
    /// </summary>
    public class QueryService : BaseQueryService
    {
        /// <summary>
        /// The Title ordering clause that an equality query's CAML is expected to contain, so that
        /// another ordering can be put in its place.
        /// </summary>
        private const string OrderByTitle = "<OrderBy><FieldRef Name='Title' Ascending='True' /></OrderBy>";

        protected virtual SPQuery CreateEqQuery(FieldData fieldData)
        {
            CheckHelper.CheckNull(fieldData, "fieldData");
            return CreateEqQueryByField(fieldData.FieldName, fieldData.FieldType, fieldData.FieldValue);
        }

        protected virtual SPQuery CreateEqQuery(FieldData fieldData, string orderByFieldName)
        {
            SPQuery query = CreateEqQuery(fieldData);
            // If the base query text contains the Title ordering clause, it is replaced with
            // ordering by the given field; otherwise the query is returned unchanged.
            query.Query = query.Query.Replace(OrderByTitle, OrderBy(orderByFieldName));
            return query;
        }

        protected virtual SPQuery CreateNeqQuery(FieldData fieldData)
        {
            CheckHelper.CheckNull(fieldData, "fieldData");
            return CreateNeqQueryByField(fieldData.FieldName, fieldData.FieldType, fieldData.FieldValue);
        }

        protected virtual SPQuery CreateEqLookupQuery(FieldData fieldData)
        {
            return CreateEqLookupQuery(fieldData, "Title");
        }

        protected virtual SPQuery CreateEqLookupQuery(FieldData fieldData, string orderByFieldName)
        {
            CheckHelper.CheckNull(fieldData, "fieldData");
            CheckHelper.CheckNull(fieldData.FieldName, "fieldName");
            CheckHelper.CheckNull(fieldData.FieldValue, "matchValue");
            // LookupId='TRUE' compares the lookup's item ID instead of its display text. The value
            // is XML-escaped, but the field name is inserted as it is.
            return CreateQuery(string.Format("<Where><Eq><FieldRef Name='{0}' LookupId='TRUE' /><Value Type='Lookup'>{1}</Value></Eq></Where>{2}",
                fieldData.FieldName, SecurityElement.Escape(fieldData.FieldValue), OrderBy(orderByFieldName)));
        }

        protected virtual SPQuery CreateNullQuery(string fieldName)
        {
            CheckHelper.CheckNull(fieldName, "fieldName");
            // This query has no ordering clause.
            return CreateQuery(string.Format("<Where><IsNull><FieldRef Name='{0}' /></IsNull></Where>", fieldName));
        }

        private static string OrderBy(string fieldName)
        {
            return string.Format("<OrderBy><FieldRef Name='{0}' Ascending='True' /></OrderBy>", fieldName);
        }

        private static SPQuery CreateQuery(string caml)
        {
            // Scope=RecursiveAll returns both items and folders at every folder depth.
            return new SPQuery { Query = caml, ViewAttributes = "Scope=\"RecursiveAll\"" };
        }
    }
}
