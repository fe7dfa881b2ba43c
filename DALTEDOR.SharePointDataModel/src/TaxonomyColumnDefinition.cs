using Microsoft.SharePoint;
using Microsoft.SharePoint.Taxonomy;

namespace DALTEDOR.SharePointDataModel
{
    using System;

    public class TaxonomyColumnDefinition : ColumnDefinition
    {
        private Type CustomPropertyType;

        public string TermStoreName { get; set; }

        public string GroupName { get; set; }

        public string TermSetName { get; set; }

        /// <summary><c>true</c> to allow the user to create new values in the edit form.</summary>
        public bool CreateValuesInEditForm { get; set; }

        /// <summary><c>true</c> to allow the user to add new values to the local term set.</summary>
        public bool Open { get; set; }

        public TaxonomyColumnDefinition()
        {
        }

        public TaxonomyColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }

        public override SPFieldType FieldType
        {
            get { return SPFieldType.Invalid; }
        }

        public override Type PropertyType
        {
            get
            {
                if (CustomPropertyType != null) return CustomPropertyType;
                return IsMultipleValue
                    ? typeof (TaxonomyFieldValueCollection)
                    : typeof (TaxonomyFieldValue);
            }
            set{CustomPropertyType = value;}
        }
    }
}
