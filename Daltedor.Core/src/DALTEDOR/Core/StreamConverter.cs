#region

using System.IO;

#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    public class StreamConverter
    {
        /// <summary>
        /// Читает поток до конца в массив байт.
        /// </summary>
        public byte[] ReadToEnd(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
