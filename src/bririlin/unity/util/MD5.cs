/*
 * Returns the MD5 digest of a byte buffer as a hex string.
 */
using System.Text;
using System.Security.Cryptography;
using java.lang;
namespace bririlin.unity.util {
	public class MD5 {

		private MD5() {
		}

		/// <param name="buf">Buffer.</param>
		public static string GetValue(byte[] buf) {
			System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
			byte[] md5s = md5.ComputeHash(buf);
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < md5s.Length; i++) {
				// Each digest byte is padded to two digits, so 0x05 gives "05" and the 16 bytes
				// yield 32 characters.
				string hex = JInteger.ToHexString((0xff & md5s[i]));
				if (StringEx.Length(hex) == 1) {
					hex = "0" + hex;
				}
				sb.Append(hex);
			}
			return sb.ToString();
		}
	}
}
