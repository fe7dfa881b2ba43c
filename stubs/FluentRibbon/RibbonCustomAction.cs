// Stand-in for the FluentRibbon library (ribbon tabs and controls provisioned as SharePoint user custom
// actions), called members only: a RibbonCustomAction collects CommandUIDefinitions and Provision writes them
// to the list as a user custom action named "FluentRibbon._<feature>_<form>".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FluentRibbon.Definitions;
using Microsoft.SharePoint;

namespace FluentRibbon
{
    [Flags]
    public enum ListForms
    {
        ListView = 1,
        DispForm = 2,
        Edit = 4,
        New = 8,
        All = ListView | DispForm | Edit | New
    }

    public class RibbonCustomAction
    {
        private readonly List<XElement> definitions = new List<XElement>();

        /// <summary>The control placed in the group gets its id under the group's ("Ribbon.ListItem.Share.likebutton_..."), as
        /// callers find it again by ".&lt;control id&gt;".</summary>
        public void AddControl(ControlDefinition control, string groupId, int sequence)
        {
            var xml = control.ToXml(sequence);
            xml.SetAttributeValue("Id", groupId + "." + control.Id);
            definitions.Add(new XElement("CommandUIDefinition", new XAttribute("Location", groupId + ".Controls._children"), xml));
        }

        public void ReplaceControl(ControlDefinition control, string groupId, int sequence)
            => definitions.Add(new XElement("CommandUIDefinition", new XAttribute("Location", control.Id), control.ToXml(sequence)));

        public void AddTab(TabDefinition tab)
            => definitions.Add(new XElement("CommandUIDefinition", new XAttribute("Location", "Ribbon.Tabs._children"), tab.ToXml()));

        public void ReplaceTab(TabDefinition tab, string oldTabId)
            => definitions.Add(new XElement("CommandUIDefinition", new XAttribute("Location", oldTabId), tab.ToXml()));

        public void RemoveRibbonElement(string id)
            => definitions.Add(new XElement("CommandUIDefinition", new XAttribute("Location", id)));

        public void Provision(Guid featureId, SPList list) => Provision(featureId, list, ListForms.ListView);

        /// <summary>Writes the definitions to the list, one user custom action per form.</summary>
        public void Provision(Guid featureId, SPList list, ListForms forms)
        {
            foreach (ListForms form in new[] { ListForms.ListView, ListForms.DispForm, ListForms.Edit, ListForms.New })
            {
                if ((forms & form) == 0) continue;
                var action = list.UserCustomActions.Add();
                action.Name = "FluentRibbon._" + featureId + "_" + form;
                action.Location = "CommandUI.Ribbon" + (form == ListForms.ListView ? ".ListView" : form == ListForms.DispForm ? ".DisplayForm" : form == ListForms.Edit ? ".EditForm" : ".NewForm");
                action.CommandUIExtension = new XElement("CommandUIExtension", new XElement("CommandUIDefinitions", definitions)).ToString(SaveOptions.DisableFormatting);
                action.Update();
            }
            list.Update();
        }

        public static void RemoveAllCustomizations(SPList list, Guid featureId)
        {
            foreach (var action in list.UserCustomActions.Where(a => a.Name.StartsWith("FluentRibbon._" + featureId)).ToList())
                action.Delete();
            list.Update();
        }
    }
}

namespace FluentRibbon.Definitions
{
    public abstract class RibbonDefinition
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }

    public class ImageDefinition
    {
        public string Url16 { get; set; }
        public string Url32 { get; set; }
    }

    public class ToolTipDefinition
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class ControlDefinition : RibbonDefinition
    {
        public string TemplateAlias { get; set; } = "o1";

        internal virtual XElement ToXml(int sequence)
            => new XElement("Button", new XAttribute("Id", Id ?? ""), new XAttribute("LabelText", Title ?? ""), new XAttribute("Sequence", sequence), new XAttribute("TemplateAlias", TemplateAlias));
    }

    public class GroupTemplateDefinition
    {
        public string Id { get; set; }
    }

    public class GroupDefinition : RibbonDefinition
    {
        public GroupTemplateDefinition Template { get; set; }
        public ControlDefinition[] Controls { get; set; } = new ControlDefinition[0];

        internal XElement ToXml(int sequence)
            => new XElement("Group", new XAttribute("Id", Id ?? ""), new XAttribute("Title", Title ?? ""), new XAttribute("Sequence", sequence),
                new XAttribute("Template", Template?.Id ?? ""), new XElement("Controls", Controls.Select((c, i) => c.ToXml(i * 10 + 10))));
    }

    public class TabDefinition : RibbonDefinition
    {
        public GroupDefinition[] Groups { get; set; } = new GroupDefinition[0];

        internal XElement ToXml()
            => new XElement("Tab", new XAttribute("Id", Id ?? ""), new XAttribute("Title", Title ?? ""),
                new XElement("Groups", Groups.Select((g, i) => g.ToXml(i * 10 + 10))));
    }
}

namespace FluentRibbon.Definitions.Controls
{
    /// <summary>A button: its command runs CommandJavaScript and is enabled while CommandEnableJavaScript is true.</summary>
    public class ButtonDefinition : ControlDefinition
    {
        public ImageDefinition Image { get; set; }
        public ToolTipDefinition ToolTip { get; set; }
        public string CommandJavaScript { get; set; }
        public string CommandEnableJavaScript { get; set; }

        internal override XElement ToXml(int sequence)
        {
            var button = base.ToXml(sequence);
            button.SetAttributeValue("Command", Id + ".Command");
            button.SetAttributeValue("Image16by16", Image?.Url16);
            button.SetAttributeValue("Image32by32", Image?.Url32);
            button.SetAttributeValue("ToolTipTitle", ToolTip?.Title);
            button.SetAttributeValue("ToolTipDescription", ToolTip?.Description);
            return new XElement("Control", button,
                new XElement("CommandUIHandler", new XAttribute("Command", Id + ".Command"),
                    new XAttribute("CommandAction", "javascript:" + CommandJavaScript), new XAttribute("EnabledScript", "javascript:" + (CommandEnableJavaScript ?? "true"))));
        }
    }
}

namespace FluentRibbon.Libraries
{
    using FluentRibbon.Definitions;
    using FluentRibbon.Definitions.Controls;

    public static class ControlLibrary
    {
        /// <summary>A button with a new unique ID, which callers then fill in.</summary>
        public static ButtonDefinition CreateRandomButton() => new ButtonDefinition { Id = "FluentRibbon.Button" + Guid.NewGuid().ToString("N") };
    }

    public static class GroupTemplateLibrary
    {
        /// <summary>The one-row layout of large buttons.</summary>
        public static GroupTemplateDefinition SimpleTemplate { get; } = new GroupTemplateDefinition { Id = "Ribbon.Templates.Flexible2" };
    }
}
