/*
 * Holds one logged coin-count change (its type, counts before and after, time and parameters) as
 * secure values written and read in a fixed field order.
 */
using System;
using java.io;
using bririlin.unity.lang;
using bririlin.unity.util;
using Object = bririlin.unity.lang.Object;

namespace system.coin.ui {
	public class CoinLogRecord : ISerializable {
		
		public SecureInt
			Type = 0,
			Before = 0,
			After = 0;
		public SecureInt[] Params;
		public SecureLong
			Time = 0;
		
		public CoinLogRecord() {}
		
		/// <summary>
		/// Keep this order in step with Deserialize: three ints, a long, then an array.
		/// </summary>
		public void Serialize(OutputStream stream) {
			StreamUtil.WriteInt(stream, Type);
			StreamUtil.WriteInt(stream, Before);
			StreamUtil.WriteInt(stream, After);
			StreamUtil.WriteLong(stream, Time);
			
			StreamUtil.WriteArray(stream, null);
		}
		
		public void Deserialize(InputStream stream) {
			
			Type = StreamUtil.ReadInt(stream);
			Before = StreamUtil.ReadInt(stream);
			After = StreamUtil.ReadInt(stream);
			Time = StreamUtil.ReadLong(stream);
			
			Params = StreamUtil.ReadArray<SecureInt[]>(stream);
		}
	}
}
