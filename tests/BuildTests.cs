using Xunit;

namespace Tests
{
	public class BuildTests
	{
		[Fact]
		public void BuildInfoKeepsItsPlaceholder ()
		{
			Assert.Equal ("__BUILD_TIMESTAMP__", BuildInfos.BuildInfo.BUILD_TIMESTAMP);
		}
	}
}
