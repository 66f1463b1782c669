/*
 * Plays scripted sessions through Start.Play, chaining the recorded rounds of the earlier levels
 * so play reaches the flying and bonus levels. It then checks the returned log and the status
 * lines Start.Statuses takes from it. Statuses are indexed back from the last one, so a step that
 * adds a status to the end of a script shifts what every index points at.
 */
using Xunit;

/// <summary>The flying levels and the bonus level, reached by playing the levels before them.</summary>
public class FlyingTests
{
    /// <summary>
    /// Takes the number between "health " and the slash, so "health 58/100" gives 58. If the line
    /// has no health field, int.Parse throws.
    /// </summary>
    static int Health(string status) { return int.Parse(System.Text.RegularExpressions.Regex.Match(status, @"health (\d+)/").Groups[1].Value); }

    [Fact]
    public void TheShipFliesItsCourseCollectingShootingAndHittingTheObstacle()
    {
        // The charge and machine rounds replay first, so the Continue click leads into
        // FlyingMode1.
        string o = Start.Play(Start.ChargeRound + Start.MachineRound +
            "/click Continue/wait 3/wait 2/touch 600 500/wait 0.05/touch 700 500/wait 0.3/lift/wait 2/down Fire/up Fire/wait 1/down Fire/up Fire/wait 2/wait 3/wait 3/wait 8");
        string[] s = Start.Statuses(o);
        Assert.Contains("[FlyingMode] level FlyingMode1", o);
        Assert.Contains("note \"We're sailing now!\"", o);
        Assert.Contains("round score 5 | kills 0/2", o);
        Assert.Contains("steered (0.32,0,0) ship scale 0.5", o);
        Assert.Contains("round score 35 | kills 2/2", s[s.Length - 4]);
        // Between these statuses health rises by 30 but is capped at 100: from 85 the next status
        // reads 100, not 115.
        Assert.Equal(System.Math.Min(Health(s[s.Length - 4]) + 30, 100), Health(s[s.Length - 3]));
        // Next, health falls by exactly 15.
        Assert.Equal(Health(s[s.Length - 3]) - 15, Health(s[s.Length - 2]));
        Assert.Contains("% steered (3.", o);
        // Once the course is done the game is in the end-of-round state, with the sniper level
        // next.
        Assert.StartsWith("[Eor] level CannonSniper", s[s.Length - 1]);
    }

    [Fact]
    public void TheBonusLevelTowsThePanThatCollectsCoinsUntilAnObstacleEndsIt()
    {
        // Five recorded segments chain through every earlier level, so this script opens just
        // before the Neverland bonus level.
        string o = Start.Play(Start.ChargeRound + Start.MachineRound + Start.Flying1 + Start.SniperRound + Start.Flying23 +
            "/click Continue/wait 3/wait 3/touch 600 500/wait 0.05/touch 800 500/wait 0.05/lift/wait 6/wait 6/wait 2/read Completed/wait 1/click CompletedContinue/wait 2");
        string[] s = Start.Statuses(o);
        Assert.Contains("LOG Movie: Neverland_In.mp4", o);
        Assert.Contains("[FlyingMode] level Neverland", o);
        Assert.Contains("level Neverland round 0 difficulty 2 | health 58/100 coins 320 round score 15 ", s[s.Length - 7]);
        Assert.Contains("rope 5 points", o);
        Assert.StartsWith("[Eor]", s[s.Length - 6]);
        Assert.Contains("  CompletedTitle: BONUS LEVEL COMPLETE", o);
        Assert.Contains("screens Health,Coin,Completed", s[s.Length - 3]);
        Assert.Contains("LOG Movie: Neverland_Out.mp4", o);
        Assert.Contains("[InGame] level CannonCharge round 1 difficulty 3", s[s.Length - 1]);
        // Back at CannonCharge on difficulty 3, the completed screen is no longer listed.
        Assert.DoesNotContain("Completed", s[s.Length - 1]);
    }
}
