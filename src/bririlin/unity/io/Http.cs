using System;
using System.Collections.Generic;
using System.Net.Http;

namespace bririlin.unity.io
{
	/// <summary>
	/// HTTP requests to the URL given: a GET, or a POST of the given bytes. The last failure is
	/// kept as an error code (the HTTP status, -1 when no answer came, 0 for none), text (the
	/// server's reason; none when no answer came) and URL.
	/// </summary>
	public class Http
	{
		private static readonly HttpClient client_ = new HttpClient();
		private static int errorCode_ = 0;
		private static string errorText_ = null;
		private static string errorUrl_ = null;

		private Http()
		{
		}

		/// <summary>
		/// The body of the answer. With <paramref name="check"/>, an answer whose status is not a
		/// success throws ConnectionException; without, its body is returned. A failed connection
		/// always throws.
		/// </summary>
		public static byte[] Connect(string url, byte[] post, bool check)
		{
			errorCode_ = 0;
			errorUrl_ = null;
			HttpResponseMessage res;
			try {
				if (post == null) {
					res = client_.GetAsync(url).GetAwaiter().GetResult();
				} else {
					res = client_.PostAsync(url, new ByteArrayContent(post)).GetAwaiter().GetResult();
				}
			} catch (Exception e) {
				SetError(-1, null, url);
				throw new ConnectionException(-1, e.Message);
			}
			byte[] body = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			if (!res.IsSuccessStatusCode) {
				SetError((int)res.StatusCode, res.ReasonPhrase, url);
				if (check) {
					throw new ConnectionException((int)res.StatusCode, res.ReasonPhrase);
				}
			}
			return body;
		}

		/// <summary>
		/// As Connect; with <paramref name="split"/>, the body is a run of blocks, each an int
		/// length (big-endian) and that many bytes, returned one per element.
		/// </summary>
		public static byte[][] Connect(string url, byte[] post, bool check, bool split)
		{
			byte[] body = Connect(url, post, check);
			if (!split) {
				return new byte[][] { body };
			}
			List<byte[]> list = new List<byte[]>();
			int pos = 0;
			while (pos + 4 <= body.Length) {
				int len = (body[pos] << 24) | (body[pos + 1] << 16) | (body[pos + 2] << 8) | body[pos + 3];
				pos += 4;
				byte[] b = new byte[len];
				Array.Copy(body, pos, b, 0, len);
				list.Add(b);
				pos += len;
			}
			return list.ToArray();
		}

		public static int GetErrorCode()
		{
			return errorCode_;
		}

		public static string GetErrorText()
		{
			return errorText_;
		}

		public static string GetErrorUrl()
		{
			return errorUrl_;
		}

		/// <summary>The error text, which is then cleared.</summary>
		public static string PopErrorText()
		{
			string text = errorText_;
			errorText_ = null;
			return text;
		}

		public static void SetErrorText(string text)
		{
			errorText_ = text;
		}

		private static void SetError(int code, string text, string url)
		{
			errorCode_ = code;
			errorText_ = text;
			errorUrl_ = url;
		}
	}
}
