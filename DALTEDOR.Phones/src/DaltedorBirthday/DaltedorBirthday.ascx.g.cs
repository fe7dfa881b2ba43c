using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DALTEDOR.Phones.DaltedorBirthday
{
    public partial class DaltedorBirthday
    {
        protected HiddenField hiddenProp;

        public static implicit operator TemplateControl(DaltedorBirthday target)
        {
            return target == null ? null : target.TemplateControl;
        }

        private void InitializeControl()
        {
            BuildControlTree(this);
            Load += Page_Load;
        }

        private DataBoundLiteralControl CreateScriptBlock()
        {
            var block = new DataBoundLiteralControl(2, 1);
            block.SetStaticString(0, "\").value;\r\n    var daltedor = daltedor || {};\r\n    daltedor.phones = daltedor.phones || {};\r\n\r\n    daltedor.phones.getBirthdayViewType = function () {\r\n        return ");
            block.SetStaticString(1, ";\r\n    }\r\n\r\n</script>");
            block.DataBinding += BindBirthdayViewType;
            return block;
        }

        private void BindBirthdayViewType(object sender, EventArgs e)
        {
            var block = (DataBoundLiteralControl)sender;
            block.SetDataBoundString(0, Convert.ToString(isAlwaysShowBirthday, CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        private void BuildControlTree(DaltedorBirthday control)
        {
            hiddenProp = new HiddenField();
            hiddenProp.ID = "hiddenProp";

            DataBoundLiteralControl scriptBlock = CreateScriptBlock();

            IParserAccessor parser = control;
            parser.AddParsedSubObject(hiddenProp);
            parser.AddParsedSubObject(scriptBlock);

            control.SetRenderMethodDelegate(RenderControlTree);
        }

        private void RenderControlTree(HtmlTextWriter writer, Control container)
        {
            writer.Write("\r\n\r\n<div id='birthdays'></div>\r\n");
            container.Controls[0].RenderControl(writer);
            writer.Write("\r\n<script type=\"text/javascript\">\r\n\r\n    var hiddenInpValue = document.getElementById(\"");
            writer.Write(hiddenProp.ClientID);
            container.Controls[1].RenderControl(writer);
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
