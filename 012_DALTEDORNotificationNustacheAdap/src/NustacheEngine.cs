namespace DALTEDOR.Notification.NustacheAdapter
{
    public class NustacheEngine : ITemplateEngine
    {
        public string Parse(string templateText, object dataModel)
        {
            return Nustache.Core.Render.StringToString(templateText, dataModel);
        }
    }
}
