/*
 * Runs the program as a separate process with a screen size option and an unknown command, then
 * checks the order of its output.
 */
using Xunit;

public class StartProgramTests : GameTest
{
    [Fact]
    public void StartProgramShowsTitleThenGameAndGoesOnAfterUnknownCommand()
    {
        int nExitCode;
        string strOut = RunProgram("--screen 800x600", out nExitCode, "wait 3", "show", "fly away", "click QuickStart", "wait 6", "show");
        Assert.Equal(0, nExitCode);

        int nTitle = strOut.IndexOf("forms TitleForm");
        int nError = strOut.IndexOf("error: unknown command fly");
        int nGame = strOut.IndexOf("forms GameForm");
        // The title dump must come first, then the error for the unknown command, then the game
        // dump; strOut is passed as the failure message.
        Assert.True(nTitle >= 0 && nError > nTitle && nGame > nError, strOut);
        Assert.Contains("QuickStart", strOut.Substring(nTitle, nError - nTitle));
        Assert.Contains("\ntile ", strOut.Substring(nGame));
    }
}
