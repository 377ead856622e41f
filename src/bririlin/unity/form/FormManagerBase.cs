using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	/// <summary>
	/// The stack of forms: every frame Execute updates the top form and OnDraw draws every form
	/// from the bottom up (a form under others decides itself whether it shows).
	/// </summary>
	public class FormManagerBase
	{
		private readonly List<FormBase> forms_ = new List<FormBase> ();
		private int targetFps_ = 30;

		/// <summary>Puts form on top and runs its Init.</summary>
		public bool Push (FormBase form)
		{
			forms_.Add (form);
			form.alive_ = true;
			form.inited_ = true;
			return form.Init ();
		}

		/// <summary>Takes form off the stack (Finish); the form then on top is resumed.</summary>
		public bool Pop (FormBase form)
		{
			if (!forms_.Remove (form)) {
				return false;
			}
			form.alive_ = false;
			form.Finish ();
			FormBase top = GetTopForm ();
			if (top != null) {
				top.Resume ();
			}
			return true;
		}

		/// <summary>Takes the top form off the stack.</summary>
		public bool Pop ()
		{
			FormBase top = GetTopForm ();
			return top != null && Pop (top);
		}

		/// <summary>
		/// Makes form the only one on the stack; every other form is finished. With init the form
		/// starts anew (Init), otherwise a form already started is resumed as it was.
		/// </summary>
		public bool ChangeCurrentForm (FormBase form, bool init = true)
		{
			for (int i = forms_.Count - 1; i >= 0; i--) {
				FormBase f = forms_ [i];
				if (f != form) {
					f.alive_ = false;
					f.Finish ();
				}
			}
			forms_.Clear ();
			forms_.Add (form);
			form.alive_ = true;
			if (init || !form.inited_) {
				form.inited_ = true;
				return form.Init ();
			}
			return form.Resume ();
		}

		/// <summary>Finishes every form, top first, and empties the stack.</summary>
		public bool RemoveAllForms ()
		{
			while (forms_.Count > 0) {
				FormBase f = forms_ [forms_.Count - 1];
				forms_.RemoveAt (forms_.Count - 1);
				f.alive_ = false;
				f.Finish ();
			}
			return true;
		}

		/// <summary>One frame of the top form (its Update); false when there is no form.</summary>
		public bool Execute ()
		{
			FormBase top = GetTopForm ();
			if (top == null) {
				return false;
			}
			return top.Update ();
		}

		/// <summary>Draws every form, bottom first, on the canvas's graphics (reset for each).</summary>
		public void OnDraw ()
		{
			Graphics g = Canvas.GetInstance ().GetGraphics ();
			foreach (FormBase form in forms_.ToArray ()) {
				g.Reset ();
				form.Draw (g);
			}
		}

		/// <summary>Asks that every form is drawn again. Unity paints every frame anew and OnDraw
		/// draws all forms each time, so the request is always met.</summary>
		public void DrawAllForms ()
		{
		}

		public FormBase GetForm (int index)
		{
			return forms_ [index];
		}

		/// <summary>The place of form on the stack (0 is the bottom), -1 when it is not there.</summary>
		public int GetFormIndex (FormBase form)
		{
			return forms_.IndexOf (form);
		}

		public int GetFormsNum ()
		{
			return forms_.Count;
		}

		/// <summary>The form on top, null when the stack is empty.</summary>
		public FormBase GetTopForm ()
		{
			return forms_.Count == 0 ? null : forms_ [forms_.Count - 1];
		}

		public FormBase GetCurrentForm ()
		{
			return GetTopForm ();
		}

		/// <summary>The frame rate the forms ask for (the app hands it to the player).</summary>
		public void SetTargetFps (int fps)
		{
			targetFps_ = fps;
		}

		public int GetTargetFps ()
		{
			return targetFps_;
		}
	}
}
