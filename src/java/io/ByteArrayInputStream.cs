using System.IO;

namespace java.io
{
    /// <summary>
    ///  This class implements input stream that reads from memory
    /// </summary>
    public class ByteArrayInputStream : InputStream
    {
        /// <summary>
        /// Initializes stream given a byte array
        /// </summary>
        /// <param name="data">Wrap given array</param>
        public ByteArrayInputStream(byte[] data)
        {
            // Wraps the array without copying it, so later changes to the array are visible to the
            // stream.
            Wrapped = new MemoryStream(data);
        }

        /// <summary>
        ///   Initializes stream based on array interal with offset and length
        /// </summary>
        /// <param name="data"> Initialize internal array with this parameter</param>
        /// <param name="off"> Start of data</param>
        /// <param name="len"> Length of data</param>
        public ByteArrayInputStream(byte[] data, int off, int len)
        {
            Wrapped = new MemoryStream(data, off, len);
        }

        /// <summary>
        /// Gets available bytes left in stream.
        /// 
        /// Bytes available is deduced from current buffer position(i.e. internal array cursor) and stream length 
        /// </summary>
        /// <returns>Number of bytes left in array</returns>
        public override int Available()
        {
            var memoryWrapped = (MemoryStream) Wrapped;
            return (int) (memoryWrapped.Length - memoryWrapped.Position);
        }
    }
}
