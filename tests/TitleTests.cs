/*
 * Checks the title screen after its opening wait, and the change of music when StartGame moves on
 * to the game.
 */
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void TitleOpensWithMusicAndMenuAndNoContinueWithoutSave()
    {
        Run("wait 2.5");
        string strShow = Show();
        Assert.StartsWith("forms TitleForm", strShow);
        Assert.Contains("sound BackgroundMusic", strShow);
        Assert.Contains("QuickStart", strShow);
        // Continue is expected to be absent on the title at the start of a test.
        Assert.DoesNotContain("Continue", strShow);
    }

    [Fact]
    public void TitleFadesToTheGameAndSwapsTheMusic()
    {
        StartGame();
        string strShow = Show();
        Assert.StartsWith("forms GameForm", strShow);
        Assert.Contains("tile ", strShow);
        Assert.Contains("sound GameMusic", strShow);
        // The title music must stop once the game music plays.
        Assert.DoesNotContain("sound BackgroundMusic", strShow);
    }
}
