/*
 * Holds one mail user's account details and server, and derives the user's address from name and
 * domain.
 */
namespace SmarterMail.Wrapper.Entity
{
    public class UserDefinition
    {
        public ServerDefinition Server { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DomainName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsDomainAdmin { get; set; }
        public int MaxMailboxSize { get; set; }

        public string EMailAddress
        {
            get { return UserName + "@" + DomainName; }
        }
    }
}
