// Stands in for the .NET Framework's System.Web WebPart.DisplayTitle, which Mono's System.Web gives as "Untitled" for
// every part: the title, or "Untitled" when it has none (CommentsSetting finds its web part by it).
namespace Microsoft.SharePoint.WebPartPages
{
    public partial class WebPart
    {
        public new string DisplayTitle => string.IsNullOrEmpty(Title) ? "Untitled" : Title;
    }
}
