namespace form
{
	/// <summary>The game's key bits for Canvas.CheckKeyPulse / CheckKeyRepeat.</summary>
	public static class MyCanvas
	{
		public const int UP = 1 << 17;
		public const int KEY_ENTER = 1 << 20;
	}
}
