/*
 * Names list write-security levels, with aliases sharing the values 1 and 2. For a shared value,
 * ToString may return any of its aliases.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    // Уровень доступа на запись ко всем записям в списке.
    public enum ListWriteSecurity
    {
        CreateAndEditAllItems = 1,

        CreateItemsAndEditItemsThatWereCreatedByTheUser,

        None = 4,

        All = CreateAndEditAllItems,

        AllUsers = CreateAndEditAllItems,

        AuthorOfTheItemContent = CreateItemsAndEditItemsThatWereCreatedByTheUser,

        ReadCreatorItemsOnly = CreateItemsAndEditItemsThatWereCreatedByTheUser
    }
}
