/*
 * Renders a template string against a data model through the RazorEngine library, behind
 * ITemplateEngine.
 */
using RazorEngine.Templating;

namespace DALTEDOR.Notification.RazorAdapter
{
    public class RazorEngine : ITemplateEngine
    {
        /// <summary>
        /// Explicit implementation, so callers reach it only through an ITemplateEngine reference,
        /// such as Instance.
        /// </summary>
        string ITemplateEngine.Parse(string templateText, object dataModel)
        {
            // The global prefix is needed because this class's own name hides the library's
            // RazorEngine namespace.
            var conf = new global::RazorEngine.Configuration.TemplateServiceConfiguration();
            conf.Debug = false;

            // A new service is built on every call, so nothing is kept between calls.
            var service = new TemplateService(conf);
            return service.Parse(templateText, dataModel, null, null);
        }

        public static readonly RazorEngine Instance = new RazorEngine();
    }
}
