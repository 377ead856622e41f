/*
 * Drives a native text-input panel built from one Label, one TextBox and two Buttons given to Add.
 * Start hands their texts, input mode and length limit to BririlinPlugin and records the panel as
 * Current. Update is then polled until the plugin reports it has finished. At that point the
 * entered text is written back into the TextBox, and the abstract ComponentAction receives the
 * chosen button. Show does the same in one blocking call. All four components must be added before
 * Start or Show, since each is read directly.
 */
using System;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;

namespace bririlin.unity.panel
{
	public abstract class FepPanel
	{
		public const int SOFT_KEY_1 = 0;
		public const int SOFT_KEY_2 = 1;
		public const int BUTTON_PRESSED = 1;
		public const int SELECTION_CHANGED = 2;
		public const int TEXT_CHANGED = 3;

		/// <summary>
		/// The panel whose Start ran and whose Update hasn't yet seen the plugin finish; null
		/// otherwise.
		/// </summary>
		private static FepPanel current_;

		private Label label_;
		private TextBox text_;
		private Button btn1_;
		private Button btn2_;
		private int delay_;
		
		public static FepPanel Current
		{
			get
			{
				return current_;
			}
		}

		public void SetLayoutManager(object obj) {}
		public void SetComponentListener(object obj) {}

		public void SetSoftLabel(int key, String text) {}

		public int GetWidth()
		{
			return 240;
		}

		public int GetHeight()
		{
			return 240;
		}

		/// <summary>
		/// The first Button added becomes btn1_ and every later one replaces btn2_. A later Label
		/// or TextBox replaces the earlier one.
		/// </summary>
		public void Add(Component component)
		{
			if (component is Label)
			{
				label_ = (Label)component;
			}
			if (component is TextBox)
			{
				text_ = (TextBox)component;
			}
			if (component is Button)
			{
				if (btn1_ == null)
				{
					btn1_ =(Button)component;
				}
				else
				{
					btn2_ = (Button)component;
				}
			}
		}

        [System.ObsoleteAttribute("dalviren.paenl.MainPanel.Show()を使用してください")]
		public void Show()
		{
			if (Config.PRINT)
			{
                Log.Info("入力パネルはiPhone対応に向けて処理をブロックさせず、dalviren.paenl.MainPanel.Show() の第二引数にイベントハンドラを指定する方式に書き換えてください。", null);
			}
			// A non-null result[0] selects the first button, otherwise the second; result[1] is
			// the entered text. Both buttons are reported with SOFT_KEY_1.
			String[] result = BririlinPlugin.ShowFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, text_.maxLength_);
			text_.text_ = result[1];
			if (result[0] != null)
			{
				ComponentAction(btn1_, BUTTON_PRESSED, SOFT_KEY_1);
			}
			else
			{
				ComponentAction(btn2_, BUTTON_PRESSED, SOFT_KEY_1);
			}
		}

		public void Start()
		{
			current_ = this;
			delay_ = 2;
			BririlinPlugin.StartFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, text_.maxLength_);
		}

		public void Start_iOS(int maxLen)
		{
			current_ = this;
			delay_ = 2;
			BririlinPlugin.StartFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, maxLen);
		}

		internal bool Update()
		{
			if (Config.UNITY_EDITOR)
			{
				// In the editor the first poll after Start is skipped. delay_ 2 drops to 1 and the
				// call returns false; the next call drops it to 0 and goes on to ask the plugin.
				if (--delay_ > 0)
				{
					return false;
				}
			}
			if (!BririlinPlugin.IsFepPanelFinish())
			{
				return false;
			}
			// Cleared before dispatching, so a ComponentAction that starts another panel isn't
			// overwritten afterwards.
			current_ = null;
			String[] result = BririlinPlugin.GetFepPanelResult();
			text_.text_ = result[1];
			if (result[0] != null)
			{
				ComponentAction(btn1_, BUTTON_PRESSED, SOFT_KEY_1);
			}
			else
			{
				ComponentAction(btn2_, BUTTON_PRESSED, SOFT_KEY_1);
			}

			return true;
		}

		public abstract void ComponentAction(Component c, int type, int param);

		public class Display
		{
			public static void SetCurrent(FepPanel panel)
			{
			}
			public static void SetCurrent(bririlin.unity.ui.Canvas canvas)
			{
			}
		}

		/// <summary>
		/// 文字列のピクセル換算長を算出する(半角1文字=ドット1、全角1文字=ドット2)
		/// </summary>
		protected int GetStringLength(String s)
		{
			int length = 0;
			for (int i = 0; i < StringEx.Length(s); ++i)
			{
				if (IsSimpleChara(StringEx.CharAt(s, i)))
				{
					length += 1;
				}
				else
				{
					length += 2;
				}
			}
			return length;
		}

		private bool IsSimpleChara(char c)
		{
			// Printable ASCII U+0020 to U+007E and the half-width forms U+FF61 to U+FF9F count as
			// one dot. E.g. A followed by a full-width あ gives 1 + 2 = 3.
			return ((c < '\u007f') && (c >= ' ')) || ((c > '\uff60') && (c < '\uffa0'));
		}
	}
}
