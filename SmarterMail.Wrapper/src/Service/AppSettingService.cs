/*
 * Reads settings from an XML file that sits beside the running assembly and is named after it plus
 * ".config". GetConfig loads the file, and GetValue finds one element named after the section and,
 * inside it, one entry whose key matches, returning that entry's value.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;

namespace SmarterMail.Wrapper.Service
{
    public class AppSettingService
    {
        private const string CONFIG_EXTENTION = ".config";

        public virtual string GetValue(string section, string key)
        {
            XDocument config = GetConfig();
            return GetValue(config, section, key);
        }

        public virtual string GetValue(XDocument config, string section, string key)
        {
            // Single() throws when the section name matches no element or more than one, anywhere
            // below the root.
            var sectionElement = config.Root.Descendants().Where(el => el.Name == section).Single();
            var keyValue =
                sectionElement.Descendants().Where(el => el.Attribute("key").Value == key).Single();

            return keyValue.Attribute("value").Value;
        }

        public virtual XDocument GetConfig()
        {
            // CodeBase is a URI; LocalPath turns it into a file path, to which ".config" is then
            // appended.
            string configFile = (new Uri(Assembly.GetExecutingAssembly().CodeBase)).LocalPath;
            return XDocument.Load(configFile + CONFIG_EXTENTION);
        }
    }
}
