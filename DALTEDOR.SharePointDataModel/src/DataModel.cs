/*
 * Holds a named collection of module definitions. Modules are created on first request by name,
 * and upgrade and degrade lookups are forwarded to the module with that name.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePointDataModel
{
    using System.Collections.Generic;

    /// <summary>
    /// DataModel class represents the structure of SharePoint Site(s)
    /// </summary>
    public class DataModel
    {
        #region Fields

        public ILog Logger { get; set; }

        public IList<ModuleDefinition> ModuleDefinitions;

        #endregion

        /// <summary>
        /// Constructor of Data Model
        /// </summary>
        /// <param name="name">Name of data model</param>
        public DataModel(string name)
        {
            // The name must be non-empty and contain no dot; it also becomes the logger's
            // ApplicationName.
            Contract.Requires(!string.IsNullOrEmpty(name));
            Contract.Requires(!name.Contains("."));

            ModuleDefinitions = new List<ModuleDefinition>();

            this.Name = name;
            this.Logger = new Logger(){ApplicationName = name};
        }

        public string Name { get; set; }

        /// <summary>
        /// Creates or returns existsing by name module (group of lists)
        /// </summary>
        /// <param name="moduleName">Name of module</param>
        /// <returns></returns>
        public ModuleDefinition Module(string moduleName)
        {
            // SingleOrDefault throws if two modules share the name. This method never adds a
            // duplicate itself, but direct edits to the public ModuleDefinitions list can.
            ModuleDefinition result = ModuleDefinitions.SingleOrDefault(module => module.Name == moduleName);
            if (result == null)
            {
                result = new ModuleDefinition { Name = moduleName };
                ModuleDefinitions.Add(result);
            }
            return result;
        }

        public UpgradeDefinition[] GetUpgradeDefinitions(string moduleName, int currentModuleVersion)
        {
            // Single throws InvalidOperationException when no module, or more than one, has this
            // name; unlike Module, nothing is created.
            ModuleDefinition moduleDefinition = ModuleDefinitions.Single(module => module.Name == moduleName);
            return moduleDefinition.GetUpgradeDefinitions(currentModuleVersion);
        }

        public UpgradeDefinition[] GetDegradeDefinitions(string moduleName, int currentModuleVersion)
        {
            // Same lookup rule as GetUpgradeDefinitions; only the forwarded call differs.
            ModuleDefinition moduleDefinition = ModuleDefinitions.Single(module => module.Name == moduleName);
            return moduleDefinition.GetDegradeDefinitions(currentModuleVersion);
        }
    }
}
