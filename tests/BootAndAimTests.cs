/*
 * Plays the game through Start.Play from slash-separated scripts of waits in seconds, clicks on
 * named buttons, keys, touches at screen pixels and fire presses, and checks the printed status
 * and log lines.
 */
using Xunit;

/// <summary>Boot, starting a game, aiming and the charge cannon.</summary>
public class BootAndAimTests
{
    [Fact]
    public void BootShowsTheMainMenuWithSplashMusicAndEscapeQuits()
    {
        string o = Start.Play("wait 1/audio/wait 2/key Escape");
        Assert.Contains("[MainMenu]", o);
        Assert.Contains("Music_Splash", o);
        // The trailing newline pins the list of visible screens to Main alone.
        Assert.Contains("screens Main\n", o);
        Assert.Contains("LOG Quit", o);
    }

    [Fact]
    public void EscapeClosesSettingsBeforeQuitting()
    {
        string o = Start.Play("wait 3/click Settings/key Escape");
        Assert.DoesNotContain("LOG Quit", o);
        Assert.EndsWith("screens Main\n", Start.Last(o));
    }

    [Fact]
    public void FirstPlayShowsHelpThenTheIntroHandsOverControl()
    {
        string o = Start.Play("wait 3/click Play/wait 1/click HelpCharge1Next/click HelpCharge2Close/wait 4");
        Assert.Contains("timeScale 0 | screens Health,Coin | note \"Prepare to man the cannon!\"", o);
        Assert.Contains("[InGame] level CannonCharge round 0 difficulty 0 | health 100/100", Start.Last(o));
        Assert.Contains("screens HUD,Health,Coin", Start.Last(o));
    }

    [Fact]
    public void LaterPlaysSkipTheHelp()
    {
        // Both runs share this temporary prefs file, so what the first game stored is there when
        // the second starts.
        string prefs = System.IO.Path.GetTempFileName();
        Start.Play(Start.NewGame, prefs: prefs);
        string o = Start.Play("wait 3/click Play/wait 4", prefs: prefs);
        Assert.Contains("timeScale 1 | screens HUD,Health,Coin", Start.Last(o));
    }

    [Fact]
    public void DraggingAFingerMovesTheReticleButNotInTheButtonStrip()
    {
        string o = Start.Play(Start.NewGame + "/touch 1600 500/wait 0.1/touch 1800 500/wait 0.1/touch 600 500/wait 0.1/touch 800 500/wait 0.1");
        string[] s = Start.Statuses(o);
        // The drag from x 1600 to 1800 must leave the reticle at 0.5, while the same 200 pixels at
        // x 600, about 0.1 of the 1920-pixel width, must move it to 0.6.
        Assert.Contains("reticle 0.5,0.5", s[s.Length - 5]);
        Assert.Contains("reticle 0.6,0.5", Start.Last(o));
    }

    [Fact]
    public void AChargedReleaseFiresOnceAndTheCooldownRefusesTheNext()
    {
        string o = Start.Play(Start.NewGame + "/down Fire/wait 1/up Fire/down Fire/up Fire");
        // Exactly one shot is counted, whether it hit or not, so the second press and release
        // fired nothing.
        Assert.Matches(@"hits \d/1 ", Start.Last(o));
    }
}
