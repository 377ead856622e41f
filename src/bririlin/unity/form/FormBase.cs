using bririlin.unity.ui;

namespace bririlin.unity.form
{
	/// <summary>
	/// One screen of the game, kept on the form manager's stack. The manager runs Init when it is
	/// pushed, Update every frame while it is on top, Draw when it is drawn, Resume when the forms
	/// above it are gone and Finish when it leaves the stack.
	/// </summary>
	public class FormBase
	{
		private int id_;
		internal bool alive_;
		internal bool inited_;

		public FormBase () : this (0)
		{
		}

		public FormBase (int id)
		{
			this.id_ = id;
		}

		/// <summary>The kind of form (4 is a SubForm, 906 the restore form…).</summary>
		public int GetId ()
		{
			return id_;
		}

		/// <summary>Whether the form is on the manager's stack.</summary>
		public bool IsAlive ()
		{
			return alive_;
		}

		public virtual bool Init ()
		{
			return true;
		}

		/// <summary>One frame of the form while it is on top; true to go on.</summary>
		public virtual bool Update ()
		{
			return true;
		}

		public virtual bool Resume ()
		{
			return true;
		}

		public virtual bool Finish ()
		{
			return true;
		}

		public virtual void Draw (Graphics g)
		{
		}

		/// <summary>Hands a touch area's value (type in the high 16 bits) to the form.</summary>
		public virtual void SetTouchValue (int type, int value)
		{
		}

		/// <summary>The form's value for a touch area; -1 when the form keeps none.</summary>
		public virtual int GetTouchValue (int type, int index)
		{
			return -1;
		}

		/// <summary>Puts form on top of the current application's form stack.</summary>
		public bool Push (FormBase form)
		{
			return GetFormManager ().Push (form);
		}

		/// <summary>Takes this form off the stack.</summary>
		public bool Pop ()
		{
			return GetFormManager ().Pop (this);
		}

		private static FormManagerBase GetFormManager ()
		{
			return IApplication.GetCurrentApp ().GetFormManager ();
		}
	}
}
