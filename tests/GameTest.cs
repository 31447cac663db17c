using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: a fresh scene and save folder, driven by the start program's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Host m_host;
    protected string m_strDataPath;

    protected GameTest()
    {
        m_strDataPath = Path.Combine(Path.GetTempPath(), "mahjong-test-" + Guid.NewGuid().ToString("N"));
        GameDB.GetInstance().playingCategory = 0;
        GameDB.GetInstance().playingLevel = 0;
        m_host = new Host(1280, 720, m_strDataPath);
    }

    public void Dispose()
    {
        Directory.Delete(m_strDataPath, true);
    }

    /// <summary>
    /// Runs the commands; none may fail. Returns what the last one printed.
    /// </summary>
    protected string Run(params string[] lines)
    {
        string strOut = "";
        foreach (string line in lines)
        {
            strOut = m_host.Execute(line);
            Assert.False(strOut.StartsWith("error"), line + ": " + strOut);
        }
        return strOut;
    }

    /// <summary>
    /// Runs the start program as a process of its own on this test's save folder, the commands on
    /// its input; returns what it printed and its exit code.
    /// </summary>
    protected string RunProgram(string strOptions, out int nExitCode, params string[] lines)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "Start.dll --data " + m_strDataPath + " " + strOptions);
        info.WorkingDirectory = AppContext.BaseDirectory;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            process.StandardInput.Close();
            string strOut = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            nExitCode = process.ExitCode;
            return strOut;
        }
    }

    protected string Show()
    {
        return m_host.Execute("show");
    }

    protected object TopForm()
    {
        return FormManager.GetInstance().GetTopForm();
    }

    protected GameBoard Board()
    {
        return FormManager.GetInstance().GetComponentsInChildren<GameBoard>(false)[0];
    }

    /// <summary>
    /// From the title into a game of the first unplayed level, dealt and ready for touches.
    /// </summary>
    protected void StartGame()
    {
        Run("wait 2.5", "click QuickStart", "wait 6");
    }

    protected void Tap(MahjongTile tile)
    {
        Vector3 p = GameObject.Find("MainCamera").GetComponent<Camera>().WorldToScreenPoint(tile.transform.position);
        Run("tap " + p.x + " " + p.y);
    }

    /// <summary>
    /// A free pair of one type, as the board's own rule finds them.
    /// </summary>
    protected List<MahjongTile> FreePair()
    {
        List<MahjongTile> lst = new List<MahjongTile>();
        Board().GatherMatchingTiles(lst);
        foreach (MahjongTile a in lst)
        {
            foreach (MahjongTile b in lst)
            {
                if (a != b && a.tileType == b.tileType) return new List<MahjongTile> { a, b };
            }
        }
        return null;
    }

    /// <summary>
    /// Taps a free pair and waits for the match to end.
    /// </summary>
    protected void MatchPair()
    {
        List<MahjongTile> pair = FreePair();
        Tap(pair[0]);
        Tap(pair[1]);
        Run("wait 1.5");
    }

    /// <summary>
    /// Matches free pairs until the board is empty (waiting while the game matches a lone open tile
    /// itself), then waits for the result popup.
    /// </summary>
    protected void ClearBoard()
    {
        for (int i = 0; i < 40 && Board().m_lstTiles.Count > 0; i++)
        {
            List<MahjongTile> pair = FreePair();
            if (pair != null)
            {
                Tap(pair[0]);
                Tap(pair[1]);
            }
            Run("wait 1.5");
        }
        Assert.Empty(Board().m_lstTiles);
        Run("wait 4");
    }
}
