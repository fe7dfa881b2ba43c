/*
 * Fills a comment's photo and author fields from the current user's phone-directory entry, found
 * in the site collection's root web. Without an entry, PhotoURL becomes the standard placeholder
 * image captioned with the user's display name. With an entry, PhotoURL is the entry's photo, and
 * Employee links to the entry's display form under a shortened name.
 */
using System;
using DALTEDOR.Phones.Repository;
using DALTEDOR.Typical.Repository;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.Typical.BL.Comments
{
    public class PhotoHelper
    {
        public void Fill(SPWeb web, CommentsCommentsEntity commentEntity)
        {
            var rep = new DALTEDORPhonesRepositoryFactory();
            var repPhones = rep.PhonesModule.PhonesRepository;

            var phonesEntity = repPhones.GetCurrentUserPhoneEntity(web.Site.RootWeb);            
            if (phonesEntity == null)
            {
                var description = web.CurrentUser.Name;
                var url = SPUtility.ConcatUrls(web.ServerRelativeUrl, "/_layouts/15/images/PersonPlaceholder.32x32x32.png");

                commentEntity.PhotoURL = new SPFieldUrlValue()
                {
                    Description = description,
                    Url = url
                };
            }
            else
            {
                commentEntity.PhotoURL = phonesEntity.Photo;

                var photoUrl = new SPFieldUrlValue();
                if (String.IsNullOrEmpty(phonesEntity.FullName))
                    photoUrl.Description = phonesEntity.FirstName;
                else
                {
                    // The short name is the first word plus the initials of the second and third.
                    // For example, "Smith John Paul" gives "Smith J.P." and "Smith John" gives
                    // "Smith J.".
                    string[] names = phonesEntity.FullName.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);                    
                    photoUrl.Description = names[0];
                    if (names.Length > 1)
                        photoUrl.Description = photoUrl.Description + " " + names[1][0].ToString() + ".";
                    if (names.Length > 2)
                        photoUrl.Description = photoUrl.Description + names[2][0].ToString() + ".";
                }                
                photoUrl.Url = repPhones.GetDisplayFormUrl(web, phonesEntity);                
                commentEntity.Employee = photoUrl;
            }
        }
    }

}
