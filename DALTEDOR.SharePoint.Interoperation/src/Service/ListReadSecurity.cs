namespace DALTEDOR.SharePoint.Interoperation.Service
{
    // Уровень доступа на чтение ко всем записям в списке.
    public enum ListReadSecurity
    {
        ReadAllItems = 1,

        ReadItemsThatWereCreatedByTheUser,

        All = ReadAllItems,

        AllUsers = ReadAllItems,

        AllUsersContent = ReadAllItems,

        ReadItemsThatUserCreated = ReadItemsThatWereCreatedByTheUser
    }
}
