/*
 * Registers and removes HTTP modules in a web application's web.config through SharePoint's
 * web.config modification mechanism. EnsureHttpModule builds one EnsureChildNode entry whose Owner
 * is the module type's short name, and RemoveHttpModule later deletes every entry with that same
 * owner, so the two calls pair up by that name. Both private helpers change the web application's
 * stored modification list, persist it with Update, and then ask the web service to apply the
 * changes to the configuration files.
 */
using Microsoft.SharePoint.Administration;
using System;
using System.Collections.Generic;
using System.Web;


namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebConfigModificationService
    {

        private void AddWebConfigModifications( SPWebApplication webApp, IEnumerable<SPWebConfigModification> modifications)
        {
            foreach (SPWebConfigModification mod in modifications)
            { webApp.WebConfigModifications.Add(mod); }

            webApp.Update();
            webApp.WebService.ApplyWebConfigModifications();
        }

       
        private void RemoveWebConfigModificationsByOwner(SPWebApplication webApp, string owner)
        {
            var webConfigCollection = webApp.WebConfigModifications;
            int count = webConfigCollection.Count;
            // Walks backwards so that RemoveAt only shifts entries already checked; with three
            // entries and a match at index 1, index 0 is still visited next.
            for (int i = count - 1; i >= 0; i--)
            {
                SPWebConfigModification currentMod = webConfigCollection[i];
                if (currentMod.Owner == owner)
                    webApp.WebConfigModifications.RemoveAt(i);
            }
            webApp.Update();
            webApp.WebService.ApplyWebConfigModifications();
        }

        public void EnsureHttpModule(Type httpModule, SPWebApplication application)
        {
            // Rejects any type that does not implement IHttpModule with an
            // InvalidOperationException before anything is written.
            if (typeof(IHttpModule).IsAssignableFrom(httpModule) == false)
                throw new InvalidOperationException("Тип " + httpModule.FullName + " невозможно привести к типу IHttpModule");

        
            var webConfigMod = new SPWebConfigModification();
            webConfigMod.Owner = httpModule.Name;  //Название модуля
            // The XPath key finds the node by its name attribute, so the same module is ensured
            // rather than added a second time.
            webConfigMod.Name = "add[@name=\"" + httpModule.Name + "\"]";  //Название
            webConfigMod.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
            webConfigMod.Path = "configuration/system.webServer/modules";
            webConfigMod.Sequence = 0;
            webConfigMod.Value =
                "<add name=\"" + httpModule.Name + "\" type=\"" + httpModule.AssemblyQualifiedName + "\" />";

            AddWebConfigModifications(application, new[] { webConfigMod });
        }

        public void RemoveHttpModule(Type httpModule, SPWebApplication application)
        {

            // Matches on the short type name only, so every entry whose owner equals that name is
            // removed.
            RemoveWebConfigModificationsByOwner(application, httpModule.Name);
        }

    }
}
