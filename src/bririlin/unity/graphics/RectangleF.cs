namespace bririlin.unity.graphics
{
	/// <summary>A rectangle by its edges, in float pixels.</summary>
	public class RectangleF
	{
		public float left;
		public float top;
		public float right;
		public float bottom;

		public RectangleF (float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
