/*
 * Holds the XML namespace and the element names the connection code uses to frame sessions,
 * requests, replies, errors and request IDs in the device's XML protocol.
 */
namespace RenteVik.Dcm.Juniper.Connection
{
    /// <summary>
    /// Check "http://www.juniper.net/techpubs/en_US/junos11.4/information-products/pathway-pages/junoscript/getting-started-guide/chapter-junoscript-session-model.html".
    /// </summary>
    static class JTags
    {
        public const string JuniperNamespace = "http://xml.juniper.net/xnm/1.1/xnm";

        public const string JunoscriptSessionTag = "junoscript";

        public const string RpcTag = "rpc";

        public const string RpcReplyTag = "rpc-reply";

        public const string ErrorTag = "error";

        /// <summary>
        /// XML names are matched exactly, so the underscore and capital letter in this value are
        /// significant.
        /// </summary>
        public const string RequestClientUIDTag = "request_Id";
    }
    
}
