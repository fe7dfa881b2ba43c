/*
 * On activation, this finds "TableOfContents.webpart" in the site collection's web part gallery
 * and imports it onto the web's welcome page. It then adds the part to zone "Left", configures it
 * and saves it. On deactivation, it removes every table-of-contents part titled "Подразделения"
 * from the same page. The title set on activation is the only key deactivation matches, so the two
 * must change together. Both handlers use the shared personalization scope.
 */
namespace DALTEDOR.Typical.Features.DALTEDOR.Typcal.Department.TableOfContents
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Navigation;
    using Microsoft.SharePoint.WebPartPages;
    using Microsoft.SharePoint.Publishing.WebControls;
    using System.Xml;
    using System.Web.UI.WebControls.WebParts;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("55a9c7f9-a8b7-4e0e-8f4b-9e3560c39aa3")]
    public class DALTEDORTypcalDepartmentEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            const string TableOfContentsWebPartFileName = "TableOfContents.webpart";

            var web = properties.Feature.Parent as SPWeb;
            // A null or empty welcome page falls back to "default.aspx" at the web's root folder.
            string pageName = !string.IsNullOrEmpty(web.RootFolder.WelcomePage) ? web.RootFolder.WelcomePage : "default.aspx";
            using (SPLimitedWebPartManager personalWpm = web.GetLimitedWebPartManager(pageName, PersonalizationScope.Shared))
            {
                SPList catalogList = web.Site.GetCatalog(SPListTemplateType.WebPartCatalog);
                foreach (SPListItem item in catalogList.Items)
                {
                    // The file name is matched case-insensitively and culture-invariantly. Every
                    // matching gallery item is imported and added, not just the first.
                    if (string.Compare(item.Name, TableOfContentsWebPartFileName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        SPFile webpartFile = item.File;
                        string errorMessage = string.Empty;
                        TableOfContentsWebPart tocWebPart = new TableOfContentsWebPart();
                        // CloseInput makes disposing the reader also close the file's binary
                        // stream.
                        using (XmlReader webpartReader = XmlReader.Create(webpartFile.OpenBinaryStream(), new XmlReaderSettings { CloseInput = true }))
                        {
                            // The cast throws if the .webpart file defines a part of another type.
                            tocWebPart = (TableOfContentsWebPart)personalWpm.ImportWebPart(webpartReader, out errorMessage);
                        }
                        tocWebPart.ID = "wpTableOfContents";
                        // The part goes into zone "Left" at index 1. The properties set after this
                        // call are persisted only by the SaveChanges below.
                        personalWpm.AddWebPart(tocWebPart, "Left", 1);
                        tocWebPart.Title = "Подразделения";
                        tocWebPart.LevelsToShow = 2;
                        tocWebPart.IncludeHiddenWebs = false;
                        tocWebPart.ShowPages = false;
                        tocWebPart.IncludeContentFromStartingLocation = false;
                        tocWebPart.AllowClose = true;
                        tocWebPart.AllowEdit = false;
                        tocWebPart.AllowHide = true;
                        tocWebPart.AllowZoneChange = false;
                        tocWebPart.AllowMinimize = false;
                        tocWebPart.ChromeType = PartChromeType.None;
                        personalWpm.SaveChanges(tocWebPart);
                    }
                }
                // This disposes the SPWeb held by the manager before the manager itself is
                // disposed at the end of the using block.
                personalWpm.Web.Dispose();
            }
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
            string pageName = !string.IsNullOrEmpty(web.RootFolder.WelcomePage) ? web.RootFolder.WelcomePage : "default.aspx";
            using (SPLimitedWebPartManager personalWpm = web.GetLimitedWebPartManager(pageName, PersonalizationScope.Shared))
            {
                ReadOnlyCollectionBase webparts = personalWpm.WebParts;
                // The parts are copied into an ArrayList so that DeleteWebPart does not change the
                // collection being enumerated.
                foreach (var item in new ArrayList(webparts))
                {
                    TableOfContentsWebPart wp = item as TableOfContentsWebPart;
                    if (wp != null)
                    {
                        // The comparison is case-sensitive and ordinal, so a part whose title was
                        // edited after activation stays on the page.
                        if (wp.Title.Equals("Подразделения"))
                        {
                            personalWpm.DeleteWebPart(wp);
                        }
                    }
                }
                personalWpm.Web.Dispose();
            }
        }
    }
}
