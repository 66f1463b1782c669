using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start as a player would: a new process with its own PlayerPrefs file, commands on
/// standard input, and what it prints.
/// </summary>
static class Start
{
    public static string Play(string input, string args = "", string prefs = null)
    {
        prefs = prefs ?? Path.GetTempFileName();
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        psi.Environment["PLAYERPREFS"] = prefs;
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(input.Replace("/", "\n") + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    /// <summary>The status lines, one a command.</summary>
    public static string[] Statuses(string output)
    {
        return System.Array.FindAll(output.Split('\n'), l => l.StartsWith("[", StringComparison.Ordinal));
    }

    /// <summary>The status line printed after the last command.</summary>
    public static string Last(string output)
    {
        int i = output.LastIndexOf("\n[", StringComparison.Ordinal);
        return output.Substring(i + 1);
    }

    /// <summary>A new game through the first play's help, in control of the charge cannon.</summary>
    public const string NewGame = "wait 3/click Play/wait 1/click HelpCharge1Next/click HelpCharge2Close/wait 4";
}
