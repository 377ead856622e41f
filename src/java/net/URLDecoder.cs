using System.Net;

namespace java.net
{
    /// <summary>
    /// java.net.URLDecoder.
    /// </summary>
    public static class URLDecoder
    {
        /// <summary>
        /// Undoes form encoding: '+' is a space and %XX sequences are UTF-8 bytes.
        /// </summary>
        public static string Decode(string s)
        {
            return WebUtility.UrlDecode(s);
        }
    }
}
