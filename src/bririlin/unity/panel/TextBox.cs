/*
 * Holds the text, input mode and length limit that FepPanel passes to the input plugin; FepPanel
 * later overwrites the text with what was entered. SetLocation does nothing and size is fixed at
 * 240 by 12.
 */
using System;
using UnityEngine;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace bririlin.unity.panel
{
	public class TextBox : Component
	{
		public const int DISPLAY_ANY = (0 << 16);
		public const int DISPLAY_PASSWORD = 0;

		public const int NUMBER = 0;
		public const int ALPHA = 1;
		public const int KANA = 2;

		public String text_;
		public int columns_;
		public int mode_;

		/// <summary>
		/// Stays 0 until SetMaxLength is called.
		/// </summary>
		public int maxLength_;

		/// <summary>
		/// Backspace characters are removed from the initial text, rows is unused, and the mode
		/// argument is replaced by KANA. Only SetInputMode changes mode_ afterwards.
		/// </summary>
		public TextBox(String text, int columns, int rows, int mode)
		{
			text_ = StringUtil.Replace(text, "\b", String.Empty);
			columns_ = columns;
			mode_ = KANA; // 常にかな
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

		public void SetInputMode(int mode)
		{
			mode_ = mode;
		}

		public void SetMaxLength(int length)
		{
			maxLength_ = length;
		}

		public String GetText()
		{
			return text_;
		}
	}
}
