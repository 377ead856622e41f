using UnityEngine;

namespace TapjoyUnity
{
    /// <summary>
    /// Inherit this class in your own class to listen for the messages Tapjoy SDK sends avoiding any Native &lt;-&gt; Unity binding.
    /// Simply inherit this class in your own and override methods you are interested in
    /// <see cref="TapjoyCallbacksSample"/> for an example
    /// </summary>
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        /// <summary>
        ///  Get Fyber User Id
        /// </summary>
        public override string GetFyberUserId()
        {
            // return your Fyber user id
            return string.Empty;
        }
    }
}
