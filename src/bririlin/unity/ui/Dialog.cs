namespace bririlin.unity.ui
{
	/// <summary>
	/// A system message box with a title, a text and buttons by type. Show writes it to Unity's
	/// log (the player has no native box) and answers with the type's default button: OK, or NO
	/// for a yes/no question.
	/// </summary>
	public class Dialog
	{
		public const int DIALOG_INFO = 0;
		public const int DIALOG_WARNING = 1;
		public const int DIALOG_ERROR = 2;
		public const int DIALOG_YESNO = 3;

		public const int BUTTON_OK = 1;
		public const int BUTTON_YES = 4;
		public const int BUTTON_NO = 8;

		private int type_;
		private string title_;
		private string text_ = string.Empty;

		public Dialog (int type, string title)
		{
			this.type_ = type;
			this.title_ = title;
		}

		public void SetText (string text)
		{
			text_ = text;
		}

		/// <summary>Shows the box and returns the button chosen.</summary>
		public int Show ()
		{
			UnityEngine.Debug.Log ("Dialog[" + title_ + "] " + text_);
			return type_ >= DIALOG_YESNO ? BUTTON_NO : BUTTON_OK;
		}
	}
}
