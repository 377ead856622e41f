using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using bririlin.unity.form;

namespace bririlin.unity.ui
{
	/// <summary>
	/// The application: one per game, made current by Init. A MonoBehaviour drives it: Create once,
	/// then every frame Update and Draw, Suspend/Resume on focus changes and Destroy at the end; it
	/// runs the app's OnCreate/OnUpdate/OnDraw/OnSuspend/OnResume/OnDestroy from them.
	/// </summary>
	public abstract class IApplication
	{
		/// <summary>A call to run on the UI (Unity main) thread; its result is handed back.</summary>
		public delegate object UIMethod ();

		private static IApplication current_;

		private MonoBehaviour behaviour_;
		private Thread uiThread_;
		private readonly List<IEnumerator> pendingCoroutines_ = new List<IEnumerator> ();
		private readonly Queue<UiCall> uiCalls_ = new Queue<UiCall> ();
		private int[] viewport_ = new int[] { 240, 240 };
		private int orientation_;
		private float resolutionScaleRatio_ = 100f;
		private bool suspended_;
		private bool terminated_;
		private Dictionary<string, string> properties_;

		private sealed class UiCall
		{
			public UIMethod method_;
			public object result_;
			public Exception error_;
			public readonly ManualResetEvent done_ = new ManualResetEvent (false);
		}

		/// <summary>Makes app the current application; the calling thread is the UI thread.</summary>
		protected static void Init (IApplication app)
		{
			current_ = app;
			app.uiThread_ = Thread.CurrentThread;
		}

		public static IApplication GetCurrentApp ()
		{
			return current_;
		}

		protected virtual void OnCreate ()
		{
		}

		protected virtual void OnUpdate ()
		{
		}

		protected virtual void OnDraw ()
		{
		}

		protected virtual void OnResume ()
		{
		}

		protected virtual void OnSuspend ()
		{
		}

		protected virtual void OnDestroy ()
		{
		}

		public abstract FormManagerBase GetFormManager ();

		#region Entry points for the driving MonoBehaviour

		/// <summary>Starts the app on behaviour (which runs its coroutines): OnCreate.</summary>
		public void Create (MonoBehaviour behaviour)
		{
			behaviour_ = behaviour;
			uiThread_ = Thread.CurrentThread;
			OnCreate ();
			foreach (IEnumerator routine in pendingCoroutines_) {
				behaviour_.StartCoroutine (routine);
			}
			pendingCoroutines_.Clear ();
		}

		/// <summary>One frame's update: the calls queued for the UI thread, the input, OnUpdate.</summary>
		public void Update ()
		{
			RunUiCalls ();
			if (terminated_ || suspended_) {
				return;
			}
			Canvas.GetInstance ().UpdateInput ();
			OnUpdate ();
		}

		/// <summary>One frame's drawing, when this app is the canvas's current display: the
		/// background, OnDraw (in the game view), then the canvas's surfaces.</summary>
		public void Draw ()
		{
			Canvas c = Canvas.GetInstance ();
			if (terminated_ || suspended_ || c.GetDisplayCurrent () != this) {
				return;
			}
			c.BeginPaint ();
			OnDraw ();
			c.EndPaint ();
		}

		public void Suspend ()
		{
			if (!suspended_ && !terminated_) {
				suspended_ = true;
				OnSuspend ();
			}
		}

		public void Resume ()
		{
			if (suspended_ && !terminated_) {
				suspended_ = false;
				OnResume ();
			}
		}

		/// <summary>The app's end (Unity's quit): a save under way is written first, then OnDestroy.</summary>
		public void Destroy ()
		{
			RunUiCalls ();
			SaveRecorder.WaitForSaves ();
			OnDestroy ();
			terminated_ = true;
		}

		/// <summary>Whether Terminate was called (the driver stops the app then).</summary>
		public bool IsTerminated ()
		{
			return terminated_;
		}

		#endregion

		/// <summary>Ends the app: no more updates or drawing, and the player is asked to quit.</summary>
		public void Terminate ()
		{
			terminated_ = true;
			Application.Quit ();
		}

		/// <summary>The size (in game pixels) that every form is laid out on.</summary>
		public void SetViewport (int width, int height)
		{
			viewport_ = new int[] { width, height };
		}

		public int[] GetViewport ()
		{
			return viewport_;
		}

