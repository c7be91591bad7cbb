using Xunit;

namespace Game.Tests
{
	public class EngineLoopTests
	{
		[Fact]
		public void Placeholder()
		{
			Assert.True(true);
		}
	}
}
