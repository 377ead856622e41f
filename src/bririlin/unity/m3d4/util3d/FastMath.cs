namespace bririlin.unity.m3d4.util3d
{
	/// <summary>Math functions for the 3D helpers.</summary>
	public class FastMath
	{
		private FastMath()
		{
		}

		/// <summary>The sine of <paramref name="degree"/> degrees.</summary>
		public static float Sin(int degree)
		{
			return (float)System.Math.Sin(degree * System.Math.PI / 180.0);
		}

		public static float Sqrt(float v)
		{
			return (float)System.Math.Sqrt(v);
		}
	}
}
