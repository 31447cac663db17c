using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartProgramTests
{
    [Fact]
    public void StartProgramShowsTitleThenGameAndGoesOnAfterUnknownCommand()
    {
        string strData = Path.Combine(Path.GetTempPath(), "mahjong-start-" + Guid.NewGuid().ToString("N"));
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "Start.dll --data " + strData + " --screen 800x600");
        info.WorkingDirectory = AppContext.BaseDirectory;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write("wait 3\nshow\nfly away\nclick QuickStart\nwait 6\nshow\nquit\n");
            process.StandardInput.Close();
            string strOut = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);

            int nTitle = strOut.IndexOf("forms TitleForm");
            int nError = strOut.IndexOf("error: unknown command fly");
            int nGame = strOut.IndexOf("forms GameForm");
            Assert.True(nTitle >= 0 && nError > nTitle && nGame > nError, strOut);
            Assert.Contains("QuickStart", strOut.Substring(nTitle, nError - nTitle));
            Assert.Contains("\ntile ", strOut.Substring(nGame));
        }
        Directory.Delete(strData, true);
    }
}
