/*
 * Carries a SharePoint list's properties, each held as a string, dates and counts included.
 */
namespace DALTEDOR.AB.Common.Entity
{
	/// <summary>
	/// Свойства списка SharePoint
	/// </summary>
	public class ListInfo
	{
		public string title { get; set; }
		public string url { get; set; }
		public string webUrl { get; set; }
		public string id { get; set; }
		public string lastDeletedDate { get; set; }
		public string lastModifiedDate { get; set; }
		/// <summary>
		/// Counts are text, so parse them before comparing or adding.
		/// </summary>
		public string itemCount { get; set; }
		public string fieldCount { get; set; }
	}
}
