/*
 * Server address and admin credentials. The constructor stores the three values as given without
 * checking them, and the setters allow later changes.
 */
namespace SmarterMail.Wrapper.Entity
{
    public class ServerDefinition
    {
        public ServerDefinition(string ipAddress, string adminLogin, string adminPassword)
        {
            IpAddress = ipAddress;
            AdminLogin = adminLogin;
            AdminPassword = adminPassword;
        }

        public string IpAddress { get; set; }
        public string AdminLogin { get; set; }
        public string AdminPassword { get; set; }
    }
}
