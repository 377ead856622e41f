using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.math
{
	/// <summary>Hit tests on the screen plane.</summary>
	public class BririlinMath
	{
		private BririlinMath()
		{
		}

		/// <summary>True when (x, y) lies in the rectangle at (rx, ry) of size rw by rh (right and bottom edges excluded).</summary>
		public static bool CheckHitPointRect(float x, float y, float rx, float ry, float rw, float rh)
		{
			return rx <= x && x < rx + rw && ry <= y && y < ry + rh;
		}

		/// <summary>True when point p lies in triangle a, b, c, all taken on the x-z plane (edges included).</summary>
		public static bool CheckHitPointTriangle(Vector3D p, Vector3D a, Vector3D b, Vector3D c)
		{
			float d1 = Cross(p, a, b);
			float d2 = Cross(p, b, c);
			float d3 = Cross(p, c, a);
			bool neg = d1 < 0 || d2 < 0 || d3 < 0;
			bool pos = d1 > 0 || d2 > 0 || d3 > 0;
			return !(neg && pos);
		}

		private static float Cross(Vector3D p, Vector3D a, Vector3D b)
		{
			return (p.x_ - b.x_) * (a.z_ - b.z_) - (a.x_ - b.x_) * (p.z_ - b.z_);
		}
	}
}
