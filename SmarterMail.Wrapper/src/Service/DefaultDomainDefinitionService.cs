/*
 * Builds a DomainDefinition filled with the default domain limits, admin login and menu flags from
 * the defaultDomainSettings section. The config is loaded once, and every key is read from that
 * one document and converted to the property's type. Any missing key stops the whole build with an
 * exception. Name, Server and Size are not set here.
 */
using System;
using System.Xml.Linq;
using SmarterMail.Wrapper.Entity;

namespace SmarterMail.Wrapper.Service
{
    public class DefaultDomainDefinitionService
    {
        public const string SECTION = "defaultDomainSettings";

        public virtual DomainDefinition Get()
        {
            DomainDefinition result = new DomainDefinition();
            XDocument config = this.AppSettingServiceInst.GetConfig();
           
            // Convert.ToInt32 on text throws FormatException for anything that is not a whole
            // number and OverflowException outside the Int32 range. For example, "250" gives 250.
            result.MaxDomainUsers = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxDomainUsers"));
            result.DomainAdminLogin = this.AppSettingServiceInst.GetValue(config, SECTION, "DomainAdminLogin");
			result.DomainAdminPassword = this.AppSettingServiceInst.GetValue(config, SECTION, "DomainAdminPassword");
			// DomainService.Create appends the domain name directly to this value with no
			// separator. So a Path of "D:\Mail\" and a name of "example.com" become
			// "D:\Mail\example.com".
			result.Path = this.AppSettingServiceInst.GetValue(config, SECTION, "Path");
            result.MaxMailboxSizeInMB = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxMailboxSizeInMB"));
            result.MaxMessageSize = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxMessageSize"));
            result.MaxRecipients = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxRecipients"));
            result.MaxDomainAliases = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxDomainAliases"));
            result.MaxLists = Convert.ToInt32(this.AppSettingServiceInst.GetValue(config, SECTION, "MaxLists"));
            // Convert.ToBoolean accepts only "True" or "False", in any letter case and with
            // surrounding spaces ignored. Values such as "1" or "yes" throw FormatException.
            result.ShowDomainAliasMenu = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "ShowDomainAliasMenu"));
            result.ShowContentFilteringMenu = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "ShowContentFilteringMenu"));
            result.ShowSpamMenu = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "ShowSpamMenu"));
            result.ShowStatsMenu = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "ShowStatsMenu"));
            result.RequireSmtpAuthentication = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "RequireSmtpAuthentication"));
            result.ShowListMenu = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "ShowListMenu"));
            // DomainService.Delete passes this flag straight to the server's DeleteDomain call.
            result.DeleteFilesAfterDeleteDomain = Convert.ToBoolean(this.AppSettingServiceInst.GetValue(config, SECTION, "DeleteFilesAfterDeleteDomain"));
            
            return result;
        }

        public AppSettingService AppSettingServiceInst
        {
            get { return new AppSettingService(); }
        }
    }
}
