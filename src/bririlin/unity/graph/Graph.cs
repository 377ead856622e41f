namespace bririlin.unity.graph
{
	/// <summary>
	/// Curves for animation: easing between two values and quadratic Bezier points.
	/// </summary>
	public static class Graph
	{
		/// <summary>Fixed-point 1.0 of a Bezier progress.</summary>
		private const int ONE = 4096;

		/// <summary>
		/// The value at frame of frames going from start to end. ease is a percentage: 0 is linear,
		/// 100 a full ease-out (quick start, slow end), -100 a full ease-in. Frames past the end
		/// give end.
		/// </summary>
		public static int Easing(int start, int end, int frames, int frame, int ease)
		{
			if (frames <= 0 || frame >= frames)
			{
				return end;
			}
			if (frame <= 0)
			{
				return start;
			}
			double t = (double)frame / frames;
			t += ease / 100.0 * t * (1.0 - t);
			return start + (int)((end - start) * t);
		}

		/// <summary>
		/// The point at progress (0 to 4096) on the quadratic Bezier from (x0,y0) through control
		/// point (x1,y1) to (x2,y2); written into result (made when null) and returned.
		/// </summary>
		public static int[] Bezier(float x0, float y0, float x1, float y1, float x2, float y2, float progress, int[] result)
		{
			if (result == null)
			{
				result = new int[2];
			}
			float t = progress / ONE;
			float u = 1f - t;
			result[0] = (int)(u * u * x0 + 2f * u * t * x1 + t * t * x2);
			result[1] = (int)(u * u * y0 + 2f * u * t * y1 + t * t * y2);
			return result;
		}
	}
}
