using System.IO;

namespace java.io
{
    /// <summary>
    /// A data output stream (java.io.DataOutputStream) over a .NET stream; the record store writes
    /// through it, and the values themselves are written big-endian by StreamUtil.
    /// </summary>
    public class DataOutputStream : OutputStream
    {
        public DataOutputStream(Stream stream)
        {
            Wrapped = stream;
        }
    }
}
