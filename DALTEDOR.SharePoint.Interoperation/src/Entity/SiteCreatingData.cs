/*
 * Holds the settings for creating a site collection: URL, title, description, language, template
 * and owner details. The constructor sets LCID to 1049, the same default as WebCreatingData.
 */
namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    public class SiteCreatingData
    {
        public string SiteUrl { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public uint LCID { get; set; }
        public string WebTemplateName { get; set; }
        public string OwnerLogin { get; set; }
        public string OwnerName { get; set; }
        public string OwnerEmail { get; set; }

        public SiteCreatingData()
        {
            LCID = 1049;
        }
    }
}
