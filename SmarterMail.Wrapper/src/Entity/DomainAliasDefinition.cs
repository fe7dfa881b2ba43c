/*
 * Names an alias, the domain it belongs to and the server holding both.
 */
namespace SmarterMail.Wrapper.Entity
{
    public class DomainAliasDefinition
    {
        public ServerDefinition Server { get; set; }
        public string DomainName { get; set; }
        public string AliasName { get; set; }
    }
}
