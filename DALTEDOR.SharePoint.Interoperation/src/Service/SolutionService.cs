/*
 * Works with a site collection's solution gallery: it uploads a solution package file, activates a
 * gallery item as a user solution, and lists the feature definitions that belong to a solution.
 * UploadWsp puts the file into the gallery, and ActivateUserSolution expects the id of such a
 * gallery item.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System;
using System.Linq;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class SolutionService
    {
        public SPDocumentLibrary SolutionsLibrary(SPSite site)
        {
            SPDocumentLibrary solutionLibrary = (SPDocumentLibrary)site.GetCatalog(SPListTemplateType.SolutionCatalog);
            return solutionLibrary;
        }

        /// <summary>
        /// Активация решения на сайт-коллекции
        /// </summary>
        public SPUserSolution ActivateUserSolution(SPSite site, int solutionGalleryItemId)
        {
            site.AllowUnsafeUpdates = true;
            site.RootWeb.AllowUnsafeUpdates = true;
            // Unsafe updates are enabled on both the site and its root web for the add, and
            // switched back off afterwards.
            SPUserSolution userSolution = site.Solutions.Add(solutionGalleryItemId);
            site.AllowUnsafeUpdates = false;
            site.RootWeb.AllowUnsafeUpdates = false;
            return userSolution;
        }

        /// <summary>
        /// Получить функции пользовательского решения
        /// </summary>
        public SPFeatureDefinition[] GetSolutionFeatures(SPSite site, Guid solutionId, SPFeatureScope featureScope)
        {
            // Keeps only definitions of the given solution and scope, such as the web-scoped
            // features of one package.
            var features = site.FeatureDefinitions
                .Cast<SPFeatureDefinition>()
                .Where(f => f.SolutionId.Equals(solutionId) && f.Scope == featureScope);

            return features.ToArray();
        }

        /// <summary>
        /// Загрузка пакета решения в галерею решений
        /// </summary>
        public SPFile UploadWsp(SPSite site, byte[] stpFile, string fileUrl)
        {
            site.AllowUnsafeUpdates = true;
            site.RootWeb.AllowUnsafeUpdates = true;
            // The third argument true overwrites any existing file at fileUrl.
            SPFile file = this.SolutionsLibrary(site).RootFolder.Files.Add(fileUrl, stpFile, true);
            site.AllowUnsafeUpdates = false;
            site.RootWeb.AllowUnsafeUpdates = false;
            return file;
        }
    }
}
