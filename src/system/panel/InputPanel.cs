namespace system.panel
{
	/// <summary>A text-entry panel with its own input mode and a title (see kfw.panel.MainPanel).</summary>
	public class InputPanel : kfw.panel.MainPanel
	{
		public InputPanel(string label, string defaultText, int maxLength, int mode, string title) :
			base(label, defaultText, maxLength, mode, title)
		{
		}
	}
}
