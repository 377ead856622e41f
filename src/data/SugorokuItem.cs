using ext.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A sugoroku card of sugorokuItem_, bought with medals: effect 0-5 fixes the roll to effect+1, 6/7 rolls 2/3 dice, 8 is special.
	/// </summary>
	public class SugorokuItem : BaseDataExt
	{
		public string name_;

		public XInt effect_ = new XInt(0, "SugorokuItemeffect_");

		public XInt price_ = new XInt(0, "SugorokuItemprice_");

		public int iconU_;

		public int iconV_;

		public int maxNum_;

		/// <summary>Row: id I, name S, effect I, price I, iconU I, iconV I, maxNum I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			effect_ = sa.GetInt();
			price_ = sa.GetInt();
			iconU_ = sa.GetInt();
			iconV_ = sa.GetInt();
			maxNum_ = sa.GetInt();
			NewGame();
		}

		public override string GetName()
		{
			return name_;
		}

		public override int GetMaxNum()
		{
			return maxNum_;
		}

		public override void DrawIcon(Graphics g, float x, float y)
		{
			// Cards share one icon sheet in resCom_ (seb 46); iconU_ and iconV_ pick a cell.
			int[] s = apdat_.resCom_.seb[46].GetSprite(0, 0);
			g.DrawImage(apdat_.resCom_.img[s[1]], x, y, iconU_ * s[4], iconV_ * s[5], s[4], s[5]);
		}
	}
}
