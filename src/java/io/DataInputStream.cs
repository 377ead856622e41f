using System;
using System.Net;
using System.Text;
using System.IO;

namespace java.io
{
    /// <summary>
    /// This class implements some big endian operations on a type mapped input stream
    /// </summary>
    public class DataInputStream : InputStream, IDisposable
    {
        private BinaryReader br_;
        public DataInputStream(InputStream stream)
        {
            Wrapped = stream;
            br_ = new BinaryReader(stream);
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadBoolean"/>
        /// </summary>
        /// <returns></returns>
        public bool ReadBoolean()
        {
            return br_.ReadBoolean();
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadSByte"/>
        /// </summary>
        /// <returns></returns>
        public sbyte ReadByte()
        {
            return br_.ReadSByte();
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadByte"/>
        /// </summary>
        /// <returns></returns>
        public byte ReadUnsignedByte()
        {
            return br_.ReadByte();
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadInt16"/>
        /// </summary>
        /// <returns></returns>
        public char ReadChar()
        {
            return (char)IPAddress.NetworkToHostOrder(br_.ReadInt16());
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadInt16"/>
        /// </summary>
        /// <returns></returns>
        public short ReadShort()
        {
            return IPAddress.NetworkToHostOrder(br_.ReadInt16());
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadInt16"/>
        /// </summary>
        /// <returns></returns>
        public int ReadUnsignedShort()
        {
            // Casting to ushort stops high values from coming out negative. For example, the bytes
            // FF FE give 65534, not -2.
            return (ushort) IPAddress.NetworkToHostOrder(br_.ReadInt16());
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadInt32"/>
        /// </summary>
        /// <returns></returns>
        public int ReadInt()
        {
            return IPAddress.NetworkToHostOrder(br_.ReadInt32());
        }

        /// <summary>
        /// 常にリトルエンディアンで読み込む
        /// </summary>
        /// <returns></returns>
        public int ReadIntLE()
        {
            // Does not swap bytes, so the value is taken as it is in the stream.
            return br_.ReadInt32();
        }

        /// <summary>
        /// See <see cref=" BinaryReader.ReadInt64"/>
        /// </summary>
        /// <returns></returns>
        public long ReadLong()
        {
            return IPAddress.NetworkToHostOrder(br_.ReadInt64());
        }

        /// <summary>
        /// Converts four bytes read on big endian to float value
        /// </summary>
        /// <returns></returns>
        public float ReadFloat()
        {
            var local = new byte[4];
            // Keeps reading until all 4 bytes have arrived.
            ReadExactly(local, 0, local.Length);
            if(BitConverter.IsLittleEndian)
            {
                Reverse(local);
            }
            return BitConverter.ToSingle(local, 0);
        }

        /// <summary>
        /// Converts eight bytes read on big endian to double value
        /// </summary>
        /// <returns></returns>
        public double ReadDouble()
        {
            var local = new byte[8];
            ReadExactly(local, 0, local.Length);
            if (BitConverter.IsLittleEndian)
            {
                Reverse(local);
            }
            return BitConverter.ToDouble(local, 0);
        }

        /// <summary>
        /// Reads UTF8 stream prefixed with length
        /// </summary>
        /// <returns>UTF8 string</returns>
        public string ReadUTF()
        {
            // A 2-byte big-endian length prefix, then that many UTF-8 bytes. The maximum is 65535
            // bytes.
            var len = ReadUnsignedShort();
            var buffer = new byte[len];
            ReadExactly(buffer, 0, buffer.Length);
            // When the config flag is set, the decoded text goes through translation before it is
            // returned.
            if (bririlin.common.cfg.Config.SAVEDATA_LOCALIZE) {
                return bririlin.unity.util.StreamUtil.ReadTranslate(Encoding.UTF8.GetString(buffer));
            } else {
                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        ///  Consumes <paramref name="n"/> bytes
        /// </summary>
        /// <param name="n">Bytes to skip</param>
        /// <returns>Number of bytes skipped</returns>
        public int SkipBytes(int n)
        {
            return (int) Skip(n);
        }

        /// <summary>
        ///  Read bytes from stream into buffer until buffer is full(i.e. fills whole array <paramref name="b"/>)
        /// </summary>
        /// <param name="b">Buffer</param>
        public void ReadFully(byte[] b)
        {
            // Keeps reading until the whole buffer is filled.
            ReadExactly(b, 0, b.Length);
        }

        /// <summary>
        /// Read bytes from stream starting from <paramref name="off"/> until <paramref name="len"/> bytes
        /// have been read
        /// </summary>
        /// <param name="b">Buffer</param>
        /// <param name="off">buffer offset</param>
        /// <param name="len">bytes to read</param>
        public void ReadFully(byte[] b, int off, int len)
        {
            ReadExactly(b, off, len);
        }

        private void ReadExactly(byte[] b, int off, int len)
        {
            while (len > 0)
            {
                int n = br_.Read(b, off, len);
                if (n <= 0)
                    throw new EndOfStreamException();
                off += n;
                len -= n;
            }
        }

        /// <summary>
        /// Closes this stream
        /// </summary>
        public override void Close()
        {
          if(br_!=null)
            br_.Close();
          // Set to null after closing so a second Close does not close the reader again.
          br_ = null;
          base.Close();
        }

        /// <summary>
        /// Reverses order of elements in array
        /// </summary>
        /// <param name="data">Array to reverse</param>
        protected void Reverse(byte[] data)
        {
            // Swaps the mirrored pairs in place. For a length of 4, it swaps indexes 1 and 2, then
            // 0 and 3.
            for (int i = data.Length/2 - 1;  i >= 0 ; i--)
            {
                var tmp = data[i];
                data[i] = data[data.Length - i - 1];
                data[data.Length - i - 1] = tmp;
            }
        }
    }
}
