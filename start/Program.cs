// The start program: does the host's part for the engine stand-in: Main reads the options, builds the
// scene and feeds it the player's commands from standard input, one a line, until `quit` or the end.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string strData = Path.GetFullPath("save");
        int nWidth = 1280, nHeight = 720;
        for (int i = 0; i < args.Length; i += 2)
        {
            string strValue = (i + 1 < args.Length) ? args[i + 1] : null;
            if (args[i] == "--data" && strValue != null) strData = Path.GetFullPath(strValue);
            else if (args[i] == "--screen" && strValue != null)
            {
                string[] wh = strValue.Split('x');
                nWidth = int.Parse(wh[0]);
                nHeight = int.Parse(wh[1]);
            }
            else
            {
                Console.Error.WriteLine("usage: Start [--data DIR] [--screen WxH]");
                return 2;
            }
        }

        Host host = new Host(nWidth, nHeight, strData);
        Console.WriteLine("mahjong " + nWidth + "x" + nHeight + " data " + strData
            + " (commands: wait S, click NAME [N], set NAME VALUE, tap X Y, key back, pause, resume, show, quit)");
        string strLine;
        while (!host.quit && (strLine = Console.ReadLine()) != null)
        {
            string strOut;
            try
            {
                strOut = host.Execute(strLine);
            }
            catch (Exception e)
            {
                // As the engine does, a fault is reported and the program goes on.
                strOut = "error: " + e;
            }
            if (strOut != "") Console.WriteLine(strOut);
        }
        return 0;
    }
}
