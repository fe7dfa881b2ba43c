/*
 * Tracks and changes the installed version of each data model module per web, stored in the web's
 * property bag. Install and Uninstall read the stored version and get the upgrade or degrade
 * definitions from that version. They run the definitions in order and write back the version the
 * last completed one returned. Upgrade runs Install again only for modules already above version
 * 0, on one web or on every web of a site.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel
{
    public class DataModelConfigurationService
    {
        public void Check(ModuleDefinition module, SPWeb web)
        {
            foreach (ListDefinition l in module.ListDefinitions)
            {
                CheckList(l, web);
            }
        }

        private void CheckList(ListDefinition listDefinition, SPWeb web)
        {
            // The returned list is discarded. The call only makes Check fail, through GetList's
            // exception, when a module's list URL does not resolve.
            web.GetList(SPUtility.ConcatUrls(web.Url, listDefinition.Url));
        }

        public void Upgrade(DataModel dataModel, SPSite site)
        {
            foreach (SPWeb web in site.AllWebs)
            {
                // Each web from AllWebs is disposed after its upgrade, even when Upgrade throws.
                using (web)
                {
                    Upgrade(dataModel, web);
                }
            }
        }

        public void Upgrade(DataModel dataModel, SPWeb web)
        {
            foreach (ModuleDefinition module in dataModel.ModuleDefinitions)
            {
                int currentModuleVersion = GetModuleVersion(dataModel.Name, module.Name, web);
                // Version 0 means the module was never installed on this web, so it is skipped.
                if (currentModuleVersion > 0) Install(dataModel, module.Name, web);
            }
        }

        private string GetWebPropertyName(string dataModelName, string moduleName)
        {
            // Plain concatenation with no separator, so model "A" and module "B" give the key
            // "AB".
            return dataModelName + moduleName;
        }

        public void Uninstall(DataModel dataModel, string moduleName, SPWeb web)
        {
            int currentModuleVersion = GetModuleVersion(dataModel.Name, moduleName, web);
            UpgradeDefinition[] upgradeDefinitions = dataModel.GetDegradeDefinitions(moduleName, currentModuleVersion);
            Func<DataModel, SPWeb, UpgradeDefinition, int> applyFunc =
                (model, currentWeb, currentUpgradeDefinition) => currentUpgradeDefinition.Retract(model, currentWeb);
            Change(dataModel, moduleName, web, currentModuleVersion, upgradeDefinitions, applyFunc);
        }

        public void Install(DataModel dataModel, string moduleName, SPWeb web)
        {
            int currentModuleVersion = GetModuleVersion(dataModel.Name, moduleName, web);
            UpgradeDefinition[] upgradeDefinitions = dataModel.GetUpgradeDefinitions(moduleName, currentModuleVersion);
            Func<DataModel, SPWeb, UpgradeDefinition, int> applyFunc =
                (model, currentWeb, currentUpgradeDefinition) => currentUpgradeDefinition.Apply(model, currentWeb);
            Change(dataModel, moduleName, web, currentModuleVersion, upgradeDefinitions, applyFunc);
        }

        private void Change(DataModel dataModel, string moduleName, SPWeb web, int currentModuleVersion,
            UpgradeDefinition[] upgradeDefinitions, Func<DataModel, SPWeb, UpgradeDefinition, int> applyFunc)
        {
            // Saves the thread cultures so that the finally block can restore them after the
            // definitions run under ru-RU.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo currentUiCulture = Thread.CurrentThread.CurrentUICulture;

            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("ru-RU");

            // Starts at the current version so that the same number is written back if no
            // definition completes.
            int newModuleVersion = currentModuleVersion;
            try
            {
                // Each definition returns the version it reaches. With steps returning 3 and 4,
                // the stored version ends at 4, or at 3 if the second throws.
                foreach (UpgradeDefinition upgradeDefinition in upgradeDefinitions) 
                    newModuleVersion = applyFunc(dataModel, web, upgradeDefinition);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the property records the last definition
                // that completed.
                SetModuleVersion(dataModel.Name, moduleName, web, newModuleVersion);
                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentUiCulture;
            }
        }

        private void SetModuleVersion(string dataModelName, string moduleName, SPWeb web, int version)
        {
            string propertyName = GetWebPropertyName(dataModelName, moduleName);
            web.AllowUnsafeUpdates = true;
            web.Properties[propertyName] = version.ToString();
            web.Properties.Update();
            web.AllowUnsafeUpdates = false;
        }

        private int GetModuleVersion(string dataModelName, string moduleName, SPWeb web)
        {
            string propertyName = GetWebPropertyName(dataModelName, moduleName);
            string propertyValue = web.Properties[propertyName];
            // A missing or empty property means version 0, which is treated as not installed.
            if (string.IsNullOrEmpty(propertyValue)) return 0;
            int result = 0;
            // A non-numeric value is an error, and the model, module and web URL are attached to
            // the exception's Data.
            if (!int.TryParse(propertyValue, out result))
            {
                var applicationException = new ApplicationException("Невозможно прочитать номер версии модуля");
                applicationException.Data.Add("dataModelName", dataModelName);
                applicationException.Data.Add("moduleName", moduleName);
                applicationException.Data.Add("webUrl", web.Url);
                throw applicationException;
            }
            return result;
        }
    }
}
