namespace BuildInfos
{
	/** BuildInformation. */
	public class BuildInfo
	{
		/** Date and Time of build timestamp. */
		public const System.String BUILD_TIMESTAMP = "__BUILD_TIMESTAMP__";
	}
}
