/*
 * Contract for rendering template text against a data model into a string.
 */
namespace DALTEDOR.Notification
{
    public interface ITemplateEngine
    {
        string Parse(string templateText, object dataModel);
    }
}
