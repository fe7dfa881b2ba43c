/*
 * Data contract for one attachment's display name and frame count, serialized to JSON for the
 * viewer script.
 */
using Microsoft.SharePoint;
using System.Web.UI;

using System.Runtime.Serialization;

namespace DALTEDOR.TiffViewer
{
    [DataContract]
    class Attachment
    {
        [DataMember]
        public string filename { get; set; }
        [DataMember]
        public int pagecount { get; set; }
    }
}
