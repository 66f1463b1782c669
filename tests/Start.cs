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
    public const string NewGame = "wait 3/click Play/wait 1/click HelpCharge1Next/click HelpCharge2Close/wait 3.1";

    const string AimUp = "/touch 800 500/wait 0.05/touch 800 700/wait 0.05/touch 800 760/wait 0.05/touch 750 800/wait 0.05/lift";
    const string Charge = "/down Fire/wait 1/up Fire/wait 0.5";
    const string Snipe = "/down Fire/up Fire/wait 0.6";

    /// <summary>The charge cannon's round: the first waves, then the blimp shot down; ends on the upgrade screen.</summary>
    public const string ChargeRound = "wait 3/click Play/wait 1/click HelpCharge1Next/click HelpCharge2Close/wait 26" + AimUp + Charge + Charge + Charge + Charge + Charge + "/wait 8";

    /// <summary>From the upgrade screen, a repair bought and the machine cannon's round won.</summary>
    public const string MachineRound = "/click BuyRepair/click Continue/wait 3/click HelpMachineClose/wait 22" + AimUp + "/down Fire/wait 6/up Fire/wait 6";

    /// <summary>From the upgrade screen, the first flying level flown.</summary>
    public const string Flying1 = "/click Continue/wait 3/wait 22/wait 3";

    /// <summary>From the upgrade screen, the sniper's round won.</summary>
    public const string SniperRound = "/click Continue/wait 3/click HelpSniper1Next/click HelpSniper2Close/wait 3/down Fire/up Fire/wait 26" + Snipe + Snipe + Snipe + Snipe + Snipe + "/wait 3" + Snipe + Snipe + Snipe + Snipe + Snipe + "/wait 8";

    /// <summary>From the sniper's upgrade screen, the second and third flying levels flown.</summary>
    public const string Flying23 = "/click Continue/wait 3/wait 25/click Continue/wait 3/wait 25";
}
