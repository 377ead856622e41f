using bririlin.unity.form;

namespace form
{
	/// <summary>
	/// The game's form stack: the one FormManagerBase that Main drives (Execute runs the top form
	/// each frame, OnDraw draws every form) and the forms push to and pop from.
	/// </summary>
	public class FormManager : FormManagerBase
	{
		static FormManager instance_ = null;

		/// <summary>Forms pushed against a form that is no longer on top, each with that form.</summary>
		readonly java.util.Vector waiting_ = new java.util.Vector();

		public static FormManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FormManager();
			}
			return instance_;
		}

		/// <summary>
		/// Pushes form against target, so that forms pushed against the same form show in the order
		/// they were pushed: on top when target is on top (or not on the stack), else once the forms
		/// above target are closed.
		/// </summary>
		public bool Push(FormBase target, FormBase form)
		{
			if (GetTopForm() == target || GetFormIndex(target) < 0)
			{
				return Push(form);
			}
			waiting_.AddElement(new FormBase[] { target, form });
			return true;
		}

		/// <summary>
		/// One frame of the top form, after pushing the next waiting form whose target is on top
		/// (waiting forms whose target has left the stack are dropped); while the game form is in the
		/// stack, the player's real-time clock runs too, whatever form is on top.
		/// </summary>
		public new bool Execute()
		{
			main.AppData at = main.AppData.GetInstance();
			if (at.frmGame_ != null && GetFormIndex(at.frmGame_) >= 0)
			{
				at.player_.RealTimeProcess();
			}
			for (int i = 0; i < waiting_.Size(); i++)
			{
				FormBase[] w = (FormBase[])waiting_.ElementAt(i);
				if (GetFormIndex(w[0]) < 0)
				{
					waiting_.RemoveElementAt(i--);
				}
				else if (GetTopForm() == w[0])
				{
					waiting_.RemoveElementAt(i);
					Push(w[1]);
					break;
				}
			}
			return base.Execute();
		}
	}
}
