using ext.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// An item of itemList_: type 0 not usable, 1 material (eggs, smithing, creation), 2 used on a crew member
	/// (allType_ 0 HP, 1 SP, 2/3 events 10/11, 4 star up, 5 knowledge up), 3 birth job change, 4 whistle,
	/// 5 experience for the team.
	/// </summary>
	public class ItemData : BaseDataExt
	{
		public const int ALL_TYPE_STAR_UP = 4;

		public const int ALL_TYPE_KNOW_UP = 5;

		public string name_;

		public int sortID_;

		public int type_;

		public int iconU_;

		public int iconV_;

		public XInt shopLv_ = new XInt(0, "ItemDatashopLv_");

		public XInt shopPrice_ = new XInt(0, "ItemDatashopPrice_");

		public XInt allType_ = new XInt(0, "ItemDataallType_");

		public XInt allValue_ = new XInt(0, "ItemDataallValue_");

		/** Per parameter {min, max} added when used */
		public XInt[][] addParam_;

		public XInt effectLimit_ = new XInt(0, "ItemDataeffectLimit_");

		public int birthJobID_;

		/** -1 = not a smithing item; 0 = weapons, otherwise protectors */
		public int smithType_;

		public int smithValue_;

		/** Materials to create it: rows {itemID, num} */
		public XInt[][] changeScript_;

		public int difficulty_;

		public XInt[] eggColor_;

		public XInt eggHatchingTime_ = new XInt(0, "ItemDataeggHatchingTime_");

		public string explain_;

		/// <summary>
		/// Row: id I, name S, sortID I, type I, iconU I, iconV I, shopLv I, shopPrice I, allType I, allValue I,
		/// addParam DA, effectLimit I, birthJobID I, smithType I, smithValue I, changeScript DA, difficulty I,
		/// eggColor IA, eggHatchingTime I, explain S.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			sortID_ = sa.GetInt();
			type_ = sa.GetInt();
			iconU_ = sa.GetInt();
			iconV_ = sa.GetInt();
			shopLv_ = sa.GetInt();
			shopPrice_ = sa.GetInt();
			allType_ = sa.GetInt();
			allValue_ = sa.GetInt();
			addParam_ = XInt.ToArray(OrEmpty(sa.GetDoubleArray()), "ItemDataaddParam_");
			effectLimit_ = sa.GetInt();
			birthJobID_ = sa.GetInt();
			smithType_ = sa.GetInt();
			smithValue_ = sa.GetInt();
			changeScript_ = XInt.ToArray(OrEmpty(sa.GetDoubleArray()), "ItemDatachangeScript_");
			difficulty_ = sa.GetInt();
			eggColor_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "ItemDataeggColor_");
			eggHatchingTime_ = sa.GetInt();
			explain_ = sa.GetString();
			NewGame();
		}

		public override string GetName()
		{
			return name_;
		}

		/** Label put before an item's name in prize texts */
		public string GetTypeName()
		{
			return bririlin.unity.util.Language.TranslateText("アイテム", true);
		}

		public override void DrawIcon(Graphics g, float x, float y)
		{
			// Items share one icon sheet in resCom_; iconU_ and iconV_ pick a cell of s[4] by s[5] pixels.
			int[] s = apdat_.resCom_.seb[50].GetSprite(0, 0);
			g.DrawImage(apdat_.resCom_.img[s[1]], x, y, iconU_ * s[4], iconV_ * s[5], s[4], s[5]);
		}

		public int GetBuyPrice()
		{
			return shopPrice_;
		}

		public int GetSalePrice()
		{
			int price = shopPrice_ / 2;
			return 1 <= price ? price : 1;
		}

		/** Experience a use gives (a power-up item, type 1, used on a crew member) */
		public int GetAddExp()
		{
			return allValue_;
		}

		/** The most a crew member's added parameter may reach through this item */
		public int GetEffectLimitParam()
		{
			return effectLimit_;
		}

		public bool IsStarUp()
		{
			return allType_ == ALL_TYPE_STAR_UP;
		}

		public bool IsKnowUp()
		{
			return allType_ == ALL_TYPE_KNOW_UP;
		}

		/** The knowledge index raised; a negative allValue_ raises all of them */
		public int GetKnowUpType()
		{
			return allValue_;
		}

		public bool IsAllKnowUp()
		{
			return IsKnowUp() && allValue_ < 0;
		}

		public bool IsSmithItem()
		{
			return smithType_ != -1;
		}

		/** Whether every material of changeScript_ is owned in the needed number */
		public bool CheckCreate()
		{
			if (changeScript_.Length <= 0)
			{
				return false;
			}
			for (int i = 0; i < changeScript_.Length; i++)
			{
				if (apdat_.itemList_[changeScript_[i][0]].GetNum() < changeScript_[i][1])
				{
					return false;
				}
			}
			return true;
		}
	}
}
