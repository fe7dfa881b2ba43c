// Stand-in for SharePoint's control templates: a field control's rendering template (a RenderingTemplate with the
// control's DefaultTemplateName as ID, in an .ascx under TEMPLATE/CONTROLTEMPLATES beside the program, as SharePoint
// deploys them) is instantiated into the control's TemplateContainer. Only the template's server controls are made:
// tags registered with <%@ Register TagPrefix Assembly Namespace %> and hidden inputs.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Microsoft.SharePoint.WebControls
{
    public abstract partial class BaseFieldControl
    {
        protected override void CreateChildControls()
        {
            var container = new TemplateContainerControl();
            RenderingTemplate.InstantiateIn(DefaultTemplateName, container);
            Controls.Add(container);
            TemplateContainer = container;
        }

        private class TemplateContainerControl : Control, INamingContainer
        {
        }
    }

    public static class RenderingTemplate
    {
        internal static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "CONTROLTEMPLATES");

        internal static void InstantiateIn(string id, Control container)
        {
            if (id == null || !Directory.Exists(Folder)) return;
            foreach (var file in Directory.GetFiles(Folder, "*.ascx", SearchOption.AllDirectories))
            {
                var text = File.ReadAllText(file);
                var template = Regex.Match(text, "<(\\w+):RenderingTemplate[^>]*\\bID=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1:RenderingTemplate>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (!template.Success) continue;
                var registered = Regex.Matches(text, "<%@\\s*Register\\s+([^%]*)%>").Cast<Match>()
                    .Select(m => Regex.Matches(m.Groups[1].Value, "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(a => a.Groups[1].Value, a => a.Groups[2].Value))
                    .Where(r => r.ContainsKey("TagPrefix") && r.ContainsKey("Namespace")).ToList();
                foreach (Match tag in Regex.Matches(template.Groups[2].Value, "<([\\w:]+)\\s([^>]*runat=\"server\"[^>]*)>", RegexOptions.IgnoreCase))
                {
                    var idAttribute = Regex.Match(tag.Groups[2].Value, "\\bid=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
                    Control control = null;
                    var name = tag.Groups[1].Value.Split(':');
                    // Every server-side input becomes a hidden input whatever its type attribute,
                    // unlike ASP.NET, which makes HtmlInputText, HtmlInputCheckBox and so on by
                    // type.
                    if (name.Length == 1 && name[0].Equals("input", StringComparison.OrdinalIgnoreCase)) control = new HtmlInputHidden();
                    else if (name.Length == 2)
                    {
                        var register = registered.FirstOrDefault(r => r["TagPrefix"] == name[0]);
                        var type = register == null ? null : Type.GetType(register["Namespace"] + "." + name[1] + (register.ContainsKey("Assembly") ? ", " + register["Assembly"] : ""), false);
                        if (type != null) control = (Control)Activator.CreateInstance(type);
                    }
                    if (control == null) continue;
                    // Only the id attribute is applied; ASP.NET's page parser would also set the
                    // tag's other attributes as properties.
                    control.ID = idAttribute;
                    container.Controls.Add(control);
                }
                return;
            }
        }
    }
}
