/*
 * Static text for FepPanel. text_ is translated once in the constructor; SetText and SetLocation
 * do nothing, and the parameterless form starts empty. Size is fixed at 240 by 12.
 */
using System;
using bririlin.unity.native;
using bririlin.unity.util;

namespace bririlin.unity.panel
{
	public class Label : Component
	{
		public String text_;

		public Label()
		{
			text_ = String.Empty;
		}

		public Label(String text)
		{
			text_ = Language.TranslateText(text, true);
		}

		public int GetWidth()
		{
			return 240;
		}

		public int GetHeight()
		{
			return 12;
		}

		public void SetLocation(int x, int y)
		{
		}

		public void SetText(String text)
		{
		}
	}
}
