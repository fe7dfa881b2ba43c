/*
 * Wraps another TextReader and passes every read through to it, raising TextRead with the text
 * that each buffered Read returns so the raw stream can be watched.
 */
using System;
using System.IO;

namespace RenteVik.Dcm.Juniper.Diag
{
    internal class LoggingTextReader : TextReader
    {
        private TextReader _inner;

        #region Ctor

        public LoggingTextReader(TextReader inner)
        {
            _inner = inner;
        }
        #endregion

        #region TextReader overriden

        public override int Peek()
        {
            return _inner.Peek();
        }

        public override int Read()
        {
            return _inner.Read();
        }

        /// <summary>
        /// The event receives exactly the characters read, so at end of stream it fires with an
        /// empty string; Peek and single-character Read raise nothing.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            int read = _inner.Read(buffer, index, count);
            string s = new string(buffer, index, read);
            OnTextRead(s);
            return read;
        }
        #endregion


        public event Action<string> TextRead;

        protected virtual void OnTextRead(string value)
        {
            if (TextRead != null)
                TextRead(value);
        }
    }
}
