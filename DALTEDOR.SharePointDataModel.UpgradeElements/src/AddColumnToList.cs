/*
 * Base for upgrade steps that add one column to a list. Apply checks whether the column exists and
 * records the answer under "ExistBefore" in the shared context. If the column exists, Apply either
 * returns or throws, depending on SkipIfColumnExist. Otherwise it has the subclass create the
 * field through AddFieldToList, then sets required, form visibility, link, menu, uniqueness and
 * description. Rollback reads "ExistBefore" and deletes the column only when Apply found it
 * absent. The list and field services are created lazily and cached per instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class AddColumnToList : IUpgardeElement
    {
        private ListService _ListServiceInst;

        private ListFieldService _ListFieldServiceInst;

        public string ListInternalName { get; set; }

        public string InternalName { get; set; }

        public string DisplayName { get; set; }

        public bool ShowInEditForm { get; set; }
        public bool ShowInNewForm { get; set; }
        public bool ShowInDisplayForm { get; set; }

        public bool Required { get; set; }

        public bool EnforseUniqueValue { get; set; }

        /// <summary>
        /// When true, an existing column makes Apply return quietly instead of throwing
        /// ApplicationException.
        /// </summary>
        public bool SkipIfColumnExist { get; set; }

        public string Description { get; set; }

        public bool IsLibrary { get; set; }

        /// <summary>
        /// When true, the column is hidden in all three forms, whatever the Show flags say.
        /// </summary>
        public bool IsHidden { get; set; }

        public bool LinkToItem { get; set; }

        public bool ListItemMenu { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Looks the list up again on every call and asks the field service whether InternalName is
        /// in it.
        /// </summary>
        protected bool CheckFieldExists(SPWeb web)
        {
            SPList list = ListServiceInst.GetList(web, ListInternalName);

            var fieldExists = ListFieldServiceInst.IsExist(list, InternalName);

            return fieldExists;
        }

        protected ListService ListServiceInst
        {
            // IsLibrary is read only when the service is first created. Set IsLibrary before any
            // call that touches ListServiceInst.
            get { return _ListServiceInst ?? (_ListServiceInst = new ListService() { IsLibrary = IsLibrary }); }
        }

        protected ListFieldService ListFieldServiceInst
        {
            get { return _ListFieldServiceInst ?? (_ListFieldServiceInst = new ListFieldService()); }
        }

        public AddColumnToList()
        {
            // By default the column is visible in the new, edit and display forms.
            ShowInNewForm = ShowInEditForm = ShowInDisplayForm = true;
        }

        /// <summary>
        /// Chains to this() so the visibility defaults hold before the definition's values are
        /// copied.
        /// </summary>
        public AddColumnToList(ColumnDefinition columnDefinition)
            : this()
        {
            InternalName = columnDefinition.InternalName;
            DisplayName = columnDefinition.DisplayName;
            Required = columnDefinition.IsRequired;
            LinkToItem = columnDefinition.LinkToItem;
            ListItemMenu = columnDefinition.ListItemMenu;
            Description = columnDefinition.Description;
            EnforseUniqueValue = columnDefinition.EnforceUniqueValues;
            DefaultValue = columnDefinition.DefaultValue;
        }

        /// <summary>
        /// Copies the column settings first, then adds the target list and whether that list is a
        /// library.
        /// </summary>
        public AddColumnToList(ListDefinition listDefinition, ColumnDefinition columnDefinition)
            : this(columnDefinition)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
        }

        public virtual void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            if (CheckFieldExists(web))
            {
                // Recorded before the skip or the throw, so Rollback sees true and leaves a
                // pre-existing column alone.
                context["ExistBefore"] = true;
                if (SkipIfColumnExist) return;
                var msg = string.Format("Колонка InternalName: {0}, DisplayName: {1} уже существует",
                    InternalName, DisplayName);
                throw new ApplicationException(msg);
            }
            context["ExistBefore"] = false;

            SPList list = ListServiceInst.GetList(web, ListInternalName);

            // Writes the fallback back into the property, so later calls see InternalName as the
            // display name too.
            if (string.IsNullOrEmpty(DisplayName)) DisplayName = InternalName;

            AddFieldToList(web, list);

            // Runs after creation, so Required is applied even when a subclass's create call does
            // not take it.
            ListFieldServiceInst.SetRequired(web, list, InternalName, Required);

            // For example, IsHidden true with ShowInDisplayForm true passes false to the display
            // form. IsHidden false with ShowInEditForm true passes true to the edit form.
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_DISPLAYFORM,
                                    !IsHidden && ShowInDisplayForm);
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_EDITFORM,
                                    !IsHidden && ShowInEditForm);
            ListFieldServiceInst.SetFieldVisibleInForm(web, list, InternalName, PAGETYPE.PAGE_NEWFORM,
                                    !IsHidden && ShowInNewForm);

            if (LinkToItem)
            {
                ListFieldServiceInst.SetLinkToItem(web, list, InternalName);
            }
            if (ListItemMenu)
            {
                ListFieldServiceInst.SetListItemMenu(web, list, InternalName);
            }


            // This can only switch uniqueness on. When the flag is false, SetUnique is never
            // called and the field's current setting stays.
            if (EnforseUniqueValue)
                ListFieldServiceInst.SetUnique(web, list, InternalName, EnforseUniqueValue);

            if (!string.IsNullOrEmpty(Description))
                ListFieldServiceInst.SetDescription(web, list, InternalName, Description);

        }

        public virtual void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // If Apply never got as far as recording the flag, there is nothing to undo.
            if (context.ContainsKey("ExistBefore"))
            {
                bool ExistBefore = (bool)context["ExistBefore"];
                if (!ExistBefore)
                {
                    var list = ListServiceInst.GetList(web, ListInternalName);
                    // Re-checks existence so that a failure before the field was created does not
                    // lead to a delete of a missing field.
                    var fieldExists = CheckFieldExists(web);
                    if (fieldExists) ListFieldServiceInst.Delete(web, list, InternalName);
                }
            }
        }

        /// <summary>
        /// Subclasses create the field with its type-specific settings here. The list passed in is
        /// already resolved by Apply.
        /// </summary>
        protected abstract void AddFieldToList(SPWeb web, SPList list);
    }
}
