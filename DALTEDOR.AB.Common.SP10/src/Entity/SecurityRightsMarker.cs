/*
 * Pairs a title with a StringDictionary, whose keys are case-insensitive; both start empty.
 */
using System.Collections.Specialized;

namespace DALTEDOR.AB.Common.SP10.Entity
{
	public class SecurityRightsMarker
	{
		public string Title { get; set; }
		
		public StringDictionary SecurityRightsDict { get; set; }

		public SecurityRightsMarker()
		{
			SecurityRightsDict = new StringDictionary();
			Title = string.Empty;
		}
	}
}
