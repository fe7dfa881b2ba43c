/*
 * Adds a dependent lookup field, built from a lookup field that the list already has, and can
 * delete it again. Unlike other AddColumnToList types, it overrides Apply and Rollback as a whole.
 * Apply creates the field, stores the internal name the service returns in the shared context, and
 * can add the field to the list's default view. Rollback deletes the field by that stored name.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddDependedLookupFieldToList:AddColumnToList
    {
        private const string LookupFieldInternalNameKey = "LookupFieldInternalName";

        #region property
        public String ParentLookupFieldInternalName { get; set; }

        public String LookupFieldInParentList { get; set; }

        public String LookupFieldInParentListInternalName { get; set; }

        public bool isDisplayInDefaultView { get; set; }
        #endregion

        #region constructor
        public AddDependedLookupFieldToList()
        {
        }

        /// <summary>
        /// Does not call a definition-taking base constructor; it sets the inherited names
        /// directly. LookupFieldInParentListInternalName and isDisplayInDefaultView keep their
        /// defaults of null and false.
        /// </summary>
        public AddDependedLookupFieldToList(ListDefinition list, DependLookupColumnDefinition column)
        {
            ListInternalName = list.InternalName;
            InternalName = column.InternalName;
            DisplayName = column.DisplayName;
            ParentLookupFieldInternalName = column.LookupColumn.InternalName;
            LookupFieldInParentList = column.DependColumn.DisplayName;
        }
        #endregion

        #region Methods
        public override void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);
            // The field is created under a name that the service decides and returns. That name is
            // what the later steps use, not InternalName.
            var lookupFieldInternalName = ListFieldServiceInst.CreateDependedLookupField(
                web,
                list,
                DisplayName,
                ParentLookupFieldInternalName,
                LookupFieldInParentList,
                InternalName,
                LookupFieldInParentListInternalName);
            
            // This is the ICollection<KeyValuePair> form of Add. It behaves like the keyed Add and
            // throws on a duplicate key.
            context.Add(new KeyValuePair<string,object>(LookupFieldInternalNameKey, lookupFieldInternalName));

            // Adding the field to the default view is not undone by Rollback.
            if (isDisplayInDefaultView)
                ListViewServiceInst.AddFieldToDefaultView(web, list, lookupFieldInternalName);
        }

        public override void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);
            // Throws KeyNotFoundException if Apply did not store a name in this context.
            ListFieldServiceInst.Delete(web, list, (String)context[LookupFieldInternalNameKey]);
        }
        #endregion

        #region functions
        /// <summary>
        /// Left empty because Apply above replaces the base flow that would call it.
        /// </summary>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {

        }
        #endregion

        #region service

        /// <summary>
        /// A new view service is created on each read.
        /// </summary>
        internal ListViewService ListViewServiceInst
        {
            get {
                return new ListViewService();
            }
        }
        #endregion
    }
}
