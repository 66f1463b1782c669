/*
 * Drives the menus through scripted sessions and checks the printed state: pause and resume, the
 * help pages, mute and the link buttons. The audio command lists each sound with its volume, pitch
 * and paused flag, which is how these tests see what pause and mute did to sound.
 */
using Xunit;

/// <summary>Pause and help, settings and links.</summary>
public class MenuTests
{
    [Fact]
    public void PauseStopsTimeQuietsTheSoundAndResumeUndoesIt()
    {
        string o = Start.Play(Start.NewGame + "/click Pause/audio/click Resume/wait 0.2/audio");
        string[] s = Start.Statuses(o);
        // While paused the time scale is 0, the Pause screen joins the HUD screens and no note
        // line is printed.
        Assert.Contains("paused yes timeScale 0 | screens HUD,Health,Coin,Pause", s[s.Length - 4]);
        Assert.DoesNotContain("note", s[s.Length - 4]);
        // Pausing sets ambience to volume 0, while the music keeps volume 1 and is marked paused
        // instead.
        Assert.Contains("  Ambience (Ambience) volume 0 pitch 1", o);
        Assert.Contains("  Music_Main (Music_Main) volume 1 pitch 1 paused", o);
        Assert.Contains("paused no timeScale 1 | screens HUD,Health,Coin", s[s.Length - 1]);
        // After resuming, ambience is back at volume 1.
        Assert.Contains("  Ambience (Ambience) volume 1 pitch 1", o);
    }

    [Fact]
    public void HowToPlayWalksThroughEveryCannonsHelp()
    {
        // Each help page's button is clicked in turn; a click on a button that is not showing
        // would print "not tapped", which the next assertion rules out.
        string o = Start.Play(Start.NewGame + "/click Pause/click HowToPlay/click HelpCharge1Next/click HelpCharge2Close/click HelpMachineClose/click HelpSniper1Next/click HelpSniper2Close/wait 0.2");
        Assert.DoesNotContain("not tapped", o);
        // Closing the last help page returns straight to the running, unpaused game.
        Assert.Contains("[InGame] level CannonCharge", Start.Last(o));
        Assert.Contains("paused no timeScale 1 | screens HUD,Health,Coin", Start.Last(o));
    }

    [Fact]
    public void MuteSilencesAndTheLinksOpenTheirAddresses()
    {
        // This script starts from the main menu instead of a new game, so the settings and link
        // buttons are on screen.
        string o = Start.Play("wait 3/click Settings/click Mute/audio/click Mute/audio/click SettingsBack/click Trailer/click MoreGames/click MoreGames1/click MoreGames2/click MoreGamesBack/click Privacy/click Terms");
        // With mute on the splash music reads volume 0, and it returns to 1 once mute is clicked
        // again.
        Assert.Contains("  Music_Splash (Music_Splash) volume 0 pitch 1\n", o);
        Assert.Contains("  Music_Splash (Music_Splash) volume 1 pitch 1\n", o);
        Assert.Contains("LOG Open URL: https://example.com/trailer\n", o);
        Assert.Contains("screens Main,MoreGames", o);
        Assert.Contains("LOG Open URL: https://example.com/games/1", o);
        Assert.Contains("LOG Open URL: https://example.com/games/2", o);
        Assert.Contains("LOG Open URL: https://example.com/privacy", o);
        Assert.Contains("LOG Open URL: https://example.com/terms", o);
        // After the last link only the main screen is shown.
        Assert.EndsWith("screens Main\n", Start.Last(o));
    }
}
