/*
 * Carries an <error> element reported by the server together with the response it arrived in, and
 * uses the error's <message> text as the exception message.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using RenteVik.Dcm.Juniper.Connection;

namespace RenteVik.Dcm.Juniper.Protocol
{
    [Serializable]
    public class JuniperException : ApplicationException
    {
        #region Properties


        public JRpcResponse Response { get; private set; }

        public XElement ErrorNode { get; private set; }

        #endregion




        #region Ctors

        public JuniperException(XElement errorNode) : this(null,errorNode,null){ }
        public JuniperException(JRpcResponse response,XElement errorNode) : this(response,errorNode, null) { }
        public JuniperException(JRpcResponse response, XElement errorNode, Exception inner)
            : base(ExtractMessage(errorNode), inner)
        {
            Response = response;
            ErrorNode = errorNode;
        }
        
        /// <summary>
        /// Serialization constructor; it restores only what the base class saved, so Response and
        /// ErrorNode stay null.
        /// </summary>
        public JuniperException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }

        #endregion

        #region Util

        /// <summary>
        /// Returns null when &lt;message&gt; is absent, in which case the base exception falls back
        /// to its default message text.
        /// </summary>
        static string ExtractMessage(XElement errorNode)
        {
            XElement node = errorNode.Element("message");
            return (node != null ) ? node.Value : null;
        }

        #endregion



    }
}
