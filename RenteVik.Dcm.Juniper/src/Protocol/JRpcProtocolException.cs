/*
 * Signals that the reply stream broke the session framing, for example a missing <rpc-reply>, a
 * mismatched request id or a closed stream. This is separate from errors the server reports
 * itself.
 */
using System;
using System.Runtime.Serialization;

namespace RenteVik.Dcm.Juniper.Protocol
{
    [Serializable]
    public class JRpcProtocolException : ApplicationException
    {
        #region Ctors

        public JRpcProtocolException() { }
        public JRpcProtocolException(string message) : base(message) { }
        public JRpcProtocolException(string message, Exception inner) : base(message, inner) { }
        protected JRpcProtocolException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
        #endregion

    }
}
