/*
 * Adapts a wrapped .NET stream as a write-only Stream. Write, Flush and Close pass straight
 * through to Wrapped. Reading, seeking, and setting the position or length throw
 * NotSupportedException. Nothing here assigns Wrapped, so it has to be set before any forwarding
 * member runs.
 */
using System;
using System.IO;

namespace java.io
{
    /// <summary>
    /// An output stream (java.io.OutputStream) over a wrapped .NET stream.
    /// </summary>
    public class OutputStream : Stream
    {
        /// <summary>
        /// The stream written to.
        /// </summary>
        protected Stream Wrapped;

        public override void Write(byte[] buffer, int offset, int count)
        {
            Wrapped.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            Wrapped.Flush();
        }

        public override void Close()
        {
            // Closes the wrapped stream first, then lets the base Stream finish its own close.
            Wrapped.Close();
            base.Close();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        /// <summary>
        /// Length and Position report the wrapped stream's values, so the position can be read even
        /// though it cannot be set.
        /// </summary>
        public override long Length { get { return Wrapped.Length; } }
        public override long Position { get { return Wrapped.Position; } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
