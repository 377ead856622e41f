using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;

namespace data
{
	/// <summary>
	/// An item of the medal shop (medalList_): what it raises (type_) and how often it was bought.
	/// </summary>
	public class MedalItem : BaseData
	{
		public string name_;

		/** 6 item limit, 7/9 features, 8 command gauge, 10 force size, 11 analysis */
		public int type_;

		/** 1 = offered in the shop */
		public sbyte isListup_;

		/** Stamina rank from which it is offered */
		public XInt rankLimit_ = new XInt(0, "MedalItemrankLimit_");

		public int buyCount_;

		public sbyte new_;

		/// <summary>Row: id I, name S, type I, isListup B, rankLimit I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			type_ = sa.GetInt();
			isListup_ = sa.GetByte();
			rankLimit_ = sa.GetInt();
		}

		/** Whether the shop offers it now */
		public bool IsListUp()
		{
			if (isListup_ != 1)
			{
				return false;
			}
			return apdat_.player_ == null || rankLimit_ <= apdat_.player_.GetStaminaRank();
		}

		/** Offered and not yet looked at */
		public bool IsNew()
		{
			return IsListUp() && new_ == 0;
		}

		public override void NewGame()
		{
			buyCount_ = 0;
			new_ = 0;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, buyCount_);
			StreamUtil.WriteByte(os, new_);
		}

		public override void Load(InputStream var_is)
		{
			buyCount_ = StreamUtil.ReadInt(var_is);
			new_ = StreamUtil.ReadByte(var_is);
		}
	}
}
