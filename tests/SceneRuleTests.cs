/*
 * Runs the game scene directly in the test process instead of through a script. Each test first
 * calls Load, which sets the screen, resets the static low-end flags a previous test may have
 * changed, and reloads the scene. The test then steps the engine frame by frame and inspects scene
 * objects and the static state of GameManager, GameScripter and the other managers. Calling Load
 * first is what keeps one test's changes out of the next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Low-end devices, scenery streaming, the small parts and the rules the game rests on, in the
/// scene the start builds, run in this process: each test loads the scene anew.
/// </summary>
public class SceneRuleTests
{
    static SceneRuleTests()
    {
        // Gives PLAYERPREFS a freshly created temporary file path, once for the class and before
        // any scene loads.
        Environment.SetEnvironmentVariable("PLAYERPREFS", System.IO.Path.GetTempFileName());
        // Everything sent to Debug.Output is discarded.
        UnityEngine.Debug.Output = s => { };
    }

    /// <summary>
    /// Steps once per sixtieth of a second, rounded: 0.1 s is 6 steps, 0.05 s is 3 and 3 s is 180.
    /// </summary>
    static void Run(float seconds) { for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Step(); }

    /// <summary>
    /// The default of 401 dpi is high end; the low-end tests pass 200 and 333.
    /// </summary>
    static void Load(float dpi = 401f)
    {
        // Width is set again on every load because the low-end test leaves Screen.width lowered.
        Screen.width = 1920;
        Screen.height = 1080;
        Screen.dpi = dpi;
        // Both flags are static, and a low-end run leaves them set.
        LowEndDevice.IsLowEnd = LowEndDevice.AndroidResLowered = false;
        GameManager.ChargeCannonPlayed = true;
        Engine.Load(Scene.Game);
        // 180 steps let the scene settle before anything is checked.
        Run(3f);
    }

    static bool Active(string name) { return Engine.Find(name).activeInHierarchy; }

    [Fact]
    public void ALowEndDeviceSwitchesItsListsOffAndLowersTheResolutionAFrameLater()
    {
        Load(200f);
        Assert.True(LowEndDevice.IsLowEnd);
        Assert.False(Active("HighEndWater"));
        Assert.False(Active("Birds"));
        Assert.Equal(0, Shader.globalMaximumLOD);
        // After the 180 settling steps the width is already lowered from the 1920 that Load set.
        Assert.Equal(1229, Screen.width);
        GameManager.Inst.StartGame();
        Run(0.1f);
        // The scenery's Detail child is switched off only once the game has started, here within 6
        // steps.
        Assert.False(GameScripter.CurrentScenery.transform.Find("Detail").gameObject.activeSelf);
    }

    [Fact]
    public void ADeviceAt333DpiOrMoreKeepsEverythingOn()
    {
        // Together with the 200 dpi test, this puts the low-end cut-off somewhere between 200 and
        // 333.
        Load(333f);
        Assert.False(LowEndDevice.IsLowEnd);
        Assert.True(Active("HighEndWater"));
        GameManager.Inst.StartGame();
        Run(0.1f);
        Assert.True(GameScripter.CurrentScenery.transform.Find("Detail").gameObject.activeSelf);
    }

    [Fact]
    public void SceneryOutOfViewIsSwitchedOffAndOnAgainInView()
    {
        Load();
        GameObject rock = Engine.Find("Rock2");
        Transform menuCam = Engine.Find("MenuCamLocator").transform;
        // Pointing the menu camera straight up takes Rock2 out of view, and 6 steps are enough for
        // it to be switched off.
        menuCam.rotation = Quaternion.LookRotation(Vector3.up);
        Run(0.1f);
        Assert.False(rock.activeSelf);
        // Turning the camera back to the rock switches it on again within 6 steps.
        menuCam.LookAt(rock.transform.position);
        Run(0.1f);
        Assert.True(rock.activeSelf);
    }

    [Fact]
    public void TheSmallPartsDoTheirWork()
    {
        Load();
        Light lantern = Engine.Find("Lantern").GetComponent<Light>();
        float before = lantern.intensity;
        Run(0.5f);
        // Over 30 steps the lantern flickers to a new intensity that stays between 0.5 and 1.5.
        Assert.InRange(lantern.intensity, 0.5f, 1.5f);
        Assert.NotEqual(before, lantern.intensity);

        Assert.NotEqual(1f, Engine.Find("Flag").GetComponent<Animator>().speed);
        Transform quad = Engine.Find("Vignette").transform.GetChild(0);
        Assert.Equal(0.4f, quad.GetComponent<Renderer>().material.GetFloat("_Intensity"));
        // The vignette quad is scaled to the 16:9 shape of the 1920 by 1080 screen, checked to two
        // decimals.
        Assert.Equal(16f / 9f, quad.localScale.x / quad.localScale.y, 2);

        UIImageMaterialModifier modifier = Engine.Find("WaterShimmer").GetComponent<UIImageMaterialModifier>();
        Assert.Equal(0.5f, modifier.image.material.GetFloat("_Shimmer"));

        Assert.True(Engine.Find("SoundOn").activeSelf);
        // The button's handler is invoked directly. It swaps SoundOn for SoundOff and sets the
        // static Muted flag, and the second invoke unmutes again.
        Engine.Find("Mute").GetComponent<Button>().onClick.Invoke();
        Assert.False(Engine.Find("SoundOn").activeSelf);
        Assert.True(Engine.Find("SoundOff").activeSelf);
        Assert.True(GameManager.Muted);
        Engine.Find("Mute").GetComponent<Button>().onClick.Invoke();

        ((RectTransform)Engine.Find("Handle").transform).anchoredPosition = new Vector2(50, -150);
        Run(0.05f);
        // A handle offset of 50 reads as 0.5 horizontal, and -150 gives -1 rather than -1.5, so
        // vertical input is clamped at -1.
        Assert.Equal("Horizontal: 0.5", Engine.Find("JoystickHorizontal").GetComponent<Text>().text);
        Assert.Equal(-1f, UIJoystickControl.inputVertical);

        Assert.False(Engine.Find("DebugPanel").activeSelf);

        UIScreenCrack crack = Engine.Find("ScreenCrack").GetComponent<UIScreenCrack>();
        crack.ShowJam();
        Assert.Equal("Flash", crack.vignetteAnim.CurrentState);

        // The shake moves the camera offset at once, and after 36 steps the offset is back to
        // exactly zero.
        CameraShake.Inst.ShakeCam(0.5f, 1f);
        Assert.NotEqual(Vector3.zero, CameraShake.Inst.ShakePos);
        Run(0.6f);
        Assert.Equal(Vector3.zero, CameraShake.Inst.ShakePos);
    }

    [Fact]
    public void AZeppelinObstacleMovesOnlyOnceTheShipIsNear()
    {
        Load();
        GameObject round = Engine.Find("FlyingMode1_Round0");
        // The round is switched on by hand, and for 30 steps, with the ship far off, the zeppelin
        // stays in place.
        round.SetActive(true);
        Transform zeppelin = round.transform.Find("Zeppelin");
        Vector3 start = zeppelin.position;
        Run(0.5f);
        Assert.Equal(start, zeppelin.position);
        // With the ship 50 units behind it on z, the zeppelin moves 1 unit along -z over the next
        // 0.5 s, checked to two decimals.
        Ship.Inst.T.position = start - new Vector3(0, 0, 50);
        Run(0.5f);
        Assert.Equal(start.z - 1f, zeppelin.position.z, 2);
    }

    [Fact]
    public void TheIronSightsTransitionBlendsOverItsOwnTime()
    {
        Load();
        GameManager.Inst.StartGame();
        Run(4f);
        Cannon cannon = CannonControl.Inst.CurrentCannon;
        CameraManager.Inst.SetIronSights(true);
        Run(0.25f);
        // After 15 steps the camera sits halfway between the cannon's camera position and its
        // barrel end, to one decimal.
        Assert.Equal(0f, (Vector3.Lerp(cannon.cameraPosition.position, cannon.cannonEnd.position, 0.5f) - CameraManager.T.position).magnitude, 1);
    }

    [Fact]
    public void PurchasesCostMoreEachLevelStopAtFiveAndRefuseWhenShort()
    {
        Load();
        GameManager.Inst.StartGame();
        // The upgrade screen is enabled so that the accuracy button's state can be checked after
        // buying.
        UIScreenManager.Inst.EnableScreen("Upgrade");
        GameManager.Inst.AddScore(800);
        // The five levels cost 50, 100, 150, 200 and 250, which is 750 of the 800, leaving 50. The
        // sixth purchase is refused at the cap of 5.
        for (int i = 0; i < 6; i++) GameManager.Inst.PurchaseAccuracy();
        Assert.Equal(5, GameManager.AccuracyLevel);
        Assert.Equal(800 - 50 - 100 - 150 - 200 - 250, GameManager.CurrentScore);
        Assert.False(UIUpgradeScreen.Inst.accuracyButton.activeSelf);
        // The last 50 buys max health level 1, making max health 120. With 0 left, the damage
        // purchase is refused and its level stays 0.
        GameManager.Inst.PurchaseMaxHealth();
        Assert.Equal(1, GameManager.MaxHealthLevel);
        Assert.Equal(120f, Ship.MaxHealth);
        GameManager.Inst.PurchaseDamage();
        Assert.Equal(0, GameManager.DamageLevel);
        Assert.Equal(0, GameManager.CurrentScore);
        // Repairs have no cap: past the cost table the last cost repeats.
        GameManager.Inst.AddScore(100000);
        for (int i = 0; i < 31; i++) GameManager.Inst.PurchaseRepair();
        Assert.Equal(620, GameManager.RepairCost);
    }

    [Fact]
    public void TheFinalLoopWrapsItsLevelsAndEnemiesGrowPastTheirTables()
    {
        Load();
        GameManager.Inst.StartGame();
        // Seven finished levels bring the game into the final loop, back at CannonCharge on
        // difficulty 3.
        for (int i = 0; i < 7; i++) GameScripter.Inst.LevelFinished();
        Assert.True(GameScripter.FinalLoop);
        Assert.Equal(Level.CannonCharge, GameScripter.CurrentLevel);
        Assert.Equal(3, GameManager.Difficulty);
        EnemyPlane plane = Engine.Find("Spawner_CannonCharge_0").GetComponent<EnemySpawner>().formationsPerLap[0].formations[0]
            .GetComponent<EnemyFormation>().enemyLocators[0].enemyPrefab.GetComponent<EnemyPlane>();
        // The prefab's starting values already include the difficulty increase that the
        // expressions spell out.
        Assert.Equal(80f + 20f, plane.StartingHealth);
        Assert.Equal(40f + 3f, plane.StartingSpeed);
        Assert.Equal(1.8f, plane.StartingFiringInterval.min, 3);
        // The loop's rounds have their own waves, so the last spawner still sends the blimp.
        Engine.Find("Spawner_CannonCharge_3").SendMessage("OnTriggerEnter", Ship.Inst.hull.GetComponent<Collider>());
        EnemyBlimp blimp = UnityEngine.Object.FindObjectOfType<EnemyBlimp>();
        // An engine holds 80 + 20 at difficulty 3: a hit of 101 (67.4 times 1.5) destroys it.
        int engines = blimp.MarkerAssignments.Count;
        blimp.propellers[0].GetComponent<HitBox>().Hit(0.0001f, 67.4f, 1f);
        Run(0.1f);
        // Six steps after the hit, the blimp has one engine fewer.
        Assert.Equal(engines - 1, blimp.MarkerAssignments.Count);
        // Three more finished levels wrap the loop back to CannonCharge and raise difficulty to 4.
        for (int i = 0; i < 3; i++) GameScripter.Inst.LevelFinished();
        Assert.Equal(Level.CannonCharge, GameScripter.CurrentLevel);
        Assert.Equal(4, GameManager.Difficulty);
    }

    [Fact]
    public void PlanesFlyToTheirLocatorsAndLethalHitsScoreTheBlimpOnce()
    {
        Load();
        GameManager.Inst.StartGame();
        GameObject wave = Engine.Find("Spawner_CannonCharge_0").GetComponent<EnemySpawner>().formationsPerLap[0].formations[0];
        EnemyManager.Inst.SpawnEnemies(wave);
        EnemyFormation.EnemyLocator[] locators = wave.GetComponent<EnemyFormation>().enemyLocators;
        EnemyPlane[] planes = UnityEngine.Object.FindObjectsOfType<EnemyPlane>();
        // The first wave spawns one plane per locator, and every non-zero locator offset shows up
        // as some plane's Offset.
        Assert.Equal(locators.Length, planes.Length);
        foreach (EnemyFormation.EnemyLocator l in locators)
            if (l.localPosition != Vector3.zero) Assert.Contains(planes, p => p.Offset == l.localPosition);
        // Zero damage is lethal: the plane stops firing at once.
        planes[0].Damage(1f, 0f, planes[0].transform, 1f);
        Assert.False(planes[0].weapon.enabled);
        EnemyManager.Inst.Reset();

        GameObject boss = Engine.Find("Spawner_CannonCharge_3").GetComponent<EnemySpawner>().formationsPerLap[0].formations[0];
        // spawnLeft is set on the prefab before spawning, so the blimp ends up on the side
        // opposite its spawn offset: the two x values have opposite signs.
        boss.GetComponent<EnemyFormation>().enemyLocators[0].enemyPrefab.GetComponent<EnemyBlimp>().spawnLeft = true;
        EnemyManager.Inst.SpawnEnemies(boss);
        EnemyBlimp blimp = UnityEngine.Object.FindObjectOfType<EnemyBlimp>();
        Run(0.1f);
        Assert.True(blimp.transform.localPosition.x * blimp.spawnLocalOffset.x < 0f);
        Transform body = blimp.transform.Find("Body");
        int before = GameManager.CurrentScore;
        blimp.Damage(0.1f, 0f, body, 1f);
        // The first hit on the body scores 100 even though it deals 0 damage.
        Assert.Equal(before + 100, GameManager.CurrentScore);
        blimp.Damage(0.1f, 500f, body, 1f);
        Run(0.5f);
        // A second, large hit adds nothing more, so the kill is scored only once while health
        // reaches 0 or below.
        Assert.Equal(before + 100, GameManager.CurrentScore);
        Assert.True(blimp.Health <= 0f);
    }

    [Fact]
    public void ThePowerUpTimerCountsDownAndEndsTheBonus()
    {
        Load();
        GameManager.Inst.StartGame();
        Run(4f);
        GameManager.Inst.StartDoubleCoins("PowerUp_End");
        Assert.True(GameManager.DoubleCoins);
        // The timer shows 0:15 at once. After 9.5 s it reads 0:05, and 5.6 s later, 15.1 s in, the
        // bonus has ended at 0:00.
        Assert.Equal("0:15", GameManager.Inst.coinsText.text);
        Run(9.5f);
        Assert.Equal("0:05", GameManager.Inst.coinsText.text);
        Run(5.6f);
        Assert.False(GameManager.DoubleCoins);
        Assert.Equal("0:00", GameManager.Inst.coinsText.text);

        // A reset ends both bonuses and stops their timers: a bonus taken after it runs its full time.
        GameManager.Inst.StartDoubleCoins("PowerUp_End");
        CannonControl.Inst.StartDoubleDamage("PowerUp_End");
        Run(5f);
        GameManager.Inst.RestartGame();
        Assert.False(GameManager.DoubleCoins);
        Assert.False(CannonControl.DoubleDamage);
        GameManager.Inst.StartDoubleCoins("PowerUp_End");
        CannonControl.Inst.StartDoubleDamage("PowerUp_End");
        // The coin timer from before the restart would have run out 10 s into this 11 s wait, yet
        // both bonuses are still on and the coin display has stayed in its In state.
        Run(11f);
        Assert.True(GameManager.DoubleCoins);
        Assert.True(CannonControl.DoubleDamage);
        Assert.Equal("In", GameManager.Inst.coinsAnim.CurrentState);

        // A second bonus taken while one runs replaces its timers: the first neither ends it nor warns early.
        GameManager.Inst.StartDoubleCoins("PowerUp_End");
        CannonControl.Inst.StartDoubleDamage("PowerUp_End");
        // By now the first of these bonuses began 17 s ago, past its 15 s, and both are still on.
        Run(6f);
        Assert.True(GameManager.DoubleCoins);
        Assert.True(CannonControl.DoubleDamage);
        Assert.Equal("In", GameManager.Inst.coinsAnim.CurrentState);
    }
}
