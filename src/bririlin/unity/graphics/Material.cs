using bririlin.unity.ui;

namespace bririlin.unity.graphics
{
	/// <summary>
	/// How a draw reaches the GPU: a Unity shader, the image it samples and its render queue
	/// (draw calls are grouped by these in the draw-call log).
	/// </summary>
	public class Material
	{
		private UnityEngine.Shader shader_;
		private Image image_;

		public Material (UnityEngine.Shader shader, Image image, int renderQueue)
		{
			this.shader_ = shader;
			this.image_ = image;
			this.RenderQueue = renderQueue;
		}

		public int RenderQueue { get; set; }

		public UnityEngine.Shader GetShader ()
		{
			return shader_;
		}

		/// <summary>The image drawn, null for plain colour.</summary>
		public Image GetImage ()
		{
			return image_;
		}
	}
}
