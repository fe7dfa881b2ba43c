/*
 * Builds a DomainAliasDefinition from the defaultDomainAliasSettings section. The config is loaded
 * once and that document is read for both values.
 */
using System.Xml.Linq;
using SmarterMail.Wrapper.Entity;

namespace SmarterMail.Wrapper.Service
{
    public class DefaultDomainAliasDefinitionService
    {
		public const string SECTION = "defaultDomainAliasSettings";

		public virtual DomainAliasDefinition Get()
        {
            DomainAliasDefinition result = new DomainAliasDefinition();
			XDocument config = this.AppSettingServiceInst.GetConfig();
            
			result.DomainName = this.AppSettingServiceInst.GetValue(config, SECTION, "DomainName");
			// The config key is DomainAliasName, while the property it fills is AliasName.
			result.AliasName = this.AppSettingServiceInst.GetValue(config, SECTION, "DomainAliasName");

            return result;
        }

        public AppSettingService AppSettingServiceInst
        {
            // Each access creates a new AppSettingService, so Get keeps the loaded document rather
            // than reloading it for every key.
            get { return new AppSettingService(); }
        }
    }

}
