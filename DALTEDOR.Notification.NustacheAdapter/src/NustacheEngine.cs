/*
 * Renders template text against a data model by delegating to the Stubble Mustache renderer.
 */
namespace DALTEDOR.Notification.NustacheAdapter
{
    public class NustacheEngine : ITemplateEngine
    {
        public string Parse(string templateText, object dataModel)
        {
            // Each call builds a fresh renderer, so no renderer state carries over between calls.
            return new Stubble.Core.Builders.StubbleBuilder().Build().Render(templateText, dataModel);
        }
    }
}
