/*
 * Builds the canvas, every screen and HUD control, and wires each one to handlers on gm,
 * camManager, control, the cannons and the ship. Screen records each screen it creates in the
 * shared screens list; BuildUI creates that list first and copies it into the UIScreenManager only
 * at the end, after BuildHelp, BuildUpgrade and BuildSmallParts. Objects made with Ui rather than
 * Screen, such as the help pages and small parts, never enter the manager's list. The cannons
 * array must already hold at least four cannons whose classes at indices 0 to 3 match the casts
 * below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI: the loading screen, the screens UIScreenManager switches, the HUD with each cannon's
/// reticles and controls, the help screens, the upgrade shop and the small UI parts.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// Filled by Screen and null until BuildUI creates it, so Screen must not be called before
    /// BuildUI starts.
    /// </summary>
    static List<UIScreenManager.UIScreen> screens;

    /// <summary>
    /// A null parent falls back to canvas. Each call appends a new name/screen pair without
    /// checking for an existing name, so repeating a name adds a second entry.
    /// </summary>
    static GameObject Screen(string name, Transform parent = null)
    {
        GameObject go = Ui(name, parent ?? canvas);
        screens.Add(new UIScreenManager.UIScreen { name = name, screen = go });
        return go;
    }

    /// <summary>
    /// Each reticle has one Cross image as its tint target, with white and red as tint colours and
    /// a 0.3-second Fire clip. A charge bar with value 1 is added only when chargeBar is true.
    /// </summary>
    static UIReticle Reticle(string name, Transform parent, bool chargeBar)
    {
        GameObject go = Ui(name, parent, false);
        UIReticle r = Add<UIReticle>(go);
        r.tintTargets = new Component[] { Img("Cross", go.transform) };
        r.tintColours = new[] { Color.white, Color.red };
        r.anim = Anim(go, Clip("Fire", 0.3f));
        if (chargeBar) r.chargeBar = Bar("ChargeBar", go.transform, 1f, false);
        return r;
    }

    static void BuildUI()
    {
        // screens must exist before the first Screen call, and canvas before anything parented to
        // it.
        screens = new List<UIScreenManager.UIScreen>();
        canvas = Ui("Canvas", null).transform;
        UIScreenManager sm = Add<UIScreenManager>(canvas.gameObject);
        // Main is listed by name only; its screen is created further down.
        sm.initialScreens = new[] { "Main" };

        GameObject loading = Ui("LoadingScreen", canvas);
        UILoadingScreen ls = Add<UILoadingScreen>(loading);
        // The 2-second Loading clip is tagged LoadComplete at its end and set as the default
        // state.
        Anim(loading, Clip("Loading", 2f).On(2f, "LoadComplete")).defaultState = "Loading";
        ls.loadingScreenContainer = Ui("LoadingContainer", loading.transform);
        // The main menu container is a sibling on the canvas rather than a child of the loading
        // screen, and the Main screen is parented under it.
        ls.mainMenuContainer = Ui("MainMenu", canvas);

        UIFadeToBlack fade = Add<UIFadeToBlack>(Ui("Fade", canvas));
        fade.underUI = Img("FadeUnderUI", fade.transform, false);
        fade.overUI = Img("FadeOverUI", fade.transform, false);
        fade.underUI.color = fade.overUI.color = Color.black;
        GameNotification note = Add<GameNotification>(Ui("Notification", canvas));
        note.notification = Ui("NotificationPanel", note.transform, false);
        note.notificationText = Label("NotificationText", note.notification.transform);

        // The main menu and its overlays.
        Transform main = Screen("Main", ls.mainMenuContainer.transform).transform;
        // A Text is added to the Play button object, and a LocalisationStringFinder on that object
        // points to that Text.
        gm.playButtonText = Btn("Play", main, gm.StartGame).gameObject.AddComponent<Text>();
        gm.playButtonText.text = "PLAY";
        gm.playButtonLoc = Add<LocalisationStringFinder>(gm.playButtonText.gameObject);
        gm.playButtonLoc.text = gm.playButtonText;
        Btn("Settings", main, () => UIScreenManager.Inst.EnableScreen("Settings"));
        Btn("MoreGames", main, gm.MoreGames);
        Btn("Trailer", main, gm.ViewTrailer);
        Btn("Privacy", main, gm.Privacy);
        Btn("Terms", main, gm.Terms);
        Transform settings = Screen("Settings").transform;
        gm.muteButton = Btn("Mute", settings, gm.ToggleMute);
        // The mute button gets two click listeners: gm.ToggleMute from Btn and toggle.Toggle added
        // below. The toggle starts inactive, with SoundOn and SoundOff images as its targets.
        UIToggle toggle = Add<UIToggle>(gm.muteButton.gameObject);
        toggle.active = false;
        toggle.onTarget = Img("SoundOn", gm.muteButton.transform).gameObject;
        toggle.offTarget = Img("SoundOff", gm.muteButton.transform).gameObject;
        gm.muteButton.onClick.AddListener(toggle.Toggle);
        Btn("Languages", settings, () => UIScreenManager.Inst.EnableScreen("Languages"));
        Btn("SettingsBack", settings, () => UIScreenManager.Inst.DisableScreen("Settings"));
        Btn("LanguagesBack", Screen("Languages").transform, () => UIScreenManager.Inst.DisableScreen("Languages"));
        Transform more = Screen("MoreGames").transform;
        Btn("MoreGames1", more, gm.MoreGames1);
        Btn("MoreGames2", more, gm.MoreGames2);
        // Back hides the MoreGames screen before calling gm.BackFromMoreGames.
        Btn("MoreGamesBack", more, () => { UIScreenManager.Inst.DisableScreen("MoreGames"); gm.BackFromMoreGames(); });

        // In game.
        Transform hud = Screen("HUD").transform;
        gm.fireButton = Ui("Fire", hud);
        // Fire uses a HoldButton instead of a click, so control receives the press and the release
        // as separate calls.
        HoldButton hold = Add<HoldButton>(gm.fireButton);
        hold.down.AddListener(control.FireButtonDown);
        hold.up.AddListener(control.FireButtonUp);
        // The same Fire object also gets an Image, stored in camManager.fireButton.
        camManager.fireButton = Add<Image>(gm.fireButton);
        Btn("Pause", hud, gm.TogglePause);
        gm.zoomButton = Btn("Zoom", hud, camManager.ToggleIronSights).gameObject;
        camManager.ironSightsButtonAnim = Anim(gm.zoomButton, Clip("Bounce", 0.5f));
        gm.mobileControls = new[] { gm.fireButton, gm.zoomButton };
        camManager.thirdPersonReticle = Ui("ThirdPersonReticle", hud);
        camManager.sightUI = Ui("SightUI", hud, false);
        camManager.sniperSightUI = Ui("SniperSightUI", hud, false);
        // Only the first four cannons get reticles. Charge and Sniper types get charge bars on
        // both reticles, and Sniper sight reticles go under sniperSightUI instead of sightUI. For
        // example, a CannonSniper-type cannon gets charge bars on both reticles and a sight
        // reticle under sniperSightUI.
        foreach (Cannon c in new[] { cannons[0], cannons[1], cannons[2], cannons[3] })
        {
            bool charge = c.type == global::Level.CannonCharge || c.type == global::Level.CannonSniper;
            c.mainReticle = Reticle("Reticle_" + c.type, camManager.thirdPersonReticle.transform, charge);
            c.ironSightsReticle = Reticle("SightReticle_" + c.type, c.type == global::Level.CannonSniper ? camManager.sniperSightUI.transform : camManager.sightUI.transform, charge);
            c.reticleT = (RectTransform)c.mainReticle.transform;
            c.ironSightsReticleT = (RectTransform)c.ironSightsReticle.transform;
        }
        // Play starts with cannon 0's main reticle.
        control.currentReticle = cannons[0].mainReticle;
        // The casts require cannons[1], [2] and [3] to be a CannonMachine, a CannonFlightMode and
        // a CannonSniper; any other class throws InvalidCastException and stops the build.
        CannonMachine machine = (CannonMachine)cannons[1];
        machine.reticleAnim = machine.mainReticle.anim;
        CannonFlightMode flight = (CannonFlightMode)cannons[2];
        flight.reticleAnim = flight.mainReticle.anim;
        CannonSniper sniper = (CannonSniper)cannons[3];
        sniper.scopeAnimator = Anim(camManager.sniperSightUI, Clip("Fire", 0.3f));
        // Reload is a registered screen holding a bar with value 100 and a marker, whose
        // RectTransforms are both stored on the sniper.
        sniper.reloadScreen = Screen("Reload");
        sniper.reloadBar = Bar("ReloadBar", sniper.reloadScreen.transform, 100f, false);
        sniper.reloadRt = (RectTransform)sniper.reloadBar.transform;
        sniper.markerRt = (RectTransform)Ui("ReloadMarker", sniper.reloadScreen.transform).transform;
        sniper.reloadButton = Btn("ReloadButton", hud, sniper.Reload, false).gameObject;
        sniper.ammoIndicator = Ui("Ammo", hud, false);
        // Five rounds, and the icon and animator arrays match by index; each round has Idle, Empty
        // and Reload clips.
        sniper.ammoAnimators = new Animator[5];
        sniper.ammoIcons = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            sniper.ammoIcons[i] = Img("Round" + i, sniper.ammoIndicator.transform);
            sniper.ammoAnimators[i] = Anim(sniper.ammoIcons[i].gameObject, Clip("Idle", 1f), Clip("Empty", 0.2f), Clip("Reload", 0.3f));
        }
        UIZoomScroll zoom = Add<UIZoomScroll>(Ui("ZoomScroll", camManager.sniperSightUI.transform));
        zoom.cannonSniper = sniper;
        zoom.zoomSlider = Add<Slider>(Ui("ZoomSlider", zoom.transform));
        zoom.zoomSliderAnimator = Anim(zoom.zoomSlider.gameObject, Clip("Zoom", 1f));
        zoom.zoomAmountText = Label("ZoomAmount", zoom.transform);

        // The health bar belongs to the ship, and its Idle and Repair clips sit on the screen
        // object.
        Transform health = Screen("Health").transform;
        ship.healthBar = Bar("HealthBar", health, 100f, true);
        gm.healthbarAnim = Anim(health.gameObject, Clip("Idle", 1f, true), Clip("Repair", 0.5f));
        Transform coin = Screen("Coin").transform;
        gm.goldHudCoin = Ui("GoldCoin", coin);
        gm.blueHudCoin = Ui("BlueCoin", coin);
        Transform boss = Screen("BossHealth").transform;
        // FindObjectOfType returns null when no EnemyManager is in the scene, and the next line
        // would then throw, so one must exist before BuildUI runs.
        EnemyManager em = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        em.bossHealthBar = Bar("BossHealthBar", boss, 100f, true);
        em.healthBarContainer = Ui("Markers", canvas).transform;
        // Double damage and double coins each get the same In, Low and Out clips, with a timer
        // label under them.
        gm.damageAnim = Anim(Ui("DoubleDamage", hud, false), Clip("In", 0.5f), Clip("Low", 3f), Clip("Out", 0.5f));
        gm.damageText = Label("DamageTimer", gm.damageAnim.transform);
        gm.coinsAnim = Anim(Ui("DoubleCoins", hud, false), Clip("In", 0.5f), Clip("Low", 3f), Clip("Out", 0.5f));
        gm.coinsText = Label("CoinsTimer", gm.coinsAnim.transform);
        gm.fpsCounter = Label("Fps", hud);

        Transform pause = Screen("Pause").transform;
        Btn("Resume", pause, gm.TogglePause);
        Btn("HowToPlay", pause, gm.HowToPlay);
        Btn("PauseMainMenu", pause, gm.MainMenu);
        Transform over = Screen("GameOver").transform;
        gm.enemiesKilled = Label("EnemiesKilled", over);
        gm.wavesCompleted = Label("WavesCompleted", over);
        Btn("Restart", over, gm.RestartGame);
        Btn("GameOverMainMenu", over, gm.MainMenu);

        BuildHelp();
        BuildUpgrade();
        BuildSmallParts();
        // This copy runs after all the builders so that later screens such as Upgrade and
        // Completed are included; any screen created after it would be missing from the manager.
        sm.screens = screens.ToArray();
    }

    /// <summary>
    /// Help pages are built under helpUi without Screen. Two-page cannons get a Next button that
    /// calls ShowHelpScreen2 and a Close button that calls HideHelpScreen, the machine cannon has
    /// one page, and cannon 2 has none.
    /// </summary>
    static void BuildHelp()
    {
        gm.helpUi = Ui("HelpUI", canvas, false);
        gm.helpScreen = Ui("Help", gm.helpUi.transform, false);
        CannonRegular charge = (CannonRegular)cannons[0];
        charge.helpScreen1 = Ui("HelpCharge1", gm.helpUi.transform, false);
        Btn("HelpCharge1Next", charge.helpScreen1.transform, charge.ShowHelpScreen2);
        charge.helpScreen2 = Ui("HelpCharge2", gm.helpUi.transform, false);
        Btn("HelpCharge2Close", charge.helpScreen2.transform, charge.HideHelpScreen);
        CannonMachine machine = (CannonMachine)cannons[1];
        machine.helpScreen = Ui("HelpMachine", gm.helpUi.transform, false);
        Btn("HelpMachineClose", machine.helpScreen.transform, machine.HideHelpScreen);
        CannonSniper sniper = (CannonSniper)cannons[3];
        sniper.helpScreen1 = Ui("HelpSniper1", gm.helpUi.transform, false);
        Btn("HelpSniper1Next", sniper.helpScreen1.transform, sniper.ShowHelpScreen2);
        sniper.helpScreen2 = Ui("HelpSniper2", gm.helpUi.transform, false);
        Btn("HelpSniper2Close", sniper.helpScreen2.transform, sniper.HideHelpScreen);
    }

    static void BuildUpgrade()
    {
        Transform up = Screen("Upgrade").transform;
        UIUpgradeScreen u = Add<UIUpgradeScreen>(up.gameObject);
        gm.upgradeScreen = u;
        u.roundComplete = Label("RoundComplete", up);
        u.enemyCount = Label("EnemyCount", up);
        u.enemyCountBonus = Label("EnemyCountBonus", up);
        u.accuracy = Label("Accuracy", up);
        u.accuracyBonus = Label("AccuracyBonus", up);
        u.coinsEarned = Label("CoinsEarned", up);
        // coinCounter starts at "0" and sits under the object found as "Coin", which BuildUI
        // creates as a screen earlier, so BuildUpgrade must run after that.
        u.coinCounter = Label("CoinCounter", Engine.Find("Coin").transform, "0");
        u.accuracyCost = Label("AccuracyCost", up);
        u.maxHealthCost = Label("MaxHealthCost", up);
        u.damageCost = Label("DamageCost", up);
        u.repairCost = Label("RepairCost", up);
        // Each row has five pip images, and the full and empty sprites are shared by all three
        // rows.
        u.fullPip = new Sprite("FullPip");
        u.emptyPip = new Sprite("EmptyPip");
        u.accuracyPips = Pips("AccuracyPip", up);
        u.maxHealthPips = Pips("MaxHealthPip", up);
        u.damagePips = Pips("DamagePip", up);
        u.accuracyButton = Btn("BuyAccuracy", up, gm.PurchaseAccuracy).gameObject;
        u.maxHealthButton = Btn("BuyMaxHealth", up, gm.PurchaseMaxHealth).gameObject;
        u.damageButton = Btn("BuyDamage", up, gm.PurchaseDamage).gameObject;
        u.repairButton = Btn("BuyRepair", up, gm.PurchaseRepair).gameObject;
        gm.goldEorCoin = Ui("GoldEorCoin", up);
        gm.blueEorCoin = Ui("BlueEorCoin", up);
        // Continue follows the same pattern as Play: a Text on the button object, plus a
        // LocalisationStringFinder pointing to it.
        gm.continueButtonText = Btn("Continue", up, gm.ResumeGameFade).gameObject.AddComponent<Text>();
        gm.continueButtonText.text = "CONTINUE";
        gm.continueButtonLoc = Add<LocalisationStringFinder>(gm.continueButtonText.gameObject);
        gm.continueButtonLoc.text = gm.continueButtonText;
        // The completed screen reuses ResumeGameFade and MoreGames as its button handlers.
        Transform done = Screen("Completed").transform;
        Label("CompletedTitle", done, "BONUS LEVEL COMPLETE");
        Btn("CompletedContinue", done, gm.ResumeGameFade);
        Btn("CompletedMoreGames", done, gm.MoreGames);
    }

    /// <summary>
    /// Always five images, named name0 to name4, with the same parent.
    /// </summary>
    static Image[] Pips(string name, Transform parent)
    {
        Image[] pips = new Image[5];
        for (int i = 0; i < 5; i++) pips[i] = Img(name + i, parent);
        return pips;
    }

    /// <summary>One object for each small part of the scene.</summary>
    static void BuildSmallParts()
    {
        // The modifier's image is on its own object, driving the _Shimmer property at 0.5.
        UIImageMaterialModifier modifier = Add<UIImageMaterialModifier>(Ui("WaterShimmer", canvas));
        modifier.image = Add<Image>(modifier.gameObject);
        modifier.propertyName = "_Shimmer";
        modifier.value = 0.5f;
        GameObject joy = Ui("Joystick", canvas);
        ((RectTransform)joy.transform).sizeDelta = new Vector2(100, 100);
        UIJoystickControl joystick = Add<UIJoystickControl>(joy);
        joystick.scrollHandle = (RectTransform)Ui("Handle", joy.transform).transform;
        joystick.labelHoriz = Label("JoystickHorizontal", joy.transform);
        joystick.labelVert = Label("JoystickVertical", joy.transform);
        Add<UIDebugElement>(Ui("DebugPanel", canvas));
        UIScreenCrack crack = Add<UIScreenCrack>(Ui("ScreenCrack", canvas));
        crack.vignetteAnim = Anim(crack.gameObject, Clip("Static", 0.5f), Clip("Flash", 0.3f));
    }
}
