/*
 * Mutable 3D point or vector whose x_, y_ and z_ fields are public and are changed in place by Set
 * and Add.
 */
namespace bririlin.unity.m3d4.util3d
{
	/// <summary>A point or vector in 3D.</summary>
	public class Vector3D
	{
		public float x_;
		public float y_;
		public float z_;

		public Vector3D()
		{
		}

		public void Set(float x, float y, float z)
		{
			x_ = x;
			y_ = y;
			z_ = z;
		}

		/// <summary>
		/// Copies v's three components into this instance, so later changes to v do not reach it.
		/// </summary>
		public void Set(Vector3D v)
		{
			Set(v.x_, v.y_, v.z_);
		}

		public void Add(float x, float y, float z)
		{
			x_ += x;
			y_ += y;
			z_ += z;
		}

		public void Add(Vector3D v)
		{
			Add(v.x_, v.y_, v.z_);
		}

		public float GetX() { return x_; }
		public float GetY() { return y_; }
		public float GetZ() { return z_; }
		public void SetX(float x) { x_ = x; }
		public void SetZ(float z) { z_ = z; }
	}
}
