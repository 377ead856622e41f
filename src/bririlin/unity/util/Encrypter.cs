namespace bririlin.unity.util
{
	/// <summary>
	/// Scrambles byte blocks in place by XOR with a key stream (the block key mixed with the
	/// application key set by SetEncryptionKey); Decode undoes Encode.
	/// </summary>
	public class Encrypter
	{
		private static byte[] appKey_ = new byte[0];

		private Encrypter()
		{
		}

		public static void SetEncryptionKey(byte[] key)
		{
			appKey_ = key == null ? new byte[0] : (byte[])key.Clone();
		}

		public static void Encode(byte[] data, sbyte[] key)
		{
			Xor(data, key);
		}

		public static void Decode(byte[] data, sbyte[] key)
		{
			Xor(data, key);
		}

		private static void Xor(byte[] data, sbyte[] key)
		{
			for (int i = 0; i < data.Length; i++) {
				byte k = (byte)i;
				if (key != null && key.Length > 0) {
					k ^= (byte)key[i % key.Length];
				}
				if (appKey_.Length > 0) {
					k ^= appKey_[i % appKey_.Length];
				}
				data[i] ^= k;
			}
		}
	}
}
