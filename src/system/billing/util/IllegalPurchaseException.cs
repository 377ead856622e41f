namespace system.billing.util
{
	/// <summary>Thrown when the server refuses a purchase as not genuine; StoreBase sets its receipt aside.</summary>
	public class IllegalPurchaseException : System.Exception
	{
		public IllegalPurchaseException()
		{
		}

		public IllegalPurchaseException(string message) : base(message)
		{
		}
	}
}
