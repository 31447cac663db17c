/*
 * Checks that options changed from the in-game menu take effect and persist. Each RunProgram call
 * is a separate run whose output must contain no error text. The second run reopens the options
 * and expects the first run's values. The tile set is then checked within the test's own session.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class OptionTests : GameTest
{
    string RunProgram(params string[] lines)
    {
        int nExitCode;
        // The exit code is not checked, and an empty argument string starts the program with no
        // options.
        string strOut = RunProgram("", out nExitCode, lines);
        Assert.DoesNotContain("error", strOut);
        return strOut;
    }

    [Fact]
    public void OptionsApplyAndStaySetAfterRestart()
    {
        string strOut = RunProgram(OpenOptionsThen("set BGM 0.3", "set EFM 0.4", "set Brightness 0.2", "click Highlight",
            "click AutoZoomIn", "click AutoReshuffle", "click ShowGage", "set Language 1",
            "click Background2", "click Tile3", "click Back", "wait 1", "show"));
        // The music follows the slider at once; the background and the gauge reach the game behind.
        Assert.Contains("sound GameMusic volume 0.3", strOut);
        // Cuts the output at the last game form dump, the one taken after Back closes the options.
        string strGame = strOut.Substring(strOut.LastIndexOf("forms GameForm"));
        Assert.Contains("Background sprite Background2", strGame);
        Assert.DoesNotContain("StarGage", strGame);

        strOut = RunProgram(OpenOptionsThen("show"));
        foreach (string strExpected in new[] { "BGM value 0.3", "EFM value 0.4", "Brightness value 0.2",
            "Highlight sprite toggle on", "AutoZoomIn sprite toggle off", "AutoReshuffle sprite toggle off",
            "ShowGage sprite toggle off", "Language sprite dropdown value 1",
            "Tile3 sprite toggle on", "sound GameMusic volume 0.3" })
        {
            Assert.Contains(strExpected, strOut);
        }
        // The \s+ gaps let the background item's name, preview and toggle sit on separate lines of
        // the dump.
        Assert.Matches(new Regex(@"Background2\s+Preview sprite backgroundPreview2\s+Select sprite toggle on"), strOut);

        // Back to the random tile set: the tiles take the set drawn for the board.
        Run(OpenOptionsThen("click Tile2", "click Back", "wait 1"));
        // With the random index fixed at 1, the first tile is expected to use the Tile1 texture.
        GameOption.GetInstance().randomTileIndex = 1;
        Run("click Option", "wait 1", "click TileRandom", "click Back", "wait 1");
        Assert.Equal("Tile1", FormManager.GetInstance().GetComponentsInChildren<MahjongTile>(false)[0].compSpriteRenderer.sprite.texture.name);
    }

    static string[] OpenOptionsThen(params string[] lines)
    {
        // The shared prefix goes from the title to the options screen of a freshly started game.
        return new[] { "wait 2.5", "click QuickStart", "wait 6", "click Menu", "wait 1", "click Option", "wait 1" }.Concat(lines).ToArray();
    }
}
