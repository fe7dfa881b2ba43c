/*
 * Finds, uploads, applies and fetches site templates packaged as .wsp solution files.
 * UploadTemplate relies on the SolutionService and FeatureService created once per instance: it
 * stores the package, activates it as a user solution using the stored file's list item ID, and
 * then installs each site-scoped feature the solution declares, so activation must come before the
 * features can be listed. DownloadTemplate reads a package back from the same solutions library by
 * file name. GetTemplateByTitle returns templates that are already available, and ApplyTemplate
 * can then apply one to a web.
 */
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebTemplateService
    {

        private SolutionService SolutionServiceInst { get; set; }
        private FeatureService FeatureServiceInst { get; set; }

        public WebTemplateService()
        {
            SolutionServiceInst = new SolutionService();
            FeatureServiceInst = new FeatureService();
        }



        /// <summary>
        /// Получить информацию о шаблоне по имени. Уже установленные шаблоны
        /// </summary>
        /// <param name="web"></param>
        /// <param name="templateTitle"></param>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public SPWebTemplate GetTemplateByTitle(SPWeb web, string templateTitle, uint lcid = 1049)
        {
            var templateCollection = web.GetAvailableWebTemplates(lcid);
            // Matches the title exactly and case-sensitively and returns the first hit, or null
            // when no template in the given language has that title.
            var template = templateCollection.Cast<SPWebTemplate>().Where(t => t.Title == templateTitle).FirstOrDefault();

            return template;
        }

        /// <summary>
        /// Загрузить шаблон в хранилище
        /// </summary>
        /// <param name="site"></param>
        /// <param name="wspFile"></param>
        /// <param name="fileUrl"></param>
        /// <param name="isOverrite"></param>
        public void UploadTemplate(SPSite site, byte[] wspFile, string fileUrl,
            bool isOverrite)
        {
            site.AllowUnsafeUpdates = true;
            site.RootWeb.AllowUnsafeUpdates = true;

            var file = SolutionServiceInst.UploadWsp(site, wspFile, fileUrl);
            file.Update();

            // The uploaded file's list item ID is what identifies the package when it is
            // activated.
            var userSolution = SolutionServiceInst.ActivateUserSolution(site, file.Item.ID);
            var featureDefinitions = SolutionServiceInst.GetSolutionFeatures(site, userSolution.SolutionId, SPFeatureScope.Site);

            foreach (var featureDefinition in featureDefinitions)
            {
                FeatureServiceInst.Install(site, featureDefinition.Id, SPFeatureDefinitionScope.Site);
            }

            site.AllowUnsafeUpdates = false;
            site.RootWeb.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Применить шаблон к сайту
        /// </summary>
        /// <param name="web"></param>
        /// <param name="template"></param>
        public void ApplyTemplate(SPWeb web, SPWebTemplate template)
        {
            web.ApplyWebTemplate(template);
        }

        /// <summary>
        /// Скачать шаблон из хранилища
        /// </summary>
        /// <param name="site"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        public SPFile DownloadTemplate(SPSite site, string templateName)
        {
            // Appends the extension only when it is missing, so "Intranet" and "Intranet.wsp" both
            // give "Intranet.wsp"; the check is case-sensitive.
            templateName = templateName.EndsWith(".wsp") ? templateName : templateName + ".wsp";

            string fileUrl = SPUtility.ConcatUrls(SolutionServiceInst.SolutionsLibrary(site).RootFolder.Url, templateName);

            SPFile file = null;
            var web = site.RootWeb;
            {
                // GetFile does not throw for a path that does not exist; the returned SPFile then
                // reports Exists as false.
                file = web.GetFile(fileUrl);
            }


            return file;
        }

    }
}
