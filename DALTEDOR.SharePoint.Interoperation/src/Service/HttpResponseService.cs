/*
 * Writes a byte buffer to the current HTTP response, either as a file download or as an image.
 * Both public entry points hand off to the WriteFile(HttpResponse, ...) overload, which replaces
 * all earlier output and headers. A download gets its file name encoded for the browser first. An
 * image gets a content type chosen from its extension and is sent without a file name.
 */
using System;
using System.Linq;
using System.Web;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Сервис для записи результата в HttpResponse 
    /// </summary>
    public class HttpResponseService
    {
        /// <summary>
        /// Записать файл
        /// </summary>
        /// <param name="buffer">Буфер</param>
        public virtual void WriteFile(HttpContext context, byte[] buffer, string filename)
        {
            // The name is encoded first so the Content-Disposition header carries a form the
            // requesting browser can read.
            string fileName = EncodeFileName(context, filename);
            WriteFile(context.Response, buffer, fileName, "application/octet-stream");
        }

        /// <summary>
        /// Записать картинку
        /// </summary>
        /// <param name="buffer">Буфер</param>
        public virtual void WritePicture(HttpContext context, byte[] buffer, string pictureExtention)
        {
            // The extension is lowercased and matched by substring, so ".JPG" and "jpeg" both give
            // image/jpeg. No file name is passed, so no attachment header is sent. Any other
            // extension throws ApplicationException.
            if (pictureExtention.ToLower().Contains("jpg") || pictureExtention.ToLower().Contains("jpeg"))
                WriteFile(context.Response, buffer, "", "image/jpeg");
            else if (pictureExtention.ToLower().Contains("png"))
                WriteFile(context.Response, buffer, "", "image/png");
            else if (pictureExtention.ToLower().Contains("gif"))
                WriteFile(context.Response, buffer, "", "image/gif");
            else
                throw new ApplicationException("Невозможно обработать расширение файла картинки пользователя: " + pictureExtention );
        }

        /// <summary>
        /// Only when the browser name, uppercased, contains "IE" is the name URL-encoded. After
        /// that, "+" is changed to "%20", because UrlEncode writes spaces as "+". Example: "my
        /// file.txt" becomes "my%20file.txt". Other browsers get the name unchanged.
        /// </summary>
        public virtual string EncodeFileName(HttpContext context, string name)
        {
            string encodeName = name;
            // Кодирование имени файла
            if (context.Request.Browser.Browser.ToUpper().IndexOf("IE") != -1)
            {
                encodeName = context.Server.UrlEncode(name);
                if (encodeName != null) encodeName = encodeName.Replace("+", "%20");
            }
            return encodeName;
        }

        public virtual void WriteFile(HttpResponse response, byte[] buffer, string encodedFileName = "", string contentType = "application/octet-stream")
        {
            // очистим поток
            response.Clear();
            // Headers and buffered content from earlier in the request are removed, so the
            // response holds only this buffer.
            response.ClearHeaders();
            response.ClearContent();
            // запишем тип потока
            response.ContentType = contentType;

            // With an empty name the response is sent without Content-Disposition, the way
            // WritePicture uses it.
            if (!string.IsNullOrEmpty(encodedFileName))
                response.AddHeader("Content-Disposition", "attachment; filename=\"" + encodedFileName + "\";"); // имя файла

            // Content-Length is the full buffer length, written in one BinaryWrite call.
            response.AddHeader("Content-Length", buffer.Length.ToString());
            // вывод в поток
            response.BinaryWrite(buffer);
        }
    }
}
