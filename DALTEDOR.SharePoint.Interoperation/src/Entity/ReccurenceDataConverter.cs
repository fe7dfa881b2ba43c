/*
 * Turns a CalendarReccurenceData tree into an XML string with no declaration and no namespace
 * attributes.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    public class ReccurenceDataConverter
    {

        public string Convert(CalendarReccurenceData reccurenceData)
        {
            var xmlSerializer = new XmlSerializer(typeof(CalendarReccurenceData), "");
            var xmlNamespaces = new XmlSerializerNamespaces();
            // Registering the empty prefix stops the serializer from adding the xsi and xsd
            // namespace declarations to the root.
            xmlNamespaces.Add("", "");

            using (var ms = new MemoryStream())
            {

                var writer = XmlWriter.Create(ms, new XmlWriterSettings() { OmitXmlDeclaration = true });
                xmlSerializer.Serialize(writer, reccurenceData, xmlNamespaces);
                // Flushing before rewinding moves the writer's buffered output into the stream, so
                // the reader sees all of it.
                writer.Flush();

                ms.Position = 0;

                using (var reader = new StreamReader(ms))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
