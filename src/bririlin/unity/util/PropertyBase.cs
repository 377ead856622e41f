namespace bririlin.unity.util {
	/// <summary>
	/// Type ids are also the write order. TYPE_END is the block count.
	/// </summary>
	public abstract class PropertyBase {
		public const int TYPE_PRO = 0;
		public const int TYPE_INT = 1;
		public const int TYPE_LNG = 2;
		public const int TYPE_STR = 3;
		///	<summary>bin</summary> 
		public const int TYPE_BIN = 4;
		private const int TYPE_END = 5;

		public byte[][] bins;
		/// <summary>
		/// A running byte offset used while serializing. It is reset at the start of each
		/// ToByteArray call.
		/// </summary>
		public int doArrayIndex = 0;
		public bool isSaveSplit;
        public abstract byte[] ToByteArray();
		/// <summary>
		/// Converts to property.
		/// </summary>
		/// <returns>The property.</returns>
		public abstract Property ToProperty();
		/// <summary>
		/// Gets the type number.
		/// </summary>
		/// <returns>The type number.</returns>
		public int GetTypeNum() {
			return TYPE_END;
		}
		/// <summary>
		/// Gets the type tag.
		/// </summary>
		/// <returns>The type tag.</returns>
		/// <param name="type">Type.</param>
		public string GetTypeTag(int type) {
			if (type == TYPE_PRO) {
				return "pro";
			}
			if (type == TYPE_INT) {
				return "int";
			}
			if (type == TYPE_LNG) {
				return "lng";
			}
			if (type == TYPE_STR) {
				return "str";
			}
			if (type == TYPE_BIN) {
				return "bin";
			}
			return null;
		}
    }
}
