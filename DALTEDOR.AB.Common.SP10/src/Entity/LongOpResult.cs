/*
 * Result of a long operation, read by BaseExecAction.EndLongOp. DestinationPageURL is the redirect
 * target, and Message, NextUrl, LinkText and LinkUrl go into its query string. Every field starts
 * empty rather than null.
 */
namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class LongOpResult
    {
        public string DestinationPageURL { get; set; }
        public string Message { get; set; }
        public string ShortMessage { get; set; }
        public string LinkText { get; set; }
        public string LinkUrl { get; set; }
        public string NextUrl { get; set; }

        public LongOpResult()
        {
            Message = string.Empty;
            ShortMessage = string.Empty;
            LinkText = string.Empty;
            LinkUrl = string.Empty;
            NextUrl = string.Empty;
            DestinationPageURL = string.Empty;
        }
    }
}
