/*
 * Adds a lookup column to a list that points at a field of another list. The constructors fill the
 * lookup settings from a LookupColumnDefinition. The AddFieldToList override hands them all to
 * ListFieldService.CreateLookup.
 */
using Microsoft.SharePoint;
namespace DALTEDOR.SharePointDataModel.UpgradeElements
{

    public class AddLookupColumnToList : AddColumnToList
    {
        public string LookupListInternalName { get; set; }

        public string LookupListFieldName { get; set; }

        public bool IsMultipleValue { get; set; }

        public SPRelationshipDeleteBehavior RelationshipDeleteBehavior { get; set; }

        public bool LookupListIsLibrary { get; set; }

        /// <summary>
        /// Without a definition, the lookup is single-valued, shows the target list's "Title" field
        /// and applies no delete behaviour. LookupListInternalName stays null and
        /// LookupListIsLibrary stays false until they are set.
        /// </summary>
        public AddLookupColumnToList()
        {
            IsMultipleValue = false;
            LookupListFieldName = "Title";
            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None;
        }

        /// <summary>
        /// Copies the target list, its shown field, the multiplicity, the library flag and the
        /// delete behaviour from the definition, so the "Title" default above does not apply here.
        /// </summary>
        public AddLookupColumnToList(LookupColumnDefinition lookupColumnDefinition) :
            base(lookupColumnDefinition)
        {
            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            LookupListFieldName = lookupColumnDefinition.LookupColumn.InternalName;
            LookupListInternalName = lookupColumnDefinition.LookupList.InternalName;
            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            LookupListIsLibrary = lookupColumnDefinition.LookupList.IsLibrary;
            RelationshipDeleteBehavior = lookupColumnDefinition.RelationshipDeleteBehavior;
        }

        public AddLookupColumnToList(ListDefinition listDefinition, LookupColumnDefinition lookupColumnDefinition) :
            base(listDefinition, lookupColumnDefinition)
        {
            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            LookupListFieldName = lookupColumnDefinition.LookupColumn.InternalName;
            LookupListInternalName = lookupColumnDefinition.LookupList.InternalName;
            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            LookupListIsLibrary = lookupColumnDefinition.LookupList.IsLibrary;
            RelationshipDeleteBehavior = lookupColumnDefinition.RelationshipDeleteBehavior;
        }

        /// <summary>
        /// Only field creation is overridden here. The target list is passed by internal name
        /// together with LookupListIsLibrary.
        /// </summary>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            ListFieldServiceInst.CreateLookup(web,list, InternalName,DisplayName,LookupListInternalName, LookupListFieldName, IsMultipleValue, RelationshipDeleteBehavior, LookupListIsLibrary);
        }
    }

}
