/*
 * After 50 frames, wave 1 has bots and the HUD shows wave, energy and money.
 */
using Xunit;

public class StartTests : Scene
{
    [Fact]
    public void FirstWaveAndHudAfterFiftyFrames()
    {
        Do("run 50");
        Assert.NotEmpty(All<Bot>());
        Assert.Equal("Wave : 1", Text("Wave"));
        Assert.StartsWith("Energy : ", Text("Energy"));
        Assert.StartsWith("Money = ", Text("Money"));
    }
}
