/*
 * Groups the steps that move a site between two versions and runs them as a unit. Do registers
 * forward steps and Undo registers reverse steps. Apply runs the forward steps and returns
 * ToVersion, while Retract runs the reverse steps newest first and returns FromVersion. Both share
 * one runner that undoes every step it started when any step throws.
 */
namespace DALTEDOR.SharePointDataModel
{
    using System;
    using System.Collections.Generic;
    using Microsoft.SharePoint;
    using System.Linq;

    public class UpgradeDefinition
    {
        public int FromVersion { get; set; }

        public int ToVersion { get; set; }

        public UpgradeDefinition Do(IUpgardeElement element)
        {
            this.upgradeElements.Add(element);

            return this;
        }

        public int Apply(DataModel model, SPWeb web)
        {
            return ApplyInternal(model, web, ToVersion, this.upgradeElements, "UpgradeDefinitionLabel");
        }

        private int ApplyInternal(DataModel model, SPWeb web, int targetVersion, IList<IUpgardeElement> upgradeElementsList, string definitionLabelText)
        {
            var rollbackData = new List<KeyValuePair<IUpgardeElement, IDictionary<string, object>>>();

            try
            {
                foreach (var element in upgradeElementsList)
                {
                    var context = new Dictionary<string, object>();
                    // The element is recorded before it runs, so a step that throws part way is
                    // rolled back too, with the same context dictionary it filled.
                    rollbackData.Add(new KeyValuePair<IUpgardeElement, IDictionary<string, object>>(element, context));

                    element.Apply(model, web, context);
                }

            }
            catch (Exception ex)
            {
                if (!string.IsNullOrEmpty(this.Label))
                    ex.Data.Add(definitionLabelText, this.Label); 

                // Rollback goes in reverse order, latest started step first; a failing rollback is
                // counted and attached to the original exception's Data instead of stopping the
                // others.
                rollbackData.Reverse();
                int rollbackExceptions = 0;
                foreach (var rollback in rollbackData)
                {
                    try
                    {
                        rollback.Key.Rollback(model, web, rollback.Value);
                    }
                    catch (Exception innerException)
                    {
                        rollbackExceptions++;
                        ex.Data.Add(string.Format("Rollback exception №{0}", rollbackExceptions), innerException);
                    }
                }
                // Rethrows the original exception with its stack trace, now carrying the label and
                // any rollback failures.
                throw;
            }

            return targetVersion;
        }


        public int Retract(DataModel model, SPWeb web)
        {
            return ApplyInternal(model, web, FromVersion, this.degradeElements.Reverse().ToList(), "DegradeDefinitionLabel");
        }

        public string Label { get; set; }

        IList<IUpgardeElement> upgradeElements = new List<IUpgardeElement>();
        IList<IUpgardeElement> degradeElements = new List<IUpgardeElement>();

        public UpgradeDefinition Undo(IUpgardeElement element)
        {
            this.degradeElements.Add(element);

            return this;
        }
    }
}
