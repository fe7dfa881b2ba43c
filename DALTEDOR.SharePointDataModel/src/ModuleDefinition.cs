/*
 * Collects a module's list definitions and its versioned upgrade steps, then works out which steps
 * to run. The List calls register list definitions without duplicates, and the Upgrade calls
 * append steps to one shared list. GetUpgradeDefinitions and GetDegradeDefinitions walk that list
 * as a chain keyed by FromVersion and ToVersion. The auto-numbered Upgrade overload reads the same
 * list, so it continues from whatever versions were declared before it.
 */
namespace DALTEDOR.SharePointDataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Defines certain list part of datamodel
    /// </summary>
    public class ModuleDefinition
    {
        /// <summary>
        /// For console
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Adds list definition
        /// </summary>
        public ListDefinition List(string title, string internalName)
        {
            return List(new ListDefinition { Title = title, InternalName = internalName });
        }

        /// <summary>
        /// Adds List definition
        /// </summary>
        public ListDefinition List(ListDefinition listDefinition)
        {
            // A definition counts as a duplicate only when both Title and InternalName match; the
            // existing instance is returned and the passed one is not added, so callers should
            // keep the returned object.
            var result = ListDefinitions.FirstOrDefault(l => l.Title == listDefinition.Title && l.InternalName == listDefinition.InternalName);
            if (result != null)
                return result;

            ListDefinitions.Add(listDefinition);

            return listDefinition;
        }

        /// <summary>
        /// List of module list definitions
        /// </summary>
        public IList<ListDefinition> ListDefinitions = new List<ListDefinition>();

        public IList<UpgradeDefinition> UpgradeDefinitions = new List<UpgradeDefinition>();

        /// <summary>
        /// Designates upgrade of module from one version to other version
        /// </summary>
        /// <param name="fromVersion">version from which to upgrade</param>
        /// <param name="toVersion">version to which to upgrade</param>
        public UpgradeDefinition Upgrade(int fromVersion, int toVersion, string label = "")
        {
            var upgrade = new UpgradeDefinition();
            upgrade.FromVersion = fromVersion;
            upgrade.ToVersion = toVersion;
            upgrade.Label = label;
            UpgradeDefinitions.Add(upgrade);
            return upgrade;
        }


        /// <summary>
        /// Designates upgrade of module from the last known version to the next version
        /// </summary>
        public UpgradeDefinition Upgrade(string label = "")
        {
            // Continues from the highest ToVersion declared so far, or from 0 when none exist;
            // with steps 0→1 and 1→3 declared, the new step is 3→4.
            var lastVersion = (UpgradeDefinitions.Count == 0) ?
                0 : UpgradeDefinitions.Max(ud => ud.ToVersion);

            var upgrade = new UpgradeDefinition();
            upgrade.FromVersion = lastVersion;
            upgrade.ToVersion = lastVersion + 1;
            upgrade.Label = label;
            UpgradeDefinitions.Add(upgrade);
            return upgrade;
        }

        public UpgradeDefinition[] GetUpgradeDefinitions(int currentVersion)
        {
            return GetUpgradeDefinitions(currentVersion, -1);
        }

        private UpgradeDefinition[] GetUpgradeDefinitions(int currentVersion, int maxVersion)
        {
            var foundDefinitions = new List<UpgradeDefinition>();

            var version = currentVersion;
            UpgradeDefinition foundUpgradeDefinition;
            do
            {
                // At each version the step reaching furthest is taken, skipping shorter
                // alternatives; with steps 0→1, 1→2, 1→3, 3→4 and currentVersion 0 the chain is
                // 0→1, 1→3, 3→4. A maxVersion of -1 means no upper bound.
                foundUpgradeDefinition = UpgradeDefinitions
                    .Where(ud => ud.FromVersion == version && (maxVersion == -1 || maxVersion >= ud.ToVersion))
                    .OrderByDescending(def => def.ToVersion)
                    .FirstOrDefault();
                if (foundUpgradeDefinition != null)
                {
                    foundDefinitions.Add(foundUpgradeDefinition);
                    version = foundUpgradeDefinition.ToVersion;
                }
            } while (foundUpgradeDefinition != null);


            // A step ending beyond the version reached means the chain has a gap; for steps 0→1
            // and 2→3 the walk stops at 1, step 2→3 ends at 3, and an exception carrying both
            // versions in Data is thrown.
            if (UpgradeDefinitions.Any(ud => ud.ToVersion > version && (maxVersion == -1 || maxVersion >= ud.ToVersion)))
            {
                var e = new ApplicationException("Неверно построена цепочка обновлений. Существуют более новые обновления, не вошедшие в цепочку");
                e.Data.Add("currentVersion", currentVersion);
                e.Data.Add("version", version);
                throw e;
            }

            return foundDefinitions.ToArray();
        }



        public UpgradeDefinition[] GetDegradeDefinitions(int currentVersion)
        {
            // Builds the chain from version 0 capped at currentVersion and reverses it, so the
            // newest step comes first; with steps 0→1, 1→2, 2→3 and currentVersion 2 the result is
            // 1→2, 0→1.
            return GetUpgradeDefinitions(0, currentVersion).Reverse().ToArray();
        }
    }
}
