/*
 * Base for upgrade elements that change one column of one list. Apply and Rollback look up the
 * list from ListInternalName and IsLibrary, then hand it to the abstract hooks that each subclass
 * fills in. The constructors can take the list name, library flag and column name from definition
 * objects, while the parameterless one leaves them to the property setters. Services are created
 * fresh on each property access, so IsLibrary only has to be set before the list lookup.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class FieldUpgradeElement : IUpgardeElement
    {
        public string ListInternalName { get; set; }

        public string FieldInternalName { get; set; }

        /// <summary>
        /// Alias for FieldInternalName: reading and writing it use the same stored value.
        /// </summary>
        public string InternalName
        {
            get
            {
                return FieldInternalName;
            }
            set
            {
                FieldInternalName = value;
            }
        }

        public bool IsLibrary { get; set; }

        /// <summary>
        /// Copies IsLibrary at the moment of access, so the lookup uses whatever value the flag
        /// holds then.
        /// </summary>
        protected ListService listServiceInst
        {
            get
            {
                return new ListService { IsLibrary = IsLibrary };
            }
        }

        protected ListFieldService fieldServiceInst
        {
            get
            {
                return new ListFieldService();
            }
        }

        public FieldUpgradeElement()
        {
        }

        public FieldUpgradeElement(ListDefinition listDefinition)
            : this()
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
        }

        /// <summary>
        /// Chains to the list constructor first, so the list name and library flag are set before
        /// the column name.
        /// </summary>
        public FieldUpgradeElement(ListDefinition listDefinition, ColumnDefinition columnDefinition)
            : this(listDefinition)
        {
            FieldInternalName = columnDefinition.InternalName;
        }

        /// <summary>
        /// The list is looked up before the hook runs, so subclasses receive a resolved SPList
        /// instead of a name.
        /// </summary>
        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            SPList list = listServiceInst.GetList(web, ListInternalName);
            ApplyFieldSettings(model, web, list, context);
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            SPList list = listServiceInst.GetList(web, ListInternalName);
            RollbackFieldSettings(model, web, list, context);
        }

        public abstract void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context);

        public abstract void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context);
    }
}
