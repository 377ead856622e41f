namespace bririlin.unity.util
{
	/// <summary>
	/// A 2D affine transform as Android's Matrix: values {scaleX, skewX, transX, skewY, scaleY,
	/// transY, 0, 0, 1}, so x' = scaleX·x + skewX·y + transX and y' = skewY·x + scaleY·y + transY.
	/// Post* applies a further step after the current one.
	/// </summary>
	public class Matrix
	{
		private readonly float[] v_ = { 1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f };

		public Matrix()
		{
		}

		/// <summary>A scale by (sx, sy) about the point (px, py).</summary>
		public static Matrix Scale(float sx, float sy, float px, float py)
		{
			Matrix m = new Matrix();
			m.PostScale(sx, sy, px, py);
			return m;
		}

		public void PostTranslate(float dx, float dy)
		{
			v_[2] += dx;
			v_[5] += dy;
		}

		/// <summary>Then scales by (sx, sy) about the point (px, py).</summary>
		public void PostScale(float sx, float sy, float px, float py)
		{
			v_[0] *= sx; v_[1] *= sx; v_[2] = (v_[2] - px) * sx + px;
			v_[3] *= sy; v_[4] *= sy; v_[5] = (v_[5] - py) * sy + py;
		}

		/// <summary>Copies the nine values into <paramref name="values"/>.</summary>
		public void GetValues(float[] values)
		{
			System.Array.Copy(v_, values, 9);
		}

		public void SetValues(float[] values)
		{
			System.Array.Copy(values, v_, 9);
		}
	}
}
