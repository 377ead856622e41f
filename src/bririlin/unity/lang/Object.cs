namespace bririlin.unity.lang
{
	/// <summary>The framework's root object type.</summary>
	public class Object
	{
	}
}
