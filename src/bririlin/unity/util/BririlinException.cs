namespace bririlin.unity.util {
	/// <summary>
	/// Base of the framework's exceptions: a technical message, a message for display to the
	/// player, and the exception that caused it.
	/// </summary>
	public class BririlinException : System.Exception {
		protected string displayMessage_;

		public BririlinException(string message) : this(message, string.Empty, null) {
		}

		public BririlinException(string message, string displayMessage, System.Exception exception)
		: base(message, exception) {
			this.displayMessage_ = displayMessage;
		}

		public string DisplayMessage {
			get { return displayMessage_; }
		}
	}
}
