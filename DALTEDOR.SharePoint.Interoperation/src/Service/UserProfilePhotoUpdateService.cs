/*
 * Sets a user's profile photo from a local image file. It renders three JPEG thumbnails into the
 * Profile Pictures subfolder of the web's User Photos folder, then points the profile's PictureUrl
 * at the medium one. Update opens the site and its user profile manager and skips users without a
 * profile. It uploads only an existing file whose extension is not ".gif". Thumbnails come from an
 * internal SharePoint method reached by reflection. File names derive from the account name with
 * path-invalid characters replaced.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    using Microsoft.Office.Server.UserProfiles;
    using Microsoft.SharePoint;

    public class UserProfilePhotoUpdateService
    {
        public void Update(string userProfileWebUrl, string login, string imageFullPath)
        {
            using (var site = new SPSite(userProfileWebUrl))
            {
                var serviceContext = SPServiceContext.GetContext(site);

                UserProfileManager upm = new UserProfileManager(serviceContext);

                using (var web = site.OpenWeb())
                {
                    // Thumbnails are written to this folder, and the picture URL points into it.
                    var subfolderForPictures = web.Folders["User Photos"].SubFolders["Profile Pictures"];
                    if (upm.UserExists(login))
                    {
                        this.UploadPhoto(login, imageFullPath, subfolderForPictures);

                        // Repeats UploadPhoto's file check, so PictureUrl is set only when an
                        // upload was attempted. The extension test is case-sensitive, so only
                        // lower-case .gif is rejected.
                        if (System.IO.File.Exists(imageFullPath) && !Path.GetExtension(imageFullPath).Equals(".gif"))
                        {
                            this.SetPictureUrl(login, subfolderForPictures, upm.GetUserProfile(login));
                        }
                    }
                }
            }
        }

        private void UploadPhoto(string accountName, string imageFilePath, SPFolder subfolderForPictures)
        {
            Console.WriteLine("Uploading image '{0}' for user '{1}'", imageFilePath, accountName);

            if (!System.IO.File.Exists(imageFilePath) || Path.GetExtension(imageFilePath).Equals(".gif"))
            {
                Console.WriteLine("File '{0}' does not exist or has invalid extension", imageFilePath);
            }
            else
            {
                // Target squares in pixels: 300 for the large, 72 for the medium and 48 for the
                // small thumbnail, matching the _L, _M and _S name suffixes.
                const int ProfilePhotoSize = 300;
                const int ProfileWallPostSize = 72;
                const int ProfilePostSize = 48;

                using (var imgOriginal = new Bitmap(imageFilePath, true))
                {
                    var fileName = this.GetFileNameFromAccountName(accountName);

                    this.CreateThumbnail(original: imgOriginal, idealWidth: ProfilePhotoSize, idealHeight: ProfilePhotoSize, folder: subfolderForPictures, fileName: fileName + "_LThumb.jpg");

                    this.CreateThumbnail(original: imgOriginal, idealWidth: ProfileWallPostSize, idealHeight: ProfileWallPostSize, folder: subfolderForPictures, fileName: fileName + "_MThumb.jpg");

                    this.CreateThumbnail(original: imgOriginal, idealWidth: ProfilePostSize, idealHeight: ProfilePostSize, folder: subfolderForPictures, fileName: fileName + "_SThumb.jpg");
                }
            }
        }

        public SPFile CreateThumbnail(Bitmap original, int idealWidth, int idealHeight, SPFolder folder, string fileName)
        {
            SPFile returnFile = null;
            // Finds the non-public static UserProfilePhotos.CreateThumbnail with six parameters in
            // the user profiles assembly and invokes it with null as the last argument. If no such
            // method exists, nothing is written and null is returned.
            Assembly asm = typeof(UserProfile).Assembly;
            Type type = asm.GetType("Microsoft.Office.Server.UserProfiles.UserProfilePhotos");

            MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.NonPublic);

            MethodInfo createThumbnail = Array.Find(methods, m => m.Name == "CreateThumbnail" && m.GetParameters().Length == 6);
            if (createThumbnail != null)
            {
                returnFile = (SPFile)createThumbnail.Invoke(null, new object[] { original, idealWidth, idealHeight, folder, fileName, null });
            }

            // Pauses 100 ms after each attempt, whether or not the method was found.
            Thread.Sleep(100);

            return returnFile;
        }

        private void SetPictureUrl(
            string accountName, SPFolder subfolderForPictures, UserProfile userProfile)
        {
            var fileName = this.GetFileNameFromAccountName(accountName);

            // Built as {site URL}/{folder URL}/{name}_MThumb.jpg, the same name UploadPhoto gave
            // the medium thumbnail.
            var pictureURL = string.Format("{0}/{1}/{2}_MThumb.jpg", subfolderForPictures.ParentWeb.Site.Url, subfolderForPictures.Url, fileName);

            userProfile["PictureUrl"].Value = pictureURL;
            // Commit saves the changed PictureUrl property to the profile.
            userProfile.Commit();
        }

        protected virtual string GetFileNameFromAccountName(string accountName)
        {
            var fileName = accountName;
            if (accountName.IndexOf('\\') != -1)
            {
                fileName = accountName.Split('\\')[1];
            }

            const string InvalidFilesSymbols = @"\/:*?""<>|.";

            // Each listed character, including the dot, becomes an underscore, so user.one turns
            // into user_one.
            Array.ForEach(InvalidFilesSymbols.ToCharArray(), charToReplace => { fileName = fileName.Replace(charToReplace, '_'); });

            return fileName;
        }

        public virtual byte[] GetFileByteArray(string fotoFullPath)
        {
            using (Stream fs = System.IO.File.OpenRead(fotoFullPath))
            {
                // Allocates an array of the stream's length and fills it with a single Read call.
                var bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }
    }
}
