using Xunit;

public class SmokeTests : TestBase
{
	[Fact]
	public void J00_Smoke()
	{
		StartInTown();
		Assert.Equal("town", host.State);
		Assert.Equal("hero01", User.charData[0].id);
	}
}
