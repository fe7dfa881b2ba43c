/*
 * Web part that renders a client-side viewer for the current list item's TIFF and JPEG
 * attachments. During Init it builds its single child, a hidden field, and hooks a Load handler
 * that copies the SecondWebPartName setting into that field. At render time it writes stylesheet
 * and script references and a script that passes the tiffviewer plugin three JSON values: the
 * attachment list with frame counts decoded from each file, the current list ID and the current
 * item ID. The viewer markup around the script starts hidden.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Windows.Media.Imaging;
using System.IO;
using DALTEDOR.TiffViewer;

namespace DALTEDOR.TiffViewer.TiffViewer
{
    [ToolboxItemAttribute(false)]
    public class TiffViewer : System.Web.UI.WebControls.WebParts.WebPart
    {
        /// <summary>
        /// Shared setting that can be edited in the tool pane. Page_Load copies it into hidMyProp
        /// on every load, so the rendered page carries the name in a hidden input.
        /// </summary>
        [WebBrowsable(true)]
        [WebDisplayName("Имя второй веб-части")]
        [WebDescription("Введите имя веб-части для немобильной версии")]
        [Personalizable(PersonalizationScope.Shared)]
        [Category("DALTEDOR свойства")]
        public string SecondWebPartName { get; set; }
        
        /// <summary>
        /// Assigned by __BuildControlhidMyProp during Init. It is this web part's only child
        /// control and is rendered inside the hidden header.
        /// </summary>
        protected HiddenField hidMyProp;

        /// <summary>
        /// Builds the control tree after base initialization, so hidMyProp exists and the Load
        /// handler is attached before the Load phase runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeControl();
        }

        /// <summary>
        /// Collects the current item's attachments ending in .tif, .tiff or .jpg and decodes each
        /// one to count its frames. The extension test is case-sensitive. When the context has no
        /// list item, an empty array is returned.
        /// </summary>
        private Attachment[] GetTiffOrJpegAttachments()
        {
            SPWeb web = SPContext.Current.Web;
            SPListItem listItem = SPContext.Current.Item as SPListItem;
            List<Attachment> attachments = new List<Attachment>();
            if (listItem != null)
            {
                foreach (string attachmentName in listItem.Attachments)
                {
                    if ((attachmentName.EndsWith(".tif") || attachmentName.EndsWith(".tiff") || attachmentName.EndsWith(".jpg")))
                    {
                        string fileName = listItem.Attachments.UrlPrefix + attachmentName;
                        SPFile file = web.GetFile(fileName);
                        int pagecount = 0;
                        string addon = string.Empty;
                        // Any failure while opening or decoding leaves pagecount at 0 and marks
                        // the displayed name, instead of failing the whole render.
                        try
                        {
                            using (Stream stream = file.OpenBinaryStream())
                            {
                                BitmapDecoder decoder;
                                if (attachmentName.EndsWith(".tif") || attachmentName.EndsWith(".tiff"))
                                    decoder = new TiffBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                else
                                    decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                pagecount = decoder.Frames.Count;
                            }
                        }
                        catch (Exception)
                        {
                            addon = " (ошибка при открытии файла)";
                        }
                        // The error suffix becomes part of the name. A failed "a.tif" therefore no
                        // longer ends in .tif, and the comparer sorts it among the non-TIFF files.
                        Attachment attachment = new Attachment { filename = attachmentName + addon, pagecount = pagecount };
                        attachments.Add(attachment);
                    }
                }
            }

            // Places TIFF files first and the rest after them, each group in name order.
            ComparerTiffAndJpeg comparerTiffAndJpeg = new ComparerTiffAndJpeg();
            attachments.Sort(comparerTiffAndJpeg);


            return attachments.ToArray();
        }

        /// <summary>
        /// Lets the web part be used where a TemplateControl is expected; a null web part converts
        /// to null instead of throwing.
        /// </summary>
        public static implicit operator TemplateControl(TiffViewer target)
        {
            return target == null ? null : target.TemplateControl;
        }

        /// <summary>
        /// Creates the hidden field with a fixed ID and stores it in hidMyProp. __BuildControlTree
        /// then adds it as the first child.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private HiddenField __BuildControlhidMyProp()
        {
            HiddenField __ctrl = new HiddenField();
            this.hidMyProp = __ctrl;
            __ctrl.ID = "hidMyProp";
            return __ctrl;
        }
        /// <summary>
        /// Returns the current list ID as a JSON string literal, a quoted GUID, so it can be
        /// written straight into the script as the list option.
        /// </summary>
        private string GetList()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(string));
                var listId = SPContext.Current.ListId.ToString();
                serializer.WriteObject(memoryStream, listId);
                //считываем строку
                memoryStream.Position = 0;
                StreamReader sr = new StreamReader(memoryStream);
                return sr.ReadToEnd();
            }
        }

        

        /// <summary>
        /// Returns the current item ID as a JSON number, for example 5, or the literal null when
        /// the context has no list item.
        /// </summary>
        private string GetItem()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(int?));
                var currentListItem = SPContext.Current.ListItem;
                int? listItemId = currentListItem != null ? (int?)currentListItem.ID : null;
                serializer.WriteObject(memoryStream, listItemId);
                //считываем строку
                memoryStream.Position = 0;
                StreamReader sr = new StreamReader(memoryStream);
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Produces a JSON array of objects with filename and pagecount members, for example
        /// [{"filename":"a.tif","pagecount":3}]. Every matching file is opened and decoded on each
        /// render.
        /// </summary>
        private string GetModel()
        {
            //JSON
            using (MemoryStream memoryStream = new MemoryStream())
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Attachment[]));
                var attachments = GetTiffOrJpegAttachments();
                serializer.WriteObject(memoryStream, attachments);
                //считываем строку
                memoryStream.Position = 0;
                StreamReader sr = new StreamReader(memoryStream);
                return sr.ReadToEnd();
            }
        }
        
        /// <summary>
        /// Adds the hidden field as a parsed child and sets __Render__control1 as the render
        /// delegate, so that method produces this control's output.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void __BuildControlTree(DALTEDOR.TiffViewer.TiffViewer.TiffViewer __ctrl)
        {
            HiddenField __ctrl1 = this.__BuildControlhidMyProp();
            IParserAccessor __parser = __ctrl;
            __parser.AddParsedSubObject(__ctrl1);
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }
        /// <summary>
        /// Writes the stylesheet and script references, a ShowDocs function that calls the
        /// tiffviewer jQuery plugin on the element whose id is this web part's ClientID, and the
        /// viewer markup.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void __Render__control1(HtmlTextWriter __w, Control parameterContainer)
        {
            __w.Write("\r\n<link rel=\"stylesheet\" type=\"text/css\" href=\"/_layouts/15/DALTEDOR.TiffViewer/tiffviewer.css\" />\r\n<script src=\"/_layouts/15/jQuery/jquery-1.9.1.min.js\" type=\"text/javascript\"></script>\r\n<script src=\"/_layouts/15/DALTEDOR.TiffViewer/tiffviewer.js\" type=\"text/javascript\"></script>\r\n<script src=\"/_layouts/15/DALTEDOR.TiffViewer/toggleTiffViewer.js\" type=\"text/javascript\"></script>\r\n<script type=\"text/javascript\">\r\n    if (ExecuteOrDelayUntilScriptLoaded && _spBodyOnLoadFunctionNames) {\r\n        _spBodyOnLoadFunctionNames.push(ExecuteOrDelayUntilScriptLoaded(ShowDocs, \"sp.js\"));\r\n    }\r\n    function ShowDocs() {\r\n        $('#");
            __w.Write(this.ClientID);
            __w.Write("').tiffviewer({ \r\n                model: ");
            // The three JSON strings are inserted into the script unchanged; each Get method
            // already returns a complete JSON value.
            __w.Write(this.GetModel());
            __w.Write(",\r\n                list: ");
            __w.Write(this.GetList());
            __w.Write(",\r\n                item: ");
            __w.Write(this.GetItem());
            __w.Write("\r\n                })\r\n        }\r\n</script>\r\n\r\n<div class=\"tiffcontainer\">\r\n\r\n    <div class=\"tiffheader\" style=\"display: none;\">\r\n        ");
            // Controls[0] is the hidden field added in __BuildControlTree. Rendering it inside the
            // header puts the SecondWebPartName value into the page.
            parameterContainer.Controls[0].RenderControl(__w);
            // This markup is fixed: the select options, paging text and button images never
            // change, and the header, content and empty-message blocks start with display:none.
            __w.Write("\r\n        <div class=\"tifffilechoose\">\r\n            <select class=\"tiffselect\">\r\n                <option>file1.tiff</option>\r\n                <option>file2.tiff</option>\r\n                <option>file3.tiff</option>\r\n            </select>\r\n        </div>\r\n        <div class=\"button prevbutton\">\r\n            <img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Left.png\" disabled=\"disabled\"><div class=\"button-middle\">\r\n                <img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Arrow_Prev.png\" disabled=\"disabled\">\r\n            </div><img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Right.png\" disabled=\"disabled\">\r\n        </div>\r\n        <span class=\"tiffpaginginfo\">2/1</span>\r\n        <div class=\"button nextbutton\">\r\n            <img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Left.png\" disabled=\"disabled\"><div class=\"button-middle\">\r\n                <img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Arrow_Next.png\" disabled=\"disabled\">\r\n            </div><img src=\"/_layouts/15/images/DALTEDOR.TiffViewer/Right.png\" disabled=\"disabled\">\r\n        </div>\r\n        \r\n    </div>\r\n    <div class=\"tiffcontent\" style=\"display: none;\">\r\n        <img class=\"tiffcontentimage\" src=\"\" />\r\n    </div>\r\n    <div class=\"tiffempty\" style=\"display: none;\">\r\n        Приложений в формате Tiff нет.\r\n    </div>\r\n</div>\r\n");
        }
        /// <summary>
        /// Data-binding helpers that resolve an expression against the page's current data item.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual object Eval(string expression)
        {
            return DataBinder.Eval(this.Page.GetDataItem(), expression);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual string Eval(string expression, string format)
        {
            return DataBinder.Eval(this.Page.GetDataItem(), expression, format);
        }
        
        private class ComparerTiffAndJpeg:IComparer<Attachment>
        {

            /// <summary>
            /// Names ending in .tif or .tiff (case-sensitive) sort before all others, and each
            /// group is ordered by string CompareTo. Example: b.jpg, c.tiff and a.tif sort to
            /// a.tif, c.tiff, b.jpg.
            /// </summary>
            public int Compare(Attachment x, Attachment y)
            {
                bool xTiff = x.filename.EndsWith(".tif") || x.filename.EndsWith(".tiff");
                bool yTiff = y.filename.EndsWith(".tif") || y.filename.EndsWith(".tiff");

                if (xTiff && !yTiff)
                    return -1;
                else if (!xTiff && yTiff)
                    return 1;
                else
                    return x.filename.CompareTo(y.filename);
            }
        }

        /// <summary>
        /// Must run during Init, because it creates hidMyProp, which Page_Load later writes to.
        /// </summary>
        private void InitializeControl()
        {
            this.__BuildControlTree(this);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var toggleWebPartName = this.SecondWebPartName;
            hidMyProp.Value = toggleWebPartName;
        }
    }
}
