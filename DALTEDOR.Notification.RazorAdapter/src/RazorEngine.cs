using RazorEngine.Templating;

namespace DALTEDOR.Notification.RazorAdapter
{
    public class RazorEngine : ITemplateEngine
    {
        string ITemplateEngine.Parse(string templateText, object dataModel)
        {
            var conf = new global::RazorEngine.Configuration.TemplateServiceConfiguration();
            conf.Debug = false;

            var service = new TemplateService(conf);
            var str = service.Parse(templateText, dataModel, null, null);

            return str;
        }

        public static readonly RazorEngine Instance = new RazorEngine();
    }
}
