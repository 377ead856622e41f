/*
 * Key-input text panel that forwards everything to the kfw base panel; its label constructors pass
 * 14 as the base's third argument unless maxLength is given, then 2 and null.
 */
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form.panel
{
	// キー入力用テキスト枠。→origin:kfw.panel.MainPanel
	public class MainPanel : kfw.panel.MainPanel
    {
        public MainPanel() : 
            base()
        {
        }
		
		public MainPanel(string label, string defaultText) : 
			base(label, defaultText, 14, 2, null)
		{
		}
		
		public MainPanel(string label, string defaultText, int maxLength) :
			base(label, defaultText, maxLength, 2, null)
		{
		}

		public override string Show(Canvas canvas)
		{
			return base.Show(canvas);
		}

		public override void Show(Canvas canvas, OnFinishMethod onFinishMethod)
		{
			base.Show(canvas, onFinishMethod);
		}
	}
}
