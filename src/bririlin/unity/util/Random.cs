namespace bririlin.unity.util
{
	/// <summary>The framework's random number generator.</summary>
	public class Random : java.util.JRandom
	{
	}
}
