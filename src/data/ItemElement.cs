using ext.util;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// An item element of itemElementList_ (a thing found, carried or stored), drawn from resItemElement_ by level.
	/// </summary>
	public class ItemElement : BaseData
	{
		public string name_;

		/** Image index in resItemElement_.img for each level */
		public int[] items_;

		/// <summary>Row: id I, name S, items IA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			items_ = OrEmpty(sa.GetIntArray());
		}

		public Image GetImg()
		{
			return GetImg(0);
		}

		public Image GetImg(int lv)
		{
			if (items_.Length <= 0)
			{
				return null;
			}
			if (lv < 0 || items_.Length <= lv)
			{
				lv = items_.Length - 1;
			}
			return apdat_.resItemElement_.img[items_[lv]];
		}

		public void Draw(Graphics g, float x, float y)
		{
			Draw(g, x, y, 0);
		}

		public void Draw(Graphics g, float x, float y, int lv)
		{
			Image img = GetImg(lv);
			if (img != null)
			{
				g.DrawImage(img, x, y);
			}
		}
	}
}
