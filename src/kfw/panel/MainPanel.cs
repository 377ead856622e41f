using bririlin.unity.panel;
using bririlin.unity.ui;

namespace kfw.panel
{
	/// <summary>
	/// A text-entry panel: a label, a text box and OK / cancel buttons. Show with a method starts
	/// it without blocking; the method gets the text on OK and null on cancel.
	/// </summary>
	public class MainPanel : FepPanel
	{
		public delegate void OnFinishMethod(string text);

		private Button ok_;
		private TextBox text_;
		private OnFinishMethod onFinishMethod_;
		private string result_;

		public MainPanel() :
			this(string.Empty, string.Empty, 14, TextBox.KANA, null)
		{
		}

		public MainPanel(string label, string defaultText, int maxLength) :
			this(label, defaultText, maxLength, TextBox.KANA, null)
		{
		}

		/// <param name="mode">TextBox input mode (NUMBER, ALPHA, KANA).</param>
		/// <param name="title">A title shown above the label, or null.</param>
		public MainPanel(string label, string defaultText, int maxLength, int mode, string title)
		{
			Label caption = new Label(label);
			if (title != null)
			{
				caption.text_ = bririlin.unity.util.Language.TranslateText(title, true) + "\n" + caption.text_;
			}
			Add(caption);
			text_ = new TextBox(defaultText ?? string.Empty, maxLength, 1, mode);
			text_.SetInputMode(mode);
			text_.SetMaxLength(maxLength);
			Add(text_);
			Add(ok_ = new Button("OK"));
			Add(new Button("キャンセル"));
		}

		/// <summary>Blocks until the panel closes; the text on OK, null on cancel.</summary>
		public virtual string Show(Canvas canvas)
		{
#pragma warning disable 618
			Show();
#pragma warning restore 618
			return result_;
		}

		public virtual void Show(Canvas canvas, OnFinishMethod onFinishMethod)
		{
			onFinishMethod_ = onFinishMethod;
			Start();
		}

		public override void ComponentAction(Component c, int type, int param)
		{
			result_ = c == ok_ ? text_.GetText() : null;
			if (onFinishMethod_ != null)
			{
				onFinishMethod_(result_);
			}
		}
	}
}
