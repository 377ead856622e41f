using System.IO;
using System.Text;

namespace java.io
{
    /// <summary>
    /// This class implements byte array output stream
    /// </summary>
    public class ByteArrayOutputStream : OutputStream
    {
        /// <summary>
        /// Creates byte array output stream
        /// </summary>
        public ByteArrayOutputStream()
        {
            Wrapped = new MemoryStream();
        }

        /// <summary>
        /// Creates byte array output stream with specified buffer size
        /// </summary>
        /// <param name="bufferSize"></param>
        public ByteArrayOutputStream(int bufferSize)
        {
            Wrapped = new MemoryStream(bufferSize);
        }

        /// <summary>
        /// Gets size of accumulated data
        /// </summary>
        /// <returns>Size</returns>
        public long Size()
        {
            // Reports the bytes written so far, not the buffer capacity.
            return ((MemoryStream) Wrapped).Length;
        }

        /// <summary>
        /// Gets contents of stream as byte array
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            // Returns a copy, so later writes do not change a previously returned array.
            return ((MemoryStream) Wrapped).ToArray();
        }

        /// <summary>
        /// This method has no effect. This class does not need closing and in addition
        /// dotnet version of MemoryStream breaks if Close is used and subsequently ToByteArray. So 
        /// when closing operation is needed use <code>Close</code>method
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Gets representation if this stream in UTF8 string representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Encoding.UTF8.GetString(ToByteArray());
        }

        /// <summary>
        /// Resets state so contents are cleared. This should be used in place of Close if stream
        /// will be reused
        /// </summary>
        public void Reset()
        {
            // Replaces the buffer instead of clearing it, so arrays already returned stay valid.
            Wrapped = new MemoryStream();           
        }
    }
}
