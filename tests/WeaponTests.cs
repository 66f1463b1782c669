/*
 * Plays scripted rounds of the machine and sniper cannons, the zoom button and a shot power-up,
 * and checks the status lines. The sniper and zoom scripts chain three recorded rounds to reach
 * the sniper level. Fired reads the shots-fired count from a status line.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The machine and sniper cannons, iron sights and power-ups.</summary>
public class WeaponTests
{
    /// <summary>
    /// Takes the number after the slash in "hits h/f", so "hits 0/6" gives 6.
    /// </summary>
    static int Fired(string status) { return int.Parse(Regex.Match(status, @"hits \d+/(\d+)").Groups[1].Value); }

    [Fact]
    public void TheMachineCannonFiresWhileHeldAndStopsWhenReleased()
    {
        string o = Start.Play(Start.ChargeRound + "/click Continue/wait 3/click HelpMachineClose/wait 4/down Fire/wait 2/up Fire/wait 0.2/wait 1");
        string[] s = Start.Statuses(o);
        Assert.Contains("cannon CannonMachine", s[s.Length - 1]);
        // Two seconds of held fire counts between 10 and 30 shots, and the status after release
        // and a short wait shows the same count, so firing stopped.
        Assert.InRange(Fired(s[s.Length - 2]), 10, 30);
        Assert.Equal(Fired(s[s.Length - 2]), Fired(s[s.Length - 1]));
        Assert.Matches(@"health (2|3)\d\n", o);
    }

    [Fact]
    public void TheSniperScopesFiresItsMagazineReloadsAndDryFires()
    {
        // After the first shot, five more presses come 0.6 s apart, then one more with an audio
        // listing. After 2.5 s comes a press, and later a manual reload followed by a last press.
        string o = Start.Play(Start.ChargeRound + Start.MachineRound + Start.Flying1 +
            "/click Continue/wait 3/click HelpSniper1Next/click HelpSniper2Close/wait 3/down Fire/up Fire" +
            "/down Fire/up Fire/wait 0.6/down Fire/up Fire/wait 0.6/down Fire/up Fire/wait 0.6/down Fire/up Fire/wait 0.6/down Fire/up Fire/wait 0.6" +
            "/down Fire/up Fire/audio/wait 2.5/down Fire/up Fire/wait 0.6/click ReloadButton/down Fire/up Fire");
        string[] s = Start.Statuses(o);
        Assert.Contains("hits 0/0 | cannon CannonSniper sights on", System.Array.Find(s, l => l.Contains("sights on")));
        Assert.Contains("hits 0/5 | cannon CannonSniper sights on reticle 0.5", o);
        // Only five shots count before the Reload screen appears; the press after that plays
        // DryFire instead of firing.
        Assert.Contains("screens HUD,Reload,Health,Coin", s[s.Length - 8]);
        Assert.Contains("  DryFire (DryFire)", o);
        Assert.Contains("hits 0/5 |", s[s.Length - 7]);
        Assert.Contains("screens HUD,Health,Coin", s[s.Length - 6]);
        // After the 2.5 s wait the reload has ended, the Reload screen is gone, and the next press
        // counts the sixth shot.
        Assert.Contains("hits 0/6 |", s[s.Length - 5]);
        // A manual reload with rounds left: no shot until it ends.
        Assert.Contains("hits 0/6 |", s[s.Length - 1]);
        Assert.Contains("screens HUD,Reload,Health,Coin", s[s.Length - 1]);
    }

    [Fact]
    public void TheZoomButtonTogglesTheSights()
    {
        string o = Start.Play(Start.ChargeRound + Start.MachineRound + Start.Flying1 +
            "/click Continue/wait 3/click HelpSniper1Next/click HelpSniper2Close/wait 3/click Zoom/wait 1/click Zoom/wait 1");
        string[] s = Start.Statuses(o);
        Assert.Contains("sights off", s[s.Length - 5]);
        Assert.Contains("sights on", s[s.Length - 3]);
        Assert.Contains("sights off", s[s.Length - 1]);
        string c = Start.Play(Start.NewGame + "/click Zoom/wait 1/down Fire/wait 1/up Fire/click Zoom/wait 1");
        s = Start.Statuses(c);
        // The zoom button also works on the charge cannon: fire held for a second and released
        // counts one shot, and the sights stay on until zoom is clicked again.
        Assert.Contains("hits 0/0 | cannon CannonCharge sights on", s[s.Length - 5]);
        Assert.Contains("hits 0/1 | cannon CannonCharge sights on", s[s.Length - 3]);
        Assert.Contains("cannon CannonCharge sights off", s[s.Length - 1]);
    }

    [Fact]
    public void AShotPowerUpDoublesKillPointsWhileItsTimerCountsDown()
    {
        string o = Start.Play(Start.NewGame + "/touch 1000 300/wait 0.05/touch 800 500/wait 0.05/touch 600 700/wait 0.05/touch 400 900/wait 0.05/touch 300 1000/wait 0.05/lift/wait 0.1/down Fire/wait 0.3/up Fire/wait 0.5/wait 2");
        Assert.Contains("double coins 0:15", o);
        // About three seconds after the power-up is shot, the timer has counted from 0:15 to 0:12
        // and the power-up is no longer listed.
        Assert.Contains("| double coins 0:12", Start.Last(o));
        Assert.DoesNotContain("power-up Coins", Start.Last(o));
    }
}
