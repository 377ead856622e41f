using UnityEngine;

namespace main
{
	/// <summary>
	/// The script that Unity attaches to the scene's object: creates main.Main and drives it, OnCreate
	/// once, then each frame its update and draw, suspend and resume on focus changes, destroy at the end.
	/// </summary>
	public class MainBehaviour : MonoBehaviour
	{
		Main app_;

		void Start ()
		{
			app_ = new Main ();
			app_.Create (this);
		}

		void Update ()
		{
			if (!app_.IsTerminated ()) {
				app_.Update ();
			}
		}

		void OnGUI ()
		{
			app_.Draw ();
		}

		void OnApplicationFocus (bool focus)
		{
			if (app_ == null) {
				return;
			}
			if (focus) {
				app_.Resume ();
			} else {
				app_.Suspend ();
			}
		}

		void OnApplicationQuit ()
		{
			if (app_ != null) {
				app_.Destroy ();
			}
		}
	}
}
