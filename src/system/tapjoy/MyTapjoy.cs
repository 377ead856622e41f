using UnityEngine;
using system.tapjoy.ui;

namespace system.tapjoy
{
	/// <summary>
	/// This game's Tapjoy: the offer wall and the movie ad placements. The SDK key is the
	/// publisher's and is not part of the sources, so it is empty here (no offer connects).
	/// </summary>
	public class MyTapjoy : Tapjoy
	{
		public const string SDK_KEY = "";
		public const string OFFERWALL_PLACEMENT = "Offerwall";
		public const string MOVIE_PLACEMENT = "Movie";

		public MyTapjoy() : base(SDK_KEY, OFFERWALL_PLACEMENT, MOVIE_PLACEMENT)
		{
		}

		/// <summary>The one MyTapjoy, made on a game object of its own at the first call.</summary>
		public static new MyTapjoy GetInstance()
		{
			if (Tapjoy.instance_ == null)
			{
				GameObject go = new GameObject("MyTapjoy");
				Object.DontDestroyOnLoad(go);
				go.AddComponent<MyTapjoy>();
			}
			return (MyTapjoy)Tapjoy.instance_;
		}
	}
}
