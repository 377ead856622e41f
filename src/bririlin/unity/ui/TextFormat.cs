namespace bririlin.unity.ui
{
	/// <summary>
	/// How text in languages other than Japanese is laid out: "size,x,y,anchor", each part may be
	/// empty (kept as drawn); a signed x or y ("+2", "-4") moves the position, an unsigned one
	/// replaces it. "10,-4,+2" draws at size 10, 4 pixels left and 2 down.
	/// </summary>
	public class TextFormat
	{
		private int font_ = -1;
		private float x_;
		private bool xRelative_ = true;
		private float y_;
		private bool yRelative_ = true;
		private int anchor_ = -1;

		public static TextFormat Create (string format)
		{
			TextFormat lf = new TextFormat ();
			string[] parts = (format ?? "").Split (',');
			if (parts.Length > 0 && parts [0].Trim ().Length > 0) {
				lf.font_ = int.Parse (parts [0].Trim ());
			}
			if (parts.Length > 1) {
				Position (parts [1], ref lf.x_, ref lf.xRelative_);
			}
			if (parts.Length > 2) {
				Position (parts [2], ref lf.y_, ref lf.yRelative_);
			}
			if (parts.Length > 3 && parts [3].Trim ().Length > 0) {
				lf.anchor_ = int.Parse (parts [3].Trim ());
			}
			return lf;
		}

		private static void Position (string part, ref float value, ref bool relative)
		{
			part = part.Trim ();
			if (part.Length == 0) {
				return;
			}
			relative = part [0] == '+' || part [0] == '-';
			value = float.Parse (part, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The font size, -1 when the format keeps it.</summary>
		public int GetFont ()
		{
			return font_;
		}

		public float GetX (float x)
		{
			return xRelative_ ? x + x_ : x_;
		}

		public float GetY (float y)
		{
			return yRelative_ ? y + y_ : y_;
		}

		public int GetAnchor (int anchor)
		{
			return anchor_ == -1 ? anchor : anchor_;
		}
	}
}
