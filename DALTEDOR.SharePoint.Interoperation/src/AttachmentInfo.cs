using System;
using System.IO;
using System.Net.Mime;

namespace DALTEDOR.SharePoint.Interoperation
{
    /// <summary>
    /// Класс описывает прикрепленные к элементу списка файлы
    /// </summary>
    public class AttachmentInfo
    {
        public Stream Stream { get; set; }

        public String Name { get; set; }

        public String Path { get; set; }

        public ContentType MimeType { get; set; }
    }
}
