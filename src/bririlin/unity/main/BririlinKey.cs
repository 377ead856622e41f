namespace bririlin.unity.main
{
	/// <summary>
	/// Key bits for Canvas.CheckKeyPulse/CheckKeyRepeat: the cursor keys and enter as the game's
	/// forms test them (1 &lt;&lt; 16 … 1 &lt;&lt; 20), and the debug buttons.
	/// </summary>
	public class BririlinKey
	{
		public const int LEFT = 1 << 16;
		public const int UP = 1 << 17;
		public const int RIGHT = 1 << 18;
		public const int DOWN = 1 << 19;
		public const int ENTER = 1 << 20;
		public const int BT_UP = 1 << 23;
		public const int BT_DOWN = 1 << 24;
		public const int BT_A_1 = 1 << 25;
		public const int BT_A_2 = 1 << 26;
	}
}
