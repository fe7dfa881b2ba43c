/*
 * Serializable data contract holding a count together with a URL and an item id.
 */
using System.Runtime.Serialization;

namespace DALTEDOR.Typical.BL.Likes
{
    [DataContract]
	public class LikesCount 
	{
		#region Properties

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public int ItemId { get; set; }

		#endregion
	}
}
