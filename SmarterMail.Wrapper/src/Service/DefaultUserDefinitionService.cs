/*
 * Builds a UserDefinition from the defaultUserSettings section. The config is loaded once and its
 * string, boolean and integer entries are read from it. IsDomainAdmin must be "True" or "False",
 * and maxMailboxSize must be a whole number, or the conversion throws.
 */
using System;
using System.Xml.Linq;
using SmarterMail.Wrapper.Entity;


namespace SmarterMail.Wrapper.Service
{
    public class DefaultUserDefinitionService
    {
        public const string SECTION = "defaultUserSettings";

        public virtual UserDefinition Get()
        {
            UserDefinition result = new UserDefinition();
            XDocument config = this.AppSettingServiceInst.GetConfig();
            
            result.UserName = this.AppSettingServiceInst.GetValue(config, SECTION, "UserName");
            result.Password = this.AppSettingServiceInst.GetValue(config, SECTION, "Password");
            result.DomainName = this.AppSettingServiceInst.GetValue(config, SECTION, "DomainName");
            result.FirstName = this.AppSettingServiceInst.GetValue(config, SECTION, "FirstName");
            result.LastName = this.AppSettingServiceInst.GetValue(config, SECTION, "LastName");
            result.IsDomainAdmin = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "IsDomainAdmin"));
            // This key starts with a lowercase letter, unlike the others. GetValue matches keys
            // case-sensitively, so the config entry must be spelled exactly "maxMailboxSize".
            result.MaxMailboxSize = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "maxMailboxSize"));

            return result;
        }

        public AppSettingService AppSettingServiceInst
        {
            get { return new AppSettingService(); }
        }
    }
}
