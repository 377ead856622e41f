/*
 * Singleton adapter that gives the base Lobi manager its settings: global mode on and a score list
 * with one entry.
 */
using UnityEngine;

using bririlin.unity.io;
using bririlin.unity.util;
using ext.util;
using main;

namespace system.lobi {
	public class MyLobi : bririlin.unity.system.lobi.LobiManager {

		private static bool GLOBAL = true;

		private AppData apdat_;

		public static int CHAT_NUMBER_GENERAL;
		public static int RANKING_NUMBER_HIGHSCORE;

		private MyLobi() : base () {
			this.apdat_ = AppData.GetInstance();
		}

		/// <summary>
		/// Pairs the high-score ranking number with the app's current high score.
		/// </summary>
		protected override long[][] GetScoreList() {
			return new long[][] {new long[] { RANKING_NUMBER_HIGHSCORE, apdat_.GetHighScore() }};
		}

		public static MyLobi GetInstance() {
			if (instance_ == null) {
				instance_ = new MyLobi();
			}
			return (MyLobi)instance_;
		}

		protected override bool IsGlobal() {
			return GLOBAL;
		}
	}
}
