// Stand-in for Microsoft.Office.Server.UserProfiles: user profiles kept per site (login -> properties), and the
// internal UserProfilePhotos helper that stores a resized copy of a picture in a folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.UserProfiles
{
    public class UserProfileManager
    {
        private static readonly Dictionary<string, UserProfile> profiles = new Dictionary<string, UserProfile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The service context is ignored: every manager shares one static, in-memory,
        /// case-insensitive profile store that lasts only as long as the process.
        /// </summary>
        public UserProfileManager(SPServiceContext serviceContext)
        {
        }

        public bool UserExists(string accountName)
        {
            lock (profiles) return profiles.ContainsKey(accountName);
        }

        public UserProfile GetUserProfile(string accountName)
        {
            // An unknown account throws KeyNotFoundException here, where the real manager throws
            // UserNotFoundException.
            lock (profiles) return profiles[accountName];
        }

        public UserProfile CreateUserProfile(string accountName)
        {
            lock (profiles) return profiles[accountName] = new UserProfile(accountName);
        }
    }

    public class UserProfile
    {
        private readonly Dictionary<string, UserProfileValueCollection> values = new Dictionary<string, UserProfileValueCollection>();

        internal UserProfile(string accountName)
        {
            this["AccountName"].Value = accountName;
        }

        public UserProfileValueCollection this[string strPropName] => values.TryGetValue(strPropName, out var v) ? v : values[strPropName] = new UserProfileValueCollection();

        public void Commit()
        {
        }
    }

    public class UserProfileValueCollection
    {
        public object Value { get; set; }
    }

    internal static class UserProfilePhotos
    {
        /// <summary>Saves the picture scaled to fit the ideal size as a JPEG in the folder.</summary>
        internal static SPFile CreateThumbnail(Bitmap original, int idealWidth, int idealHeight, SPFolder folder, string fileName, object unused)
        {
            var scale = Math.Min((double)idealWidth / original.Width, (double)idealHeight / original.Height);
            using (var thumbnail = new Bitmap(original, Math.Max(1, (int)(original.Width * scale)), Math.Max(1, (int)(original.Height * scale))))
            using (var stream = new MemoryStream())
            {
                thumbnail.Save(stream, ImageFormat.Jpeg);
                return folder.Files.Add(fileName, stream.ToArray(), true);
            }
        }
    }
}
