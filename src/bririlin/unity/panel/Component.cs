/*
 * Empty base class that lets FepPanel.Add accept labels, text boxes and buttons.
 */
namespace bririlin.unity.panel
{
	public class Component
	{
		public Component()
		{
		}
	}
}
