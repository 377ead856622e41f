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

		public static FormManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FormManager();
			}
			return instance_;
		}
	}
}
