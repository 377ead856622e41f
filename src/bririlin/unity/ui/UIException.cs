using bririlin.unity.util;

namespace bririlin.unity.ui {
	/// <summary>
	/// A failure of the display layer (image, offscreen); the status tells which.
	/// </summary>
	public class UIException : BririlinException {
		/// <summary>An image or offscreen of no area was asked for.</summary>
		public const int STATUS_ILLEGAL_SIZE = 1;

		private int status_;

		public UIException(int status, string message) : base(message) {
			this.status_ = status;
		}

		public int GetStatus() {
			return status_;
		}
	}
}
