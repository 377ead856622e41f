namespace bririlin.unity.io
{
	/// <summary>A failed connection, with the HTTP status (-1 when no answer came).</summary>
	public class ConnectionException : System.IO.IOException
	{
		private readonly int status_;

		public ConnectionException(int status, string message) : base(message)
		{
			status_ = status;
		}

		public int GetStatus()
		{
			return status_;
		}
	}
}
