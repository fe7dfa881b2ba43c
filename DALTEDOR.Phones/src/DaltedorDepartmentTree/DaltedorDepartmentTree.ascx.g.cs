using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace DALTEDOR.Phones.DaltedorDepartmentTree
{
    public partial class DaltedorDepartmentTree
    {
        protected CssRegistration CssRegistration1;
        protected CssRegistration CssRegistration2;
        protected ScriptLink ScriptLink3;
        protected ScriptLink ScriptLink6;
        protected ScriptLink ScriptLink7;
        protected ScriptLink ScriptLink8;
        protected Literal ErrorMessage;
        protected Literal TreeDataLiteral;
        protected HiddenField SelectedNodeHiddenField;
        protected HtmlInputText SearchTextBox;

        public static implicit operator TemplateControl(DaltedorDepartmentTree target)
        {
            return target == null ? null : target.TemplateControl;
        }

        private void InitializeControl()
        {
            BuildControlTree(this);
            Load += Page_Load;
        }

        private static CssRegistration CreateCssRegistration(string id, string name)
        {
            var registration = new CssRegistration();
            registration.ID = id;
            registration.Name = name;
            registration.After = "corev4.css";
            return registration;
        }

        private static ScriptLink CreateScriptLink(string id, string name, bool onDemand)
        {
            var link = new ScriptLink();
            link.ID = id;
            link.Language = "javascript";
            link.Localizable = false;
            link.OnDemand = onDemand;
            link.Name = name;
            return link;
        }

        private HtmlInputText CreateSearchTextBox()
        {
            var textBox = new HtmlInputText();
            textBox.Attributes["title"] = "Введите что-нибудь и нажмите клавишу ВВОД, чтобы искать в этом списке";
            textBox.Attributes["class"] = "ms-helperText ms-textSmall ms-InlineSearch-SearchBox-Baseline ms-InlineSearch-SearchBox-EmptyUnfocused";
            textBox.ID = "SearchTextBox";
            textBox.Attributes["type"] = "text";
            textBox.MaxLength = 70;
            textBox.Value = "";
            return textBox;
        }

        private DataBoundLiteralControl CreateScriptBlock()
        {
            var block = new DataBoundLiteralControl(2, 1);
            block.SetStaticString(0, "\r\n        <span class=\"ms-inlineSearch-searchImgSpanBase ms-inlineSearch-searchImgSpanStandard\">\r\n            <img title=\"Поиск\" class=\"ms-inlineSearch-searchImg\" src=\"/_layouts/15/images/spcommon.png?rev=23\">\r\n        </span>\r\n    </div>\r\n</div>\r\n\r\n\r\n\r\n<script type=\"text/javascript\">\r\n    var daltedor = daltedor || {};\r\n    daltedor.phones = daltedor.phones || {};\r\n\r\n    daltedor.phones.getTreeOpenDepthValue = function () {\r\n        return ");
            block.SetStaticString(1, ";\r\n    }\r\n\r\n    daltedor.phones.getSearchValue = function () {\r\n        value = document.getElementById(\"");
            block.DataBinding += BindTreeOpenDepth;
            return block;
        }

        private void BindTreeOpenDepth(object sender, EventArgs e)
        {
            var block = (DataBoundLiteralControl)sender;
            block.SetDataBoundString(0, Convert.ToString(TreeOpenDepth, CultureInfo.CurrentCulture));
        }

        private void BuildControlTree(DaltedorDepartmentTree control)
        {
            CssRegistration1 = CreateCssRegistration("CssRegistration1", "/_layouts/15/DALTEDOR.Phones/jquery-ui-1.10.3.custom.min.css");
            CssRegistration2 = CreateCssRegistration("CssRegistration2", "/_layouts/15/DALTEDOR.Phones/daltedor.departmenttree.css");
            ScriptLink3 = CreateScriptLink("ScriptLink3", "jquery-1.9.1.js", false);
            ScriptLink6 = CreateScriptLink("ScriptLink6", "jquery-ui-1.10.3.custom.min.js", false);
            ScriptLink7 = CreateScriptLink("ScriptLink7", "jquery.jstree.js", true);
            ScriptLink8 = CreateScriptLink("ScriptLink8", "daltedor.phones.js", false);

            ErrorMessage = new Literal();
            ErrorMessage.ID = "ErrorMessage";
            ErrorMessage.Visible = false;

            TreeDataLiteral = new Literal();
            TreeDataLiteral.ID = "TreeDataLiteral";

            SelectedNodeHiddenField = new HiddenField();
            SelectedNodeHiddenField.ID = "SelectedNodeHiddenField";

            SearchTextBox = CreateSearchTextBox();
            DataBoundLiteralControl scriptBlock = CreateScriptBlock();

            IParserAccessor parser = control;
            parser.AddParsedSubObject(CssRegistration1);
            parser.AddParsedSubObject(CssRegistration2);
            parser.AddParsedSubObject(ScriptLink3);
            parser.AddParsedSubObject(ScriptLink6);
            parser.AddParsedSubObject(ScriptLink7);
            parser.AddParsedSubObject(ScriptLink8);
            parser.AddParsedSubObject(ErrorMessage);
            parser.AddParsedSubObject(TreeDataLiteral);
            parser.AddParsedSubObject(SelectedNodeHiddenField);
            parser.AddParsedSubObject(SearchTextBox);
            parser.AddParsedSubObject(scriptBlock);

            control.SetRenderMethodDelegate(RenderControlTree);
        }

        private void RenderControlTree(HtmlTextWriter writer, Control container)
        {
            string[] markupAfterControl =
            {
                "\r\n",
                "\r\n\r\n",
                "\r\n",
                "\r\n",
                "\r\n",
                "\r\n\r\n<div class=\"Error\">\r\n    ",
                "\r\n</div>\r\n\r\n<div id=\"jsTreeStaffList\" class=\"demo\">\r\n    ",
                "\r\n</div>\r\n\r\n",
                "\r\n\r\n<div style=\"height: 10px\"></div>\r\n<span style=\"margin-right: 10px\">Поиск</span>\r\n<div class=\"ms-InlineSearch-DivBaseline\">\r\n    <div class=\"ms-InlineSearch-Outline-Baseline ms-InlineSearch-Outline-Empty\">\r\n        ",
                "",
                ""
            };

            for (int index = 0; index < markupAfterControl.Length; index++)
            {
                container.Controls[index].RenderControl(writer);
                writer.Write(markupAfterControl[index]);
            }

            writer.Write(SearchTextBox.ClientID);
            writer.Write("\").value;\r\n        return value;\r\n    }\r\n\r\n    daltedor.phones.loadJsTreeAndCreateTree = function () {\r\n\r\n        LoadSodByKey(\"jquery.jstree.js\");\r\n        SP.SOD.executeOrDelayUntilScriptLoaded(function () { daltedor.phones.createTree(); }, \"jquery.jstree.js\");\r\n\r\n        //LoadSodByKey(\"daltedor.phones/js/jstree/jquery.jstree.js\");\r\n        //SP.SOD.executeOrDelayUntilScriptLoaded(function () { daltedor.phones.createTree(); }, \"daltedor.phones/js/jstree/jquery.jstree.js\");\r\n    }\r\n\r\n    SP.SOD.executeOrDelayUntilScriptLoaded(function () { daltedor.phones.loadJsTreeAndCreateTree(); }, \"jquery-1.9.1.js\");\r\n    //SP.SOD.executeOrDelayUntilScriptLoaded(loadJsTreeAndCreateTree, \"DALTEDOR.Phones/js/jstree/jquery.jstree.js\");\r\n\r\n    $('#");
            writer.Write(SearchTextBox.ClientID);
            writer.Write("').keyup(function (event) { daltedor.phones.keyUpHandler(event) });\r\n</script>");
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual object Eval(string expression)
        {
            return DataBinder.Eval(Page.GetDataItem(), expression);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual string Eval(string expression, string format)
        {
            return DataBinder.Eval(Page.GetDataItem(), expression, format);
        }
    }
}
