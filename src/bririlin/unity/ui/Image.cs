using UnityEngine;

namespace bririlin.unity.ui
{
	/// <summary>
	/// A picture of a given size, held in a Unity texture; a new one is blank (missing art is
	/// a blank image of the stated size).
	/// </summary>
	public class Image
	{
		/// <summary>How the image is scaled: Point keeps pixels sharp.</summary>
		public enum Filter
		{
			Point,
			Bilinear,
		}

		public enum Format
		{
			ARGB32,
		}

		private Texture2D texture_;
		private Offscreen offscreen_;

		/// <summary>A blank image of width by height pixels.</summary>
		public Image (int width, int height) : this (width, height, Format.ARGB32, Filter.Point)
		{
		}

		public Image (int width, int height, Format format, Filter filter)
		{
			if (width <= 0 || height <= 0) {
				throw new UIException (UIException.STATUS_ILLEGAL_SIZE, "image size " + width + "x" + height);
			}
			texture_ = new Texture2D (width, height, TextureFormat.ARGB32, false);
			texture_.filterMode = filter == Filter.Point ? FilterMode.Point : FilterMode.Bilinear;
		}

		internal Image (int width, int height, Format format, Filter filter, Offscreen offscreen) : this (width, height, format, filter)
		{
			offscreen_ = offscreen;
		}

		public int GetWidth ()
		{
			return texture_.width;
		}

		public int GetHeight ()
		{
			return texture_.height;
		}

		/// <summary>The name the image was loaded under (for logs and the frame record).</summary>
		public string GetName ()
		{
			return texture_.name;
		}

		public void SetName (string name)
		{
			texture_.name = name;
		}

		public Texture2D GetTexture ()
		{
			return texture_;
		}

		/// <summary>The offscreen that draws this image, null for a plain image.</summary>
		public Offscreen GetOffscreen ()
		{
			return offscreen_;
		}

		/// <summary>Frees the texture.</summary>
		public void Dispose ()
		{
			UnityEngine.Object.Destroy (texture_);
		}
	}
}
