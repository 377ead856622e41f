/*
 * Holds a translated soft-key label that FepPanel hands to the plugin. Size is fixed at 60 by 12,
 * and SetLocation and SetEnabled do nothing.
 */
using System;
using bririlin.unity.util;

namespace bririlin.unity.panel
{
	public class Button : Component
	{
		public String label_;

		public Button(String text)
		{
			label_ = Language.TranslateSoftLabel(Language.TranslateText(text, true));
		}

		public int GetWidth()
		{
			return 60;
		}

		public int GetHeight()
		{
			return 12;
		}

		public void SetLocation(int x, int y)
		{
		}

		public void SetEnabled(bool enable)
		{
		}
	}
}
