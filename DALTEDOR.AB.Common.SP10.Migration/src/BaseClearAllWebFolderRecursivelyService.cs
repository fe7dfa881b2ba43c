/*
 * Deletes files across a web's folder tree by reusing the recursive folder walk, with the per-file
 * step turned into a delete instead of queuing an export object. Afterwards it empties the web's
 * recycle bin and then the site collection's.
 */
using Microsoft.SharePoint;
using System;
using Microsoft.SharePoint.Deployment;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseClearAllWebFolderRecursivelyService : BaseProcessAllWebFolderRecursivelyService
    {
        public virtual void Process(String destinationWebUrl)
        {
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");

            using (SPSite site = new SPSite(destinationWebUrl))
            using (SPWeb web = site.OpenWeb())
            {
                // The settings object is only needed to fit the walk's signature; the delete
                // override does nothing with it beyond the null check.
                Process(new SPExportSettings(), web.RootFolder);
                web.RecycleBin.DeleteAll();
                site.RecycleBin.DeleteAll();
            }
        }

        protected override void Process(SPExportSettings settings, SPFolder folder, SPFile file)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(folder, "folder");
            CheckHelper.CheckNull(file, "file");
            
            try
            {
                file.Delete();
            }
            catch (Exception e)
            {
                // A failed delete is logged and skipped, so the rest of the tree is still
                // processed.
                Console.WriteLine("Cann't delete file {0}. {1}", file.Url, e.ToString());
            }
        }
    }
}
