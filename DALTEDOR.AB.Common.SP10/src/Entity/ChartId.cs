/*
 * Holds a chart's title, its client-side element id and a Literal control.
 */
using System.Web.UI.WebControls;

namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class ChartId
    {
        public string Title { get; set; }
        public string ChartClientId { get; set; }
        public Literal JSScriptLiteralControl { get; set; }
    }
}
