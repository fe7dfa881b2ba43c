/*
 * Provides the entry box for choosing list items. Typed text is resolved against one list, which
 * is found through a DualListItemsPropertyBag parsed from the editor's CustomProperty. Each match
 * becomes a PickerEntity whose Key is the item ID and whose text is the value of the configured
 * field. OnInit attaches DualListItemsPickerDialog for browsing. ValidateEntity resolves by ID
 * first and display text second, ResolveErrorBySearch offers Contains matches when resolution
 * fails, and the property overrides take row counts and entity limits from the same bag.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Web;
using System.Web.UI;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace DALTEDOR.LookupColumn.WebControls
{
    /// <summary>
    /// List item picker control
    /// </summary>
    public class DualListItemsEntityEditor : EntityEditorWithPicker
    {
        /// <summary>
        /// Used whenever no CSS class or dialog image is set on the control.
        /// </summary>
        public const string DEFAULT_CSS_CLASS = "ms-usereditor";
        public const string DEFAULT_DIALOG_IMAGE = "/_layouts/images/menuaddview.gif";

        /// <summary>
        /// Indicates whether the client resolve from SearchByKey should be performed by the server.
        /// </summary>
        private bool _validateResolvedEntity = false;

        /// <summary>
        /// Init
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Both the dialog type and a fresh instance are assigned, so the browse button opens
            // DualListItemsPickerDialog.
            base.OnInit(e);
            base.PickerDialogType = typeof(DualListItemsPickerDialog);
            base.PickerDialog = (PickerDialog)new DualListItemsPickerDialog();
        }

        /// <summary>
        /// Render
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // When the permission check fails, a plain message span is written in place of the
            // editor.
            if (this.DoesUserHavePermissions)
                base.Render(writer);
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "ms-descriptiontext");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(SPHttpUtility.HtmlEncode("The control is not available because you do not have the correct permissions."));
                writer.RenderEndTag();
            }
        }

        /// <summary>
        /// ResolveErrorBySearch
        /// </summary>
        protected override PickerEntity[] ResolveErrorBySearch(string unresolvedText)
        {
            List<PickerEntity> results = new List<PickerEntity>();
            // The bag is rebuilt from CustomProperty on every call, so WebId, ListId and FieldId
            // must be present in that string.
            DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);

            using (SPWeb web = SPContext.Current.Site.OpenWeb(cp.WebId))
            {
                SPList list = web.Lists[cp.ListId];

                SPQuery spquery = new SPQuery();
                // Scope='RecursiveAll' makes the query also return items inside folders.
                spquery.ViewAttributes = "Scope='RecursiveAll'";
                // Matches by Contains on the display field; the text goes through
                // SecurityElement.Escape so characters such as < or & do not break the CAML XML.
                // For "ab", every item whose field contains ab is offered.
                spquery.Query = String.Format(
                    "<Where><Contains><FieldRef ID='{0}'/><Value Type='Text'>{1}</Value></Contains></Where>",
                    cp.FieldId, SecurityElement.Escape(unresolvedText));

                SPListItemCollection items = list.GetItems(spquery);

                foreach (SPListItem item in items)
                {
                    results.Add(ConvertListItemToPickerEntity(item));
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// ValidateEntity
        /// </summary>
        public override PickerEntity ValidateEntity(PickerEntity needsValidation)
        {
            // The same object is returned when nothing matches, so a failed lookup leaves the
            // entity as it came in.
            PickerEntity pickerEntity = needsValidation;
            if (!this.DoesUserHavePermissions)
            {
                pickerEntity.IsResolved = false;
                return pickerEntity;
            }

            // Already resolved entities are returned unchanged unless ValidateResolvedEntity
            // forces a server-side check.
            if (!pickerEntity.IsResolved || ValidateResolvedEntity)
            {
                if (String.IsNullOrEmpty(needsValidation.DisplayText))
                    return pickerEntity;

                DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);

                using (SPWeb web = SPContext.Current.Site.OpenWeb(cp.WebId))
                {
                    SPList lst = web.Lists[cp.ListId];

                    SPQuery spquery = new SPQuery();
                    spquery.ViewAttributes = "Scope='RecursiveAll'";
                    // First tries the Key as the item ID.
                    spquery.Query = "<Where><Eq><FieldRef Name='ID'/><Value Type='Integer'>" + SecurityElement.Escape(needsValidation.Key) + "</Value></Eq></Where>";
                    SPListItemCollection items = lst.GetItems(spquery);
                    if (items.Count > 0)
                    {
                        pickerEntity = ConvertListItemToPickerEntity(items[0]);
                    }
                    else
                    {
                        // Otherwise the display text must equal the field value exactly; only the
                        // first match is used.
                        spquery = new SPQuery();
                        spquery.ViewAttributes = "Scope='RecursiveAll'";
                        spquery.Query = String.Format(
                            "<Where><Eq><FieldRef ID='{0}'/><Value Type='Text'>{1}</Value></Eq></Where>",
                            cp.FieldId, SecurityElement.Escape(needsValidation.DisplayText));
                        items = lst.GetItems(spquery);
                        if (items.Count > 0)
                            pickerEntity = ConvertListItemToPickerEntity(items[0]);

                    }
                }
            }
            return pickerEntity;
        }

        /// <summary>
        /// Конвертирует ID элемента в PickerEntity
        /// </summary>
        public PickerEntity ConvertListItemIdToPickerEntity(int id)
        {
            PickerEntity result = null;
            // IDs of zero or below return null without touching the list; GetItemById throws for
            // an ID that does not exist.
            if (id > 0)
            {
                DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);
                using (SPWeb web = SPContext.Current.Site.OpenWeb(cp.WebId))
                {
                    SPList lst = web.Lists[cp.ListId];

                    SPListItem item = lst.GetItemById(id);
                    result = ConvertListItemToPickerEntity(item);
                }
            }
            return result;
        }

        
        /// <summary>
        /// Builds the resolved entity for one item: Key is the item ID as a string, and DisplayText
        /// and Description are the configured field's value.
        /// </summary>
        private PickerEntity ConvertListItemToPickerEntity(SPListItem item)
        {
            DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);
            PickerEntity entity = new PickerEntity();
            string disText = String.Empty;
            try
            {
                // The as cast yields null for non-string values, and the catch covers a field that
                // cannot be read, leaving the text null or empty.
                disText = item[cp.FieldId] as string;
            }
            catch { }
            // Lookup fields store "id;#text"; splitting "12;#Alpha" on # gives "12;" and "Alpha",
            // and the second part becomes the text.
            if (disText != null && item.Fields[cp.FieldId].Type == SPFieldType.Lookup &&
                item[cp.FieldId] != null && item[cp.FieldId].ToString().Contains("#"))
            {
                entity.DisplayText = disText.ToString().Split('#')[1];
            }
            else
                entity.DisplayText = disText;
            entity.Key = item.ID.ToString();
            entity.Description = entity.DisplayText;
            entity.IsResolved = true;
            return entity;
        }

        #region Properties

        public override string BrowseButtonImageName
        {
            get
            {
                return base.BrowseButtonImageName;
            }
            set
            {
                base.BrowseButtonImageName = value;
            }
        }

        public override string DisabledBrowseButtonImageName
        {
            get
            {
                return base.DisabledBrowseButtonImageName;
            }
            set
            {
                base.DisabledBrowseButtonImageName = value;
            }
        }

        public override string BrowseButtonToolTip
        {
            get
            {
                return base.BrowseButtonToolTip;
            }
            set
            {
                base.BrowseButtonToolTip = value;
            }
        }

        public override string CheckItemToolTip
        {
            get
            {
                return base.CheckItemToolTip;
            }
        }

        /// <summary>
        /// Returns the default image path when the base value is null or empty; CssClass below does
        /// the same with DEFAULT_CSS_CLASS.
        /// </summary>
        public override string DialogImage
        {
            get
            {
                string dialogImage = base.DialogImage;
                if (!string.IsNullOrEmpty(dialogImage))
                    return dialogImage;
                return DEFAULT_DIALOG_IMAGE;
            }
            set
            {
                base.DialogImage = value;
            }
        }

        public override string CssClass
        {
            get
            {
                string cssClass = base.CssClass;
                if (!string.IsNullOrEmpty(cssClass))
                    return cssClass;
                return DEFAULT_CSS_CLASS;
            }
            set
            {
                base.CssClass = value;
            }
        }

        /// <summary>
        /// PlaceButtonsUnderEntityEditor
        /// </summary>
        protected override bool DefaultPlaceButtonsUnderEntityEditor
        {
            // Buttons go under the box only in multi-select mode.
            get
            {
                return base.MultiSelect;
            }
        }

        /// <summary>
        /// DefaultRows
        /// </summary>
        protected override int DefaultRows
        {
            get
            {
                // Single selection keeps the base row count; multi-select takes DefaultRows from
                // the bag, which must hold a number at that position.
                if (base.MultiSelect == false)
                {
                    return base.DefaultRows;
                }
                else
                {
                    DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);
                    return cp.DefaultRows;
                }
            }
        }

        /// <summary>
        /// DefaultCheckButtonImageName
        /// </summary>
        protected override string DefaultCheckButtonImageName
        {
            get
            {
                return base.DefaultCheckButtonImageName;
            }
        }

        /// <summary>
        /// DefaultMaximumEntities
        /// </summary>
        protected override int DefaultMaximumEntities
        {
            get
            {
                // The most entities accepted equals the bag's SearchLimit.
                DualListItemsPropertyBag cp = new DualListItemsPropertyBag(base.CustomProperty);
                return cp.SearchLimit;
            }
        }

        /// <summary>
        /// ValidateResolvedEntity
        /// </summary>
        public bool ValidateResolvedEntity
        {
            get
            {
                return _validateResolvedEntity;
            }
            set
            {
                _validateResolvedEntity = value;
            }
        }

        private bool DoesUserHavePermissions
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
