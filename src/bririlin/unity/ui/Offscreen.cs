namespace bririlin.unity.ui
{
	/// <summary>
	/// An image that its owner draws: the layout method gives its size and kind, the render
	/// method draws it (after the static one, which draws the parts that do not change). It is
	/// drawn whenever its image is, so the record shows what it drew where the image shows.
	/// </summary>
	public class Offscreen
	{
		public delegate bool RenderMethod (Graphics g, Offscreen offscreen);

		public delegate void GetLayoutMethod (out int width, out int height, out Image.Format format, out Image.Filter filterMode);

		private RenderMethod render_;
		private RenderMethod staticRender_;
		private GetLayoutMethod layout_;
		private int layer_;
		private int scale_;
		private Image image_;

		/// <summary>layer and scale are kept as the owner gives them.</summary>
		public static Offscreen CreateOffscreen (RenderMethod render, RenderMethod staticRender, GetLayoutMethod layout, int layer, int scale)
		{
			Offscreen o = new Offscreen ();
			o.render_ = render;
			o.staticRender_ = staticRender;
			o.layout_ = layout;
			o.layer_ = layer;
			o.scale_ = scale;
			o.Layout ();
			return o;
		}

		/// <summary>The image, sized by the layout method.</summary>
		public Image Image {
			get {
				Layout ();
				return image_;
			}
		}

		private void Layout ()
		{
			int width, height;
			Image.Format format;
			Image.Filter filter;
			layout_ (out width, out height, out format, out filter);
			if (image_ == null || image_.GetWidth () != width || image_.GetHeight () != height) {
				if (image_ != null) {
					image_.Dispose ();
				}
				image_ = new Image (width, height, format, filter, this);
			}
		}

		/// <summary>Draws the static part and then the rest, with the image's (0, 0) at (x, y) scaled
		/// by (scaleX, scaleY), cut to the visible part (cx, cy, cw, ch).</summary>
		internal void Render (Graphics g, float x, float y, float scaleX, float scaleY, float cx, float cy, float cw, float ch)
		{
			g.Isolated (x, y, scaleX, scaleY, cx, cy, cw, ch, () => {
				if (staticRender_ != null) {
					staticRender_ (g, this);
				}
				if (render_ != null) {
					render_ (g, this);
				}
			});
		}

		public void Dispose ()
		{
			if (image_ != null) {
				image_.Dispose ();
			}
			image_ = null;
		}
	}
}
