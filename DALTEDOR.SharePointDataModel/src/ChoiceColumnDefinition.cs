/*
 * Describes a choice column whose FieldType is fixed to Choice, with the allowed values held in a
 * string array.
 */
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class ChoiceColumnDefinition : ColumnDefinition
    {
        public override SPFieldType FieldType
        {
            get { return SPFieldType.Choice; }
            set { }
        }

        public string[] Choices { get; set; }

        public ChoiceColumnDefinition()
        {
        }

        public ChoiceColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }

        /// <summary>
        /// Chains through the two-argument constructor, then keeps the caller's array reference, so
        /// later edits to that array show through Choices; null is stored as is.
        /// </summary>
        public ChoiceColumnDefinition(string internalName, string displayName, string[] choices) : this(internalName, displayName)
        {
            Choices = choices;
        }
    }
}
