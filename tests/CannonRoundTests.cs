/*
 * Plays whole rounds through Start.Play, mostly from Start.NewGame or Start.ChargeRound, and
 * checks the status lines for coins, kills, waves, hits and health. In the scripts, read prints a
 * screen's labelled texts and audio prints the sounds heard.
 */
using System.Linq;
using Xunit;

/// <summary>Waves, the boss blimp, game over and the end of round with the upgrade shop.</summary>
public class CannonRoundTests
{
    [Fact]
    public void AChargedShotOnAPlaneKillsItAndScoresItsPoints()
    {
        string o = Start.Play(Start.NewGame + "/down Fire/wait 0.8/up Fire/wait 1.5");
        // hits 1/1 means the one shot fired struck, and the plane's 10 points went to both coins
        // and round score.
        Assert.Contains("coins 10 round score 10 | kills 1/3 run 1/3 waves 0 | hits 1/1", Start.Last(o));
    }

    [Fact]
    public void WavesSpawnAheadAndTheirPlanesShootTheShip()
    {
        string o = Start.Play(Start.NewGame + "/wait 12");
        string last = Start.Last(o);
        // Twelve seconds without firing bring two waves and eight planes, none killed, and their
        // fire has cost some health.
        Assert.Contains("kills 0/8 run 0/8 waves 2", last);
        Assert.DoesNotContain("health 100/100", last);
        Assert.Contains("enemy Normal", last);
    }

    [Fact]
    public void TheBlimpHoldsOffWavesThenScoresOnceDivesAndEndsTheRound()
    {
        string o = Start.Play(Start.ChargeRound);
        string[] s = Start.Statuses(o);
        // The first status showing the boss's health is at wave 3, and no status or log anywhere
        // mentions wave 4.
        string withBoss = s.First(l => l.Contains("BossHealth"));
        Assert.Contains("waves 3", withBoss);
        Assert.DoesNotContain("waves 4", o);
        Assert.Contains("coins 100 round score 100 | kills 1/9", o);
        // With no coins 200 anywhere, the blimp's 100 points are counted only once.
        Assert.DoesNotContain("coins 200", o);
        Assert.StartsWith("[Eor] level CannonMachine", Start.Last(o));
        Assert.Contains("screens Health,Coin,Upgrade", Start.Last(o));
    }

    [Fact]
    public void AtZeroHealthTheGameIsOverAndRestartOrMainMenuFollow()
    {
        // Seventy seconds without firing let the planes empty the health bar.
        string o = Start.Play(Start.NewGame + "/wait 70/read GameOver/click Restart/wait 0.1");
        Assert.Contains("LOG Leaderboard kills: score 0", o);
        Assert.Contains("[Dead]", o);
        Assert.Contains("  EnemiesKilled: 0/", o);
        Assert.Contains("screens GameOver\n", o);
        Assert.Matches(@"\[InGame\] level CannonCharge round 0 difficulty 0 \| health 100/100 coins 0", Start.Last(o));
        string m = Start.Play(Start.NewGame + "/wait 70/click GameOverMainMenu/wait 0.1/wait 3");
        Assert.Contains("[MainMenu]", Start.Last(m));
        Assert.Contains("screens Main", Start.Last(m));
    }

    [Fact]
    public void TheUpgradeScreenSumsUpTheRoundAndTheShopSpendsCoins()
    {
        string o = Start.Play(Start.ChargeRound + "/read Upgrade/click Continue/wait 1/click BuyAccuracy/click BuyRepair/click BuyDamage/audio/click Continue/wait 3");
        Assert.Contains("  RoundComplete: LEVEL 1 COMPLETE\n  EnemyCount: 1/9\n  EnemyCountBonus: \n  Accuracy: ", o);
        Assert.Contains("  CoinsEarned: 100\n  AccuracyCost: 50\n  MaxHealthCost: 50\n  DamageCost: 50\n  RepairCost: 40", o);
        string[] s = Start.Statuses(o);
        Assert.StartsWith("[Eor] level CannonMachine", s[s.Length - 7]);
        // Coins go from 100 to 50 after the 50-coin accuracy buy, then to 10 after the 40-coin
        // repair. The 50-coin damage buy finds only 10 and changes nothing, which the
        // UI_PurchaseFail sound below matches.
        Assert.Contains("coins 50 ", s[s.Length - 6]);
        Assert.Contains("health 100/100 coins 10 ", s[s.Length - 5]);
        Assert.Contains("coins 10 ", s[s.Length - 4]);
        // The shop's sounds are heard on the upgrade screen, where the SFX category is turned down.
        Assert.Contains("  UI_Purchase (UI_Purchase) volume 1 ", o);
        Assert.Contains("  UI_PurchaseFail (UI_PurchaseFail) volume 1 ", o);
        Assert.Contains("[Help] level CannonMachine", Start.Last(o));
        Assert.Contains("note \"Hit them with all you've got.\"", Start.Last(o));
    }
}
