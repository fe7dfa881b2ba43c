/*
 * Replaces the choices and default value of a choice site column, either on the current web or on
 * the site collection's root web when IsRootWebField is set. Apply first saves the old choices in
 * the context under the column's internal name and the old default under the fixed key
 * "DefaultValue". Rollback finds the column the same way and writes those values back. Because
 * that key is fixed, a context can hold the saved default of only one SetChoiceList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint.Taxonomy;
using System.Collections.Specialized;
using System.Collections;
using DALTEDOR.Core;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetChoiceList : IUpgardeElement
    {
        public string InternalName { get; set; }
        public string[] ChoiceList { get; set; }
        public bool IsRootWebField { get; set; }
        public string DefaultValue { get; set; }
        ListFieldService ListFieldService 
        {
            get
            {
                return new ListFieldService();
            }
        }

        SiteColumnService SiteColumnServiceInst 
        {
            get
            {
                return new SiteColumnService();
            }
        }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            List<SPField> fields = new List<SPField>();
            // Columns flagged as root-web columns are read from web.Site.RootWeb, so the change is
            // made where the column is defined.
            if (IsRootWebField)
            {
                SPWeb webSite = web.Site.RootWeb;
                {
                    fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(webSite, new[] { InternalName }));

                }
            }
            else
            {
                fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(web, new[] { InternalName }));
            }

            // Single throws unless exactly one column matches. A column that is not an
            // SPFieldChoice casts to null, and then nothing is saved or changed.
            var choiceField = fields.Single() as SPFieldChoice;
            if (choiceField != null)
            {
                // ToArray copies the choices before Clear runs below, so the saved snapshot is not
                // emptied along with the live collection.
                context.Add(this.InternalName, choiceField.Choices.Cast<string>().ToArray());
                context.Add("DefaultValue", choiceField.DefaultValue);
                choiceField.Choices.Clear();
                choiceField.Choices.AddRange(ChoiceList);
                choiceField.DefaultValue = DefaultValue;
                // Update saves the field; without it the new choices stay in memory only.
                choiceField.Update();
            }
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            List<SPField> fields = new List<SPField>();
            if (IsRootWebField)
            {
                SPWeb webSite = web.Site.RootWeb;
                {
                    fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(webSite, new[] { InternalName }));
                }
            }
            else
            {
                fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(web, new[] { InternalName }));
            }
            

            // Rollback reads the saved entries without a check, so the indexer throws if Apply
            // stored nothing under these keys.
            var choiceField = fields.Single() as SPFieldChoice;
            if (choiceField != null)
            {
                choiceField.Choices.Clear();
                choiceField.Choices.AddRange((string[])context[this.InternalName]);
                choiceField.DefaultValue = (string)context["DefaultValue"];
                choiceField.Update();
            }
        }
    }
}
