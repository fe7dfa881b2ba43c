/*
 * Serves one frame of a list item's TIFF or JPEG attachment as a PNG image. The list GUID, item
 * ID, attachment name and zero-based frame index come from the query string, and the name is
 * checked against the item's attachments before any file is opened. The chosen frame is decoded
 * from the stored file, re-encoded as PNG into memory and written to the response, which is then
 * ended.
 */
using System;
using System.Web;
using Microsoft.SharePoint;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace DALTEDOR.TiffViewer.Layouts.DALTEDOR.TiffViewer
{
    public class ShowAttachmentPage : Microsoft.SharePoint.WebControls.LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SPWeb web = Microsoft.SharePoint.SPContext.Current.Web;
            // A missing or malformed list or itemID parameter makes the Guid constructor or
            // int.Parse throw, so the request fails before any file access.
            SPList list = web.Lists[new Guid(Request["list"])];
            SPListItem item = list.GetItemById(int.Parse(Request["itemID"]));
            string attachmentName = Request["attachmentName"];
            int page = int.Parse(Request["page"]);

            // Limits the file path built below to names that already exist among this item's
            // attachments; anything else gets a 404.
            if (!IsItemAttachment(item, attachmentName))
                throw new HttpException(404, "Not Found");

            string fileName = item.Attachments.UrlPrefix + attachmentName;
            SPFile file = web.GetFile(fileName);
            using (Stream stream = file.OpenBinaryStream())
            {
            BitmapDecoder decoder;
            // The extension check ignores case, and any other extension falls through to the JPEG
            // decoder.
            if (attachmentName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase) || attachmentName.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase))
                decoder = new TiffBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            else
                decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);

            int pageCount = decoder.Frames.Count;
            // The frame index is zero-based, so a page outside 0 to Frames.Count minus 1 makes the
            // indexer throw.
            BitmapFrame frame = decoder.Frames[page];

            PngBitmapEncoder pbEncoder = new PngBitmapEncoder();
            pbEncoder.Frames.Add(frame);
            MemoryStream ms = new MemoryStream();
            Response.Clear();
            Response.ContentType = "image/png";
            pbEncoder.Save(ms);
            ms.WriteTo(Response.OutputStream);
            // Ends the response here so the layouts page's own markup is not appended after the
            // PNG bytes.
            Response.End();
            }

        }

        /// <summary>
        /// Returns false for a null or empty name. Otherwise it compares names ordinally and
        /// ignores case, so "Scan.TIF" matches a stored "scan.tif".
        /// </summary>
        private static bool IsItemAttachment(SPListItem item, string attachmentName)
        {
            if (string.IsNullOrEmpty(attachmentName))
                return false;
            foreach (string name in item.Attachments)
            {
                if (string.Equals(name, attachmentName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private System.Drawing.Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            System.Drawing.Bitmap bitmap;
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                bitmap = new System.Drawing.Bitmap(outStream);
            }
            return bitmap;
        }
    }
}
