/*
 * Layout page whose response is an image of the current user's photo. The Unity container named in
 * the attribute fills the dependency properties before Page_Load runs. Page_Load looks up the
 * current user's phone entry and streams the linked photo file. When there is no entry, no photo
 * or an empty URL, it streams the standard 32x32 person placeholder instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Phones.Initialization;
using DALTEDOR.Phones.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Logging;
using Repository = DALTEDOR.Phones.Repository;

namespace DALTEDOR.Phones.Layouts.DALTEDOR.Phones
{
    [UnityContainer("DALTEDOR.Phones.UnityContainer")]
    public partial class UserPicture : PhonesUnityLayoutsPageBase
    {
        [Dependency]
        public HttpResponseService HttpResponseService { get; set; }

        [Dependency]
        public DALTEDORPhonesRepositoryFactory PhonesRepositoryFactory { get; set; }

        [Dependency]
        public ILog Log { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            var repository = PhonesRepositoryFactory.PhonesModule.PhonesRepository;

            PhonesPhonesEntity phonesEntity = repository.GetCurrentUserPhoneEntity(Web);

            // The checks run in order, so Photo.Url is read only when the entity and its Photo are
            // both non-null.
            if (phonesEntity != null
                && phonesEntity.Photo != null
                && !string.IsNullOrEmpty(phonesEntity.Photo.Url))
                WritePhonePicture(phonesEntity);
            else WriteDefaultPicture();

        }

        private void WriteDefaultPicture()
        {
            // Resolves the placeholder in the version-15 SharePoint install folder and reads it
            // from disk on every request.
            string defaultImagePath = SPUtility.GetVersionedGenericSetupPath(@"/TEMPLATE/IMAGES/PersonPlaceholder.32x32x32.png", 15);
            byte[] defaultImageBinaryContent = File.ReadAllBytes(defaultImagePath);
            
            HttpResponseService.WritePicture(Context, defaultImageBinaryContent, "png");
        }

        private void WritePhonePicture(PhonesPhonesEntity phonesEntity )
        {
            // The photo URL is resolved against the site collection's root web, not the current
            // web. The file's extension becomes the picture type.
            SPFile file = Site.RootWeb.GetFile(phonesEntity.Photo.Url);
            HttpResponseService.WritePicture(Context, file.OpenBinary(), Path.GetExtension(file.Name));
        }

    }
}
