/*
 * Builds a configured ContentByQueryWebPart for the AddWebPartToPage base. It returns the part
 * from the FillWebPartProperties override. The constructor presets three filters: two DateTime
 * filters on [Today] joined by And, and a third empty Eq filter, plus ascending sort and grouping
 * and the default styles. FillWebPartProperties copies every setting onto a new part. It also
 * scopes the query to the given web within its site collection and finds the content type by name.
 * From that content type it resolves the view fields and filter fields to their field ids.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddContentByQueryWebPartToPage: AddWebPartToPage
    {
        public string ContentTypeName { get; set; }
        /// <summary>
        /// Key is the slot name written into DataMappings. Value is a field's internal name in the
        /// content type. An empty value leaves that slot unmapped.
        /// </summary>
        public Dictionary<string, string> ViewFieldsDict { get; set; }
        public string FilterField1InternalName { get; set; }
        public string FilterField2InternalName { get; set; }
        public string FilterField3InternalName { get; set; }
        public string MainXslLink { get; set; }
        public string Title { get; set; }
        public ContentByQueryWebPart.FilterChainingOperator Filter1ChainingOperator { get; set; }
        public ContentByQueryWebPart.FilterChainingOperator Filter2ChainingOperator { get; set; }
        public string ServerTemplate { get; set; }
       
        /// <summary>
        /// Number that applies to how many columns to show
        /// </summary>
        public int DisplayColumns { get; set; }
        
        public string FilterType1 { get; set; }
        public string FilterType2 { get; set; }
        public string FilterType3 { get; set; }
        public ContentByQueryWebPart.FilterFieldQueryOperator FilterOperator1 { get; set; }
        public ContentByQueryWebPart.FilterFieldQueryOperator FilterOperator2 { get; set; }
        public ContentByQueryWebPart.FilterFieldQueryOperator FilterOperator3 { get; set; }
        public string FilterDisplayValue1 { get; set; }
        public string FilterDisplayValue2 { get; set; }
        public string FilterDisplayValue3 { get; set; }
        public string FilterValue1 { get; set; }
        public string FilterValue2 { get; set; }
        public string FilterValue3 { get; set; }
        public bool Filter1IsCustomValue { get; set; }
        public bool Filter2IsCustomValue { get; set; }
        public bool Filter3IsCustomValue { get; set; }
        public bool FilterIncludeChildren1 { get; set; }
        public bool FilterIncludeChildren2 { get; set; }
        public bool FilterIncludeChildren3 { get; set; }
        public ContentByQueryWebPart.SortDirection GroupByDirection { get; set; }
        public ContentByQueryWebPart.SortDirection SortByDirection { get; set; }     
        public bool UseCopyUtil { get; set; }
        public bool ShowUntargetedItems { get; set; }
        public string GroupStyle { get; set; }
        public string ItemStyle { get; set; }

        public AddContentByQueryWebPartToPage()
        {
            Filter1ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.And;
            Filter2ChainingOperator = ContentByQueryWebPart.FilterChainingOperator.And;

            // ServerTemplate restricts which list template the query reads. Changing it changes
            // which lists are searched.
            ServerTemplate = "106";
            
            DisplayColumns = 1;

            // FilterType3 is left null. The first two filters are typed as DateTime to match their
            // [Today] values.
            FilterType1 = "DateTime";
            FilterType2 = "DateTime";

            // With these defaults, once filter fields 1 and 2 are set, items match when field1 <=
            // today and field2 >= today.
            FilterOperator1 = ContentByQueryWebPart.FilterFieldQueryOperator.Leq;
            FilterOperator2 = ContentByQueryWebPart.FilterFieldQueryOperator.Geq;
            FilterOperator3 = ContentByQueryWebPart.FilterFieldQueryOperator.Eq;

            // DisplayValue is what the part shows for a filter and Value is what it queries with.
            // Both start as the same token.
            FilterDisplayValue1 = "[Today]";
            FilterDisplayValue2 = "[Today]";
            FilterDisplayValue3 = "";

            FilterValue1 = "[Today]";
            FilterValue2 = "[Today]";
            FilterValue3 = "";

            Filter1IsCustomValue = false;
            Filter2IsCustomValue = false;
            Filter3IsCustomValue = false;

            FilterIncludeChildren1 = false;
            FilterIncludeChildren2 = false;
            FilterIncludeChildren3 = false;

            GroupByDirection = ContentByQueryWebPart.SortDirection.Asc;
            SortByDirection = ContentByQueryWebPart.SortDirection.Asc;     
            
            UseCopyUtil = true;

            ShowUntargetedItems = false;

            GroupStyle = "DefaultHeader";
            ItemStyle = "Default";

            MainXslLink = "";            
            // Starts empty, so the part gets empty DataMappings unless entries are added before
            // FillWebPartProperties runs.
            ViewFieldsDict = new Dictionary<string, string>();
        }

        public override WebPart FillWebPartProperties(SPWeb web)
        {
            var webPart = new ContentByQueryWebPart();
            webPart.MainXslLink = MainXslLink;
            webPart.Title = Title;            
            webPart.Filter1ChainingOperator = Filter1ChainingOperator;
            webPart.Filter2ChainingOperator = Filter2ChainingOperator;
            webPart.ServerTemplate = ServerTemplate;            
            webPart.DisplayColumns = DisplayColumns;
                 
            webPart.FilterType1 = FilterType1;
            webPart.FilterType2 = FilterType2;
            webPart.FilterType3 = FilterType3;
            webPart.FilterOperator1 = FilterOperator1;
            webPart.FilterOperator2 = FilterOperator2;
            webPart.FilterOperator3 = FilterOperator3;
            webPart.FilterDisplayValue1 = FilterDisplayValue1;
            webPart.FilterDisplayValue2 = FilterDisplayValue2;
            webPart.FilterDisplayValue3 = FilterDisplayValue3;
            webPart.FilterValue1 = FilterValue1;
            webPart.FilterValue2 = FilterValue2;
            webPart.FilterValue3 = FilterValue3;
            webPart.Filter1IsCustomValue = Filter1IsCustomValue;
            webPart.Filter2IsCustomValue = Filter2IsCustomValue;
            webPart.Filter3IsCustomValue = Filter3IsCustomValue;
            webPart.FilterIncludeChildren1 = FilterIncludeChildren1;
            webPart.FilterIncludeChildren2 = FilterIncludeChildren2;
            webPart.FilterIncludeChildren3 = FilterIncludeChildren3;
            webPart.GroupByDirection = GroupByDirection;
            webPart.SortByDirection = SortByDirection;           
            webPart.UseCopyUtil = UseCopyUtil;
            webPart.ShowUntargetedItems = ShowUntargetedItems;
            webPart.GroupStyle = GroupStyle;
            webPart.ItemStyle = ItemStyle;

            // Example: root web "/sites/a" and web "/sites/a/sub" give "~sitecollection/sub", and
            // the root web itself gives "~sitecollection". This assumes the web's URL starts with
            // the root web's URL.
            webPart.WebUrl = SPUtility.ConcatUrls("~sitecollection", web.ServerRelativeUrl.Substring(web.Site.RootWeb.ServerRelativeUrl.Length));

            var contentTypeService = new ContentTypeService();
            // The content type is looked up by name in this web. Its id, fields and filter ids all
            // come from it.
            SPContentType contentType = contentTypeService.GetContentTypeByName(web, ContentTypeName);
            // BeginsWith matching means items of this content type and of types derived from its
            // id are both returned.
            webPart.ContentTypeBeginsWithId = contentType.Id.ToString();
            
            string dataMapping = "";
            string viewFields = "";

            // Example: key "Title", value "MyField" of type Text with id G. viewFields gains
            // "G,Text;" and dataMapping gains "Title:G,MyField,Text;|". An empty value adds only
            // "Title:|".
            foreach (var viewField in ViewFieldsDict)
            {
                if (!String.IsNullOrEmpty(viewField.Value))
                {
                    // A name that is not in the content type makes this lookup fail, because it is
                    // not guarded like the filter fields below.
                    SPField field = contentType.Fields.GetFieldByInternalName(viewField.Value);
                    // The "B" format gives the GUID in braces, the form used in both mapping
                    // strings and in the filter fields.
                    string fieldId = field.Id.ToString("B");
                    string fieldType = field.TypeAsString;

                    // Calculated fields are written with the type label "Computed" in both
                    // strings.
                    if (fieldType == "Calculated")
                        fieldType = "Computed";

                    viewFields += String.Format("{0},{1};", fieldId, fieldType);

                    dataMapping += String.Format("{0}:{1},{2},{3};|", viewField.Key, fieldId, viewField.Value,
                        fieldType);
                }
                else
                {
                    dataMapping += String.Format("{0}:|", viewField.Key);
                }
            }

            webPart.DataMappings = dataMapping;
            webPart.DataMappingViewFields = viewFields;

            // Each filter field is set only when it is named and present in the content type.
            // Otherwise it is silently left unset and that filter has no field.
            if ((FilterField1InternalName != null) && (contentType.Fields.ContainsField(FilterField1InternalName)))
            {
                SPField filterField1 = contentType.Fields.GetFieldByInternalName(FilterField1InternalName);
                webPart.FilterField1 = filterField1.Id.ToString("B");
            }

            if ((FilterField2InternalName != null) && (contentType.Fields.ContainsField(FilterField2InternalName)))
            {
                SPField filterField2 = contentType.Fields.GetFieldByInternalName(FilterField2InternalName);
                webPart.FilterField2 = filterField2.Id.ToString("B");
            }

            if ((FilterField3InternalName != null) && (contentType.Fields.ContainsField(FilterField3InternalName)))
            {
                SPField filterField3 = contentType.Fields.GetFieldByInternalName(FilterField3InternalName);
                webPart.FilterField3 = filterField3.Id.ToString("B");
            }

            return webPart;
        }
    }
}
