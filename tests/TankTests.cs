/*
 * Plays the tank demo scene from a short key script and checks exact output lines by index: the
 * tank's position and trail after a sideways step, the projectile's positions across the fire
 * presses, and the number of lines.
 */
using Xunit;

/// <summary>The tank trail demo scene.</summary>
public class TankTests
{
    [Fact]
    public void TheTankRollsStepsSidewaysWithItsTrailsAndFiresWhenTheClipIsDone()
    {
        string o = Start.Play("wait 0.5/key A/key Space/wait 0.2/key Space/wait 0.5/key Space/wait 1.2", "tank");
        string[] l = o.Split('\n');
        Assert.StartsWith("tank at (0,0,2.5) trail offset 1.25 | TrailLeft 30 points, last (-1,0,1.5)", l[1]);
        // A moves the tank 2 units along x; the trail moves with it and gains one point.
        Assert.StartsWith("tank at (2,0,2.5) trail offset 1.25 | TrailLeft 31 points, last (1,0,1.5)", l[3]);
        Assert.Equal("  projectile at (2,1,4.6)", l[6]);
        Assert.Equal("  projectile at (2,1,8.93)", l[12]);
        Assert.StartsWith("> wait 0.5", l[13]);
        Assert.Equal("  projectile at (2,1,8.3)", l[19]);
        Assert.StartsWith("tank at (2,0,12.3)", l[21]);
        // The split leaves one piece after the last line break, which is not counted.
        Assert.Equal(22, l.Length - 1);
    }
}
