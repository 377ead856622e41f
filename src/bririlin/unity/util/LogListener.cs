namespace bririlin.unity.util
{
	/// <summary>Receives the error lines that Log reports.</summary>
	public interface LogListener
	{
		void OnRecvLog(string text);
	}
}
