using RazorEngine.Templating;

namespace DALTEDOR.Notification.RazorAdapter
{
    public class RazorEngine : ITemplateEngine
    {
        string ITemplateEngine.Parse(string templateText, object dataModel)
        {
            var conf = new global::RazorEngine.Configuration.TemplateServiceConfiguration();
            conf.Debug = false;
            conf.CachingProvider = new DefaultCachingProvider();

            var service = RazorEngineService.Create(conf);
            service.AddTemplate("template.cshtml", templateText);
            service.Compile("template.cshtml");
            var str = service.RunCompile("template.cshtml", dataModel.GetType(), dataModel);

            return str;
        }

        public static readonly RazorEngine Instance = new RazorEngine();
    }
}
