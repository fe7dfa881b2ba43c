/*
 * Runs a <junoscript>-wrapped XML RPC session over one TCP connection. The constructor opens the
 * socket, but the ASCII reader and writer and the opening header are only created when the first
 * Execute calls EnsureConnected. Execute tags each request with an increasing request_Id and
 * writes it with non-ASCII characters escaped. Unless the request is one-way, it then reads the
 * next <rpc-reply>, checks that the id comes back, and copies the reply into a JRpcResponse. Close
 * sends the closing tag if the session was started and nulls the socket, after which Execute
 * throws ObjectDisposedException.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Net.Sockets;
using System.Xml;
using System.IO;

namespace RenteVik.Dcm.Juniper.Connection
{
    public class JRpcConnection : IDisposable
    {
        #region Static constructor

        /// <summary>
        /// ASCII is used in both directions, matching the us-ascii declaration sent in Connect;
        /// this is why WriteXMessage turns every character above 127 into a character reference.
        /// </summary>
        static readonly System.Text.Encoding __Encoding = System.Text.Encoding.ASCII;

        #endregion

        #region Fields

        /// <summary>
        /// Null after Close; EnsureConnected treats null as a closed connection.
        /// </summary>
        TcpClient _socket;
        /// <summary>
        /// Set once Connect has run; Close also checks it to decide whether the closing wrapper tag
        /// must be sent.
        /// </summary>
        bool _connected;
        TextWriter _writer;
        TextReader _reader;

        /// <summary>
        /// Only _xmlTextReader is used for replies, and one instance is kept for the whole session
        /// because the server's output is read as one continuous stream.
        /// </summary>
        XmlTextReader _xmlTextReader;
        XmlTextWriter _xmlTextWriter;

        /// <summary>
        /// Records that the server's opening &lt;junoscript&gt; element was consumed; a second one
        /// in the stream is treated as a protocol error.
        /// </summary>
        bool _JunOpenTagRead;

        #endregion

        #region Ctor

        public JRpcConnection(string hostName, int port)
        {
            // A failed connect rethrows the original exception with its stack trace intact.
            try
            {
                _socket = new TcpClient(hostName, port);
            }catch
            {
                _socket = null;
                throw;
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Explicit implementation: a using block disposes the connection, but code holding a
        /// JRpcConnection reference calls Close directly.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();
        }
        #endregion


        /// <summary>
        /// Opens the session lazily on first use, so constructing a connection sends nothing.
        /// </summary>
        private void EnsureConnected()
        {
            if (_socket == null)
                throw new ObjectDisposedException("JRpcConnection is closed.");
            if (!this._connected)
            {
                Connect();
                this._connected = true;
            }
        }

        protected virtual void Connect()
        {
            // Reader and writer share one network stream, and each XML wrapper sits on top of a
            // text writer, so output has to be flushed at both levels.
            var stream = _socket.GetStream();
            _reader = new StreamReader(stream, __Encoding);
            _writer = new StreamWriter(stream, __Encoding);
            _xmlTextReader = new XmlTextReader(_reader);
            _xmlTextWriter = new XmlTextWriter(_writer); 
            
            // All transfers begin with header: junoscript
            _xmlTextWriter.WriteRaw("<?xml version=\"1.0\" encoding=\"us-ascii\"?>");
            _xmlTextWriter.WriteRaw("<junoscript version=\"1.0\" hostname=\"metric\" release=\"12.3R4\">");
            // Flushing only the XmlTextWriter could leave bytes buffered in the StreamWriter; both
            // flushes put the header on the wire before the first request.
            _xmlTextWriter.Flush();
            _writer.Flush();
        }

        protected virtual void Disconnect()
        {
            // Closing the stream reader and writer also closes the shared network stream.
            WriteRawMessage("</junoscript>");
            _reader.Close();
            _writer.Close();
            _connected = false;
        }

        public void Close()
        {
            if (_socket != null)
            {
                // Disconnect runs only if Connect did, because it writes through the writer that
                // Connect created.
                if (_connected) Disconnect();
                _socket.Close();
                _socket = null;
            }
        }


        /// <summary>
        /// Per-connection counter whose decimal text becomes the id, so the first request gets "0",
        /// the next "1", and so on.
        /// </summary>
        int _requestCounter = 0;
        string GenerateClientId()
        {
            string retVal = _requestCounter.ToString();
            _requestCounter++;
            return retVal;
        }

        public JRpcResponse Execute(JRpcRequest request)
        {
            EnsureConnected();

            string requestId = null;

            // set request id
            if (!request.SkipUIDCheck)
            {
                requestId = GenerateClientId();
                // The id is placed on the outgoing <rpc> element, and Execute later requires the
                // same attribute on <rpc-reply>.
                request.Rpc.Add(new XAttribute("request_Id", requestId));
            }

            // write command xml
            WriteXMessage(request.Rpc);

            // One-way requests read nothing and return null.
            if (!request.OneWay)
            {
                //Read\verify response
                XElement response = ReadXMessage();

                if (response.Name.LocalName != "rpc-reply")
                {
                    throw new Protocol.JRpcProtocolException("Rpc-reply tag is expected.");
                }

                if (!request.SkipUIDCheck)
                {
                    XAttribute responseId = response.Attribute("request_Id");
                    // A reply without request_Id fails exactly like a mismatched one, and the
                    // error text includes the request that was sent.
                    if (responseId == null || !string.Equals(responseId.Value, requestId, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Protocol.JRpcProtocolException(string.Format("Response clientId does not match request Id.\n{0}", request.Rpc.ToString()));
                    }
                }

                // The reply's contents are handed to the response's own RpcReply element through
                // MoveContentsTo, so callers work with RpcReply rather than the parsed element.
                var responseContent = response.RemoveAllNamespaces();
                JRpcResponse rpcResponse = new JRpcResponse(request);
                responseContent.MoveContentsTo(rpcResponse.RpcReply);

                return rpcResponse;

            }
            else
                return null;
        }

        #region Network I/O

        /// <summary>
        /// Writes the text as it is, with no escaping; only Disconnect uses it, for the closing
        /// wrapper tag.
        /// </summary>
        void WriteRawMessage(string message)
        {
            _writer.WriteLine(message);
            _writer.Flush();
        }


        /// <summary>
        /// Serializes without an XML declaration because the session header already sent one, then
        /// escapes and flushes so the whole request is sent before Execute starts reading.
        /// </summary>
        void WriteXMessage(XElement node)
        {
            XmlWriterSettings xSettings = new XmlWriterSettings() { OmitXmlDeclaration = true };
            var buffer = new StringWriter();
            using (var writer = XmlWriter.Create(buffer, xSettings))
            {
                node.WriteTo(writer);
            }
            _writer.Write(EscapeNonAscii(buffer.ToString()));
            _writer.Flush();
        }

        /// <summary>
        /// Keeps ASCII characters and turns every other UTF-16 unit or surrogate pair into a
        /// decimal character reference; for example 'é' becomes "&amp;#233;" and the pair for
        /// U+1F600 becomes "&amp;#128512;", with the loop skipping the pair's second half.
        /// </summary>
        private static string EscapeNonAscii(string xml)
        {
            var sb = new StringBuilder(xml.Length);
            for (int i = 0; i < xml.Length; i++)
            {
                char c = xml[i];
                if (c < 128)
                    sb.Append(c);
                else if (char.IsSurrogatePair(xml, i))
                {
                    sb.Append("&#").Append(char.ConvertToUtf32(xml, i)).Append(';');
                    i++;
                }
                else
                    sb.Append("&#").Append((int)c).Append(';');
            }
            return sb.ToString();
        }

        XElement ReadXMessage()
        {
            return ReadXmlTag();
        }

        /// <summary>
        /// Reads one top-level node from the session stream. The server's opening
        /// &lt;junoscript&gt; is skipped by recursing once, an &lt;rpc-reply&gt; is loaded whole,
        /// and anything else ends in JRpcProtocolException.
        /// </summary>
        XElement ReadXmlTag()
        {
            var read = _xmlTextReader;
            // A false result means the server's stream ended before a reply arrived.
            bool isRead = read.Read();
            if(!isRead)
                throw new Protocol.JRpcProtocolException("Can not accure response. Network stream is closed.");

            // MoveToContent skips whitespace, comments and processing instructions between
            // replies.
            read.MoveToContent();

            // skip first '<junoscript>'
            if (read.IsStartElement("junoscript"))
            {   
                if (!_JunOpenTagRead)
                {
                    _JunOpenTagRead = true;
                    return ReadXmlTag();
                }
                else
                    throw new Protocol.JRpcProtocolException("Junoscript tag is already open.");
            }

            if (read.IsStartElement("rpc-reply"))
            {
                XElement xMessage = null;  // message contents on exit from using block
                // ReadSubtree limits loading to this element, so the outer reader is left past
                // </rpc-reply> for the next call; the first Read places the subtree reader on the
                // element itself.
                using (var xmlReader = read.ReadSubtree())
                {
                    xmlReader.Read();
                    xMessage = XElement.Load(xmlReader);
                }
                return xMessage;
            }
            else
            {
                //if we read close wrapper tag
                if(read.NodeType == XmlNodeType.EndElement && read.Name == "junoscript")
                {
                    throw new Protocol.JRpcProtocolException("Junoscript session ended.");
                }

                // The unexpected element is read as text only to put it into the exception
                // message.
                string s = ReadXmlTagAsString();
                throw new Protocol.JRpcProtocolException("Unknown xml in response: " + s);
            }

        }

        string ReadXmlTagAsString()
        {
            var read = _xmlTextReader;
            string xMessage = null;  // message contents on exit from using block
            using (var xmlReader = read.ReadSubtree())
            {
                xmlReader.Read();
                xMessage = xmlReader.ReadOuterXml();
            }
            return xMessage;
        }

        #endregion
        
    }

    public class JRpcRequest
    {
        #region Properties

        public XElement Rpc {get;private set;}
        public bool OneWay { get; set; }
        public bool SkipUIDCheck { get; set; }

        #endregion

        public JRpcRequest()
        {
            Rpc = new XElement("rpc");
        }
    }

    public class JRpcResponse
    {
        #region Properties


        public JRpcRequest Request { get; private set; }

        public XElement RpcReply { get; private set; }

        #endregion

        public JRpcResponse(JRpcRequest request)
        {
            this.Request = request;
            this.RpcReply = new XElement("rpc-reply");
        }
    }
}