		/// <summary>The screen width in pixels.</summary>
		public int GetWidth ()
		{
			return Screen.width;
		}

		public int GetHeight ()
		{
			return Screen.height;
		}

		/// <summary>
		/// Screen pixels per game pixel, in percent: with width true the viewport's width alone is
		/// fitted to the screen; otherwise the whole viewport. A 1080-wide screen and a 240 viewport
		/// give 450.
		/// </summary>
		public double GetScaleRatio (bool width)
		{
			double w = GetWidth () * 100.0 / viewport_ [0];
			if (width) {
				return w;
			}
			double h = GetHeight () * 100.0 / viewport_ [1];
			return Math.Min (w, h);
		}

		/// <summary>The resolution the game renders at, in percent of the screen's (a debug
		/// setting; drawing positions stay in screen pixels).</summary>
		public float GetResolutionScaleRatio ()
		{
			return resolutionScaleRatio_;
		}

		public void SetResolutionScaleRatio (float ratio)
		{
			resolutionScaleRatio_ = ratio;
		}

		/// <summary>The resolution ratio for half the screen's pixels across.</summary>
		public float GetHalfResolutionScaleRatio ()
		{
			return 50f;
		}

		/// <summary>Whether the device is held sideways to its natural orientation; never here.</summary>
		public bool IsSide ()
		{
			return false;
		}

		/// <summary>The fixed screen orientation, 0 to 3 quarter turns.</summary>
		public int GetOrientation ()
		{
			return orientation_;
		}

		public void SetOrientation (int orientation)
		{
			orientation_ = orientation & 3;
		}

		/// <summary>Back to the natural orientation.</summary>
		public void ResetOrientation ()
		{
			orientation_ = 0;
		}

		/// <summary>
		/// An application property (as in a MIDlet descriptor), read from app.properties
		/// ("key: value" lines) in the shipped data; null when not set.
		/// </summary>
		public string GetProperty (string key)
		{
			if (properties_ == null) {
				properties_ = new Dictionary<string, string> ();
				string path = Path.Combine (Application.streamingAssetsPath, "app.properties");
				if (File.Exists (path)) {
					foreach (string line in File.ReadAllLines (path)) {
						int colon = line.IndexOf (':');
						if (colon > 0) {
							properties_ [line.Substring (0, colon).Trim ()] = line.Substring (colon + 1).Trim ();
						}
					}
				}
			}
			string value;
			return properties_.TryGetValue (key, out value) ? value : null;
		}

		/// <summary>The folder for the app's own files (saves, record stores).</summary>
		public string GetDataPath ()
		{
			return Application.persistentDataPath;
		}

		public string GetPackageName ()
		{
			return Application.identifier;
		}

		/// <summary>Whether the calling thread is the UI thread.</summary>
		public bool CheckUiThread ()
		{
			return uiThread_ == null || Thread.CurrentThread == uiThread_;
		}

		/// <summary>
		/// Runs method on the UI thread: at once when called there, otherwise at the start of the
		/// next frame. With wait the caller waits for it and gets its result (else null).
		/// </summary>
		public object RunOnUiThread (UIMethod method, bool wait)
		{
			if (CheckUiThread ()) {
				return method ();
			}
			UiCall call = new UiCall ();
			call.method_ = method;
			lock (uiCalls_) {
				uiCalls_.Enqueue (call);
			}
			if (!wait) {
				return null;
			}
			call.done_.WaitOne ();
			if (call.error_ != null) {
				throw call.error_;
			}
			return call.result_;
		}

		public object RunOnUiThread (ThreadStart method, bool wait)
		{
			return RunOnUiThread (() => {
				method ();
				return null;
			}, wait);
		}

		private void RunUiCalls ()
		{
			while (true) {
				UiCall call;
				lock (uiCalls_) {
					if (uiCalls_.Count == 0) {
						return;
					}
					call = uiCalls_.Dequeue ();
				}
				try {
					call.result_ = call.method_ ();
				} catch (Exception e) {
					call.error_ = e;
				}
				call.done_.Set ();
			}
		}

		/// <summary>Runs routine as a Unity coroutine on the driving MonoBehaviour (from Create on).</summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (behaviour_ == null) {
				pendingCoroutines_.Add (routine);
				return null;
			}
			return behaviour_.StartCoroutine (routine);
		}
	}
}
