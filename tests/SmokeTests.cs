using Xunit;
public class SmokeTests
{
    [Fact]
    public void LevelLoads()
    {
        Play.EnterLevel(0);
        Assert.Contains("fox at (0, 0)", Play.Do("screen"));
    }
}
