/*
 * Adds a choice column to a list as one upgrade step. The constructors copy the choices, the
 * default and the multi-choice flag from a ChoiceColumnDefinition on top of the common settings
 * the base copies. The base Apply then calls AddFieldToList to create the field.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddChoiceColumnToList : AddColumnToList
    {
        public string[] ChoiceList { get; set; }
        /// <summary>
        /// This hides the base DefaultValue. It is the value passed to CreateChoice.
        /// </summary>
        public string DefaultValue { get; set; }
        public bool IsMultiChoice { get; set; }

        /// <summary>
        /// Leaves ChoiceList and DefaultValue null and IsMultiChoice false until they are set by an
        /// object initializer.
        /// </summary>
        public AddChoiceColumnToList() { }

        public AddChoiceColumnToList(ChoiceColumnDefinition choiceColumnDefinition)
            : base(choiceColumnDefinition)
        {
            // Runs after the base constructor has copied the common column settings, so only the
            // choice-specific settings are copied here.
            IsMultiChoice = choiceColumnDefinition.IsMultipleValue;
            ChoiceList = choiceColumnDefinition.Choices;
            DefaultValue = choiceColumnDefinition.DefaultValue;
        }

        public AddChoiceColumnToList(ListDefinition listDefinition, ChoiceColumnDefinition choiceColumnDefinition)
            : base(listDefinition, choiceColumnDefinition)
        {
            IsMultiChoice = choiceColumnDefinition.IsMultipleValue;
            ChoiceList = choiceColumnDefinition.Choices;
            DefaultValue = choiceColumnDefinition.DefaultValue;
        }

        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // The choices, the default and the multi-choice flag are all fixed at creation here.
            // The base Apply sets the remaining settings afterwards.
            ListFieldServiceInst.CreateChoice(web, list, InternalName, DisplayName, ChoiceList, DefaultValue, IsMultiChoice);
        }

    }
}
