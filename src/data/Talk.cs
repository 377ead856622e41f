using ext.util;
using bririlin.unity.util;

namespace data
{
	/// <summary>
	/// A line of talk of talkList_, with the speaker it is shown with.
	/// </summary>
	public class Talk : BaseData
	{
		/** Name shown for the operator's lines (talk type 0) */
		public static string operatorName = Language.TranslateText("オペレーター", true);

		public string txt_;

		/** {char type, talk char}: the speaker used when a talk is made with char type -99; may be empty */
		public int[] charIndex_;

		/// <summary>Row: id I, txt S, charIndex IA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			txt_ = sa.GetString();
			charIndex_ = OrEmpty(sa.GetIntArray());
		}
	}
}
