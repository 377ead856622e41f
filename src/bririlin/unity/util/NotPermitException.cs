/*
 * Exception for a missing device permission, carrying its PermissionType and a message for display
 * to the player.
 */
namespace bririlin.unity.util {
	//-----------------------------------------------------------------------------
	//	NotPermitException
	//-----------------------------------------------------------------------------
	public class NotPermitException : BririlinException {
		public enum PermissionType {
			Storage,
		}
		private PermissionType type_;

		public NotPermitException(PermissionType type, string message, string displayMessage, System.Exception exception) 
		: base(message, displayMessage, exception) {
			this.type_ = type;
		}

		/// <summary>
		/// Builds the display text itself: a fixed text for Storage or a general one for other
		/// types, passed through Language.LT, then "&lt;br&gt;" and the technical message.
		/// </summary>
		public NotPermitException(PermissionType type, string message, System.Exception exception) 
		: base(message, string.Empty, exception) {
			this.type_ = type;
			// ここは一律Jpで
			if (type == PermissionType.Storage) {
				displayMessage_ = "権限：ストレージを許可して起動し直してください。<br>※ゲームの保存に必要となります。";
			} else {
				displayMessage_ = "アプリの設定画面から「アプリの権限」をすべてオンにして再起動して下さい。";
			}
			displayMessage_ = Language.LT(displayMessage_) + "<br>" + message;
		}

		public PermissionType Type {
			get { return type_; }
		}

		/// <summary>
		/// Shows the wrapped exception's text when there is one, so logs show the original cause.
		/// </summary>
		public override string ToString() {
			if (InnerException != null) {
				return InnerException.ToString(); 
			}
			return base.ToString();
		}
	}
}
