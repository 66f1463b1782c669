/*
 * Runs the game's top-level flow as a scene singleton reached through Inst: main menu, cannon
 * rounds, flying mode, end-of-round upgrades, death, pause and help. Round progress, score,
 * upgrade levels and flags live in static properties, so other classes read them directly and they
 * outlive the scene reload done by MainMenu, while the high score and the per-cannon played flags
 * go to PlayerPrefs. StartGame (or RestartGame) begins play, EorFade fades into Eor and the
 * upgrade or completed screen, ResumeGameFade then ResumeGame starts the next level, and GameOver
 * ends a run. Coins from kills pay for capped upgrades and repairs, and during cannon rounds
 * power-ups spawn on a timer, with the double-coins bonus run by coroutines that StopPowerup
 * cancels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Heyzap;
using ImpactReaction;

public class GameManager : MonoBehaviour {

  #region Inspector-assigned Variables/Components
    public int debugStartingRound;
    public int debugStartingDifficulty;
    public int debugStartingAccuracyLevel;
    public int debugStartingHealthLevel;
    public int debugStartingDamageLevel;
    public UIUpgradeScreen upgradeScreen;
    public Transform mainMenuCamLocator;
    public Animator camAnim;
    public CameraManager shipCam;
    public Animator healthbarAnim;
    public Text wavesCompleted;
    public Text enemiesKilled;
    /// <summary>
    /// Turned into enemyPointsTable in Awake; each enemy type may appear only once, as
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    public EnemyPointsAssignment[] enemyPointsAssignments;
    public int pointsForAllEnemiesKilled;
    public int[] pointsForPerfectAccuracyPerDifficulty;
    public float[] recoilMultiplierPerUpgrade;
    public float[] spreadMultiplierPerUpgrade;
    public float[] scopeWanderMultiplierPerUpgrade;
    /// <summary>
    /// PurchaseMaxHealth reads this with the level after it is raised, so the entries it uses are 1
    /// to 5.
    /// </summary>
    public int[] maxHealthPerUpgrade;
    public float[] chargeCannonMinDamagePerUpgrade, chargeCannonMaxDamagePerUpgrade, machineCannonDamagePerUpgrade, sniperCannonDamagePerUpgrade;
    /// <summary>
    /// Indexed by an upgrade's current level, 0 to 5, so it needs six entries; each purchase
    /// function reads it before checking the level cap.
    /// </summary>
    public int[] costPerUpgradeLevel;
    public int[] costPerRepairsUsed;
    public GameObject tracks;
    public GameObject mainMenuScenery;
    public GameObject[] environmentScenery;
    public FlyingModeGame flyingModeGame;
    public Transform flyingModeCamLocator;
    public GameObject zoomButton;
    public GameObject fireButton;
    public GameObject mainShipModel;
    public GameObject[] shipModels;
    public GameObject deathScene;
    public Animator deathAnim, introAnim;
    public Transform shipDeathLocator;
    public GameObject helpUi;
    public GameObject helpScreen;
    public GameObject[] mobileControls, powerUps, powerUpsFM;
    public Animator damageAnim, coinsAnim;
    public Text damageText, coinsText;
    /// <summary>
    /// Spawn attempt interval range in seconds, the local offsets of a spawned power-up, and the
    /// Ship.TweenTimer value after which PowerUpTimer stops spawning.
    /// </summary>
    public float minPowerUpInterval, maxPowerUpInterval, powerUpSpawnDistance, powerUpSpawnHeight, powerUpLatestSpawnTime, minPowerUpZ, maxPowerUpZ, healthPowerUpPct;
    /// <summary>
    /// The double-coins "Low" warning is scheduled at coinPowerUpTime minus 3 seconds.
    /// </summary>
    public float damagePowerUpTime, coinPowerUpTime;
    public Text fpsCounter;
    public float fpsInterval;

    /// <summary>
    /// Indexed by CurrentDifficultyHue in UpdateColours; a fresh StartGame goes back to entry 0.
    /// </summary>
    public HueSet[] difficdultyHueProgression;

    public GameObject goldHudCoin, blueHudCoin;
    public GameObject goldEorCoin, blueEorCoin;
		
    public string trailerUrl, moreGamesUrl1, moreGamesUrl2, privacyUrl, termsUrl;

    public Text playButtonText;
    public LocalisationStringFinder playButtonLoc;
    public Text continueButtonText;
    public LocalisationStringFinder continueButtonLoc;
    public const string HI_SCORE = "hiScore";

    public UnityEngine.UI.Button muteButton;
  #endregion

    /// <summary>
    /// Inspector pairs of enemy type and coins per kill, copied into enemyPointsTable in Awake.
    /// </summary>
    [System.Serializable]
    public class EnemyPointsAssignment {
        public Enemy.EnemyType type;
        public int pointsPerKill;
    }

    /// <summary>
    /// GameOver returns at once when State is already Dead, and BackFromMoreGames acts only in Eor;
    /// StartGame, ResumeGame, EorFade, GameOver and the help functions write it.
    /// </summary>
    public enum GameState {
        MainMenu,
        InGame,
        Dead,
        FlyingMode,
        Eor,
        Help
    }

    public IEnumerator PowerupCoroutine {
        get;
        set;
    }
    IEnumerator powerupLowCoroutine;

    /// <summary>
    /// Rebuilt in each Awake; ScoreKill uses the indexer, so a type not listed throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<Enemy.EnemyType, int> enemyPointsTable;
    /// <summary>
    /// Like every static below, this outlives the scene reload in MainMenu; StartGame zeroes the
    /// run values only when not restarting.
    /// </summary>
    public static int Difficulty {
        get;
        set;
    }
    public static GameState State { 
        get; 
        set; 
    }
    public static GameState NextState {
        get;
        set;
    }
    public static int WavesCompleted {
        get;
        set;
    }
    /// <summary>
    /// Coins gained in the current level: raised with CurrentScore but not lowered by purchases,
    /// and zeroed in ResumeGame.
    /// </summary>
    public static int RoundScore {
        get;
        set;
    }
    public static int CurrentScore {
        get;
        set;
    }
    /// <summary>
    /// EnemiesSpawned and EnemiesKilled are per level and zeroed in ResumeGame; the Total pair
    /// spans the whole run and feeds the game over tally.
    /// </summary>
    public static int EnemiesSpawned {
        get;
        set;
    }
    public static int EnemiesKilled {
        get;
        private set;
    }
    public static int TotalEnemiesSpawned {
        get;
        set;
    }
    public static int TotalEnemiesKilled {
        get;
        private set;
    }
    public static int ShotsFired {
        get;
        set;
    }
    public static int ShotsHit {
        get;
        set;
    }
    /// <summary>
    /// Upgrade levels run from 0 to 5: purchases refuse at 5, and a fresh StartGame resets them to
    /// 0.
    /// </summary>
    public static int AccuracyLevel {
        get;
        private set;
    }
    public static int MaxHealthLevel {
        get;
        private set;
    }
    public static int DamageLevel {
        get;
        private set;
    }    
    /// <summary>
    /// Price of the next level of the upgrade; at level 5 it still reads entry 5.
    /// </summary>
    public static int AccuracyCost {
        get {
            return Inst.costPerUpgradeLevel[AccuracyLevel];
        }
    }
    public static int MaxHealthCost {
        get {
            return Inst.costPerUpgradeLevel[MaxHealthLevel];
        }
    }
    public static int DamageCost {
        get {
            return Inst.costPerUpgradeLevel[DamageLevel];
        }
    }
    public static int RepairCost {
        get {
            // There is one cost per repair already bought; past the array's end the last cost
            // repeats.
            return Inst.costPerRepairsUsed[Mathf.Min(Repairs, Inst.costPerRepairsUsed.Length - 1)];
        }
    }    
    /// <summary>
    /// This class only ever increments it, so RepairCost climbs with each repair until it reaches
    /// the last array entry.
    /// </summary>
    public static int Repairs {
        get;
        private set;
    }
    /// <summary>
    /// While true, ScoreKill doubles kill points.
    /// </summary>
    public static bool DoubleCoins {
        get;
        private set;
    }
    /// <summary>
    /// True only for the duration of the StartGame call made by RestartGame; StartGame clears it
    /// near its end.
    /// </summary>
    public static bool Restarting {
        get;
        private set;
    }
    /// <summary>
    /// Mirrors the last value passed to SwichSubModels.
    /// </summary>
    public static bool SubModel {
        get;
        private set;
    }
    public static bool ShowHelp {
        get;
        private set;
    }
    /// <summary>
    /// Set at once on pause, but cleared only 0.1 s after unpause through DelayedUnpauseFlag.
    /// </summary>
    public static bool Paused {
        get;
        private set;
    }
    /// <summary>
    /// Applied in Awake through SetMute; being static, it carries a mute choice across the scene
    /// reload.
    /// </summary>
    public static bool Muted {
        get;
        set;
    }
    public static int CurrentDifficultyHue {
        get;
        set;
    }
    private static GameManager _inst;
    /// <summary>
    /// Private copy of the scene skybox made in Awake, so the tints from UpdateColours change the
    /// copy rather than the shared material asset.
    /// </summary>
    private Material skyboxMat;
    /// <summary>
    /// Fog distances captured by StartFlyingMode and put back by FinishFlyingMode.
    /// </summary>
    private float initialFogStart, initialFogEnd;
    /// <summary>
    /// Gate for ResumeGameFade: cleared when Eor starts and set 1 s later by EnableResume.
    /// </summary>
    private bool resumeEnabled = false;
    private bool showAllHelp = false;
    /// <summary>
    /// Movie for ResumeGame to play once; empty means none. StartNeverLand and the Neverland branch
    /// of Eor set it; StartGame and ResumeGame clear it.
    /// </summary>
    private string playMovieOnResume = string.Empty;

    private float levelStartHealth; // store this to reset after restart in FM level
    /// <summary>
    /// Restored by SetScore on restart, so coins won or spent since the level began are undone.
    /// </summary>
    private int levelStartCoins;
    
    /// <summary>
    /// The setter keeps the larger of the stored and given values, so the stored score never falls:
    /// stored 120 and set 80 leaves 120.
    /// </summary>
    public static int HiScore {
        set {
            PlayerPrefs.SetInt("HiScore", Mathf.Max(HiScore, value));
        }
        get {
            return PlayerPrefs.GetInt("HiScore", 0);
        }
    }

    /// <summary>
    /// The three played flags are stored as 1 or 0 in PlayerPrefs, so they persist between
    /// launches; StartMusic starts the main music only once ChargeCannonPlayed is set.
    /// </summary>
    public static bool ChargeCannonPlayed {
        set {
            PlayerPrefs.SetInt("ChargeCannonPlayed", value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt("ChargeCannonPlayed", 0) > 0;
        }
    }

    public static bool MachineCannonPlayed {
        set {
            PlayerPrefs.SetInt("MachineCannonPlayed", value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt("MachineCannonPlayed", 0) > 0;
        }
    }
    
    public static bool SniperCannonPlayed {
        set {
            PlayerPrefs.SetInt("SniperCannonPlayed", value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt("SniperCannonPlayed", 0) > 0;
        }
    }

    /// <summary>
    /// Finds the manager on first use and caches it; Unity's bool test is false for a destroyed
    /// object, so after a scene reload the next access searches again.
    /// </summary>
    public static GameManager Inst {
        get {
            if (_inst)
                return _inst;
            _inst = FindObjectOfType<GameManager>();
            return _inst;
        }
    }

    #region Public Functions
    /// <summary>
    /// Points come from enemyPointsTable and double during the coin bonus, so 25 becomes 50; both
    /// the level and the run kill counts rise by one.
    /// </summary>
    public void ScoreKill(Enemy.EnemyType type) {
        AddScore(enemyPointsTable[type] * (DoubleCoins ? 2 : 1));
        EnemiesKilled++;
        TotalEnemiesKilled++;
    }
  #endregion

  #region Private and Protected Functions
    void Awake() {
        Time.timeScale = 1;
        // allocate and release about 1mb up front so the heap is grown before play
        object[] dummyData = new object[1024];
        for (int i = 0; i < 1024; i++) {
            dummyData[i] = new byte[1024];
        }
        dummyData = null;
        Input.gyro.updateInterval = 0f;

        Application.targetFrameRate = 60;

        skyboxMat = new Material(RenderSettings.skybox);
        RenderSettings.skybox = skyboxMat;

        // Needs skyboxMat from the lines above; applies hue entry CurrentDifficultyHue, which
        // being static may still hold a value from before a reload.
        UpdateColours();

        enemyPointsTable = new Dictionary<Enemy.EnemyType, int>();
        for (int i = 0; i < enemyPointsAssignments.Length; i++) {
            enemyPointsTable.Add(enemyPointsAssignments[i].type, enemyPointsAssignments[i].pointsPerKill);
        }

        ShowHelp = true;

        SetMute(Muted);
    }

    /// <summary>
    /// Puts the game in the main menu with cannon control off and SFX silenced; StartGame turns SFX
    /// back on. The power-up timer started here runs for the object's lifetime and checks State
    /// itself.
    /// </summary>
    public void Start() {
        State = GameState.MainMenu;
        shipCam.SnapCamera(mainMenuCamLocator);
        AudioController.Play("Music_Splash");
        AudioController.SetCategoryVolume("SFX", 0f);
        CannonControl.ControlEnabled = false;
        StartCoroutine(PowerUpTimer());

        // When mute carried over from before a reload, the mute button's click handlers are run as
        // if it were pressed.
        if (Muted) {
            muteButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Back key closes the first open screen among Settings, Languages and MoreGames, checked in
    /// that order, and quits only when none of them is open and Main is.
    /// </summary>
    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (UIScreenManager.Inst.IsEnabled("Settings")) {
                UIScreenManager.Inst.DisableScreen("Settings");
            }
            else if (UIScreenManager.Inst.IsEnabled("Languages")) {
                UIScreenManager.Inst.DisableScreen("Languages");
            } else if (UIScreenManager.Inst.IsEnabled("MoreGames")) {
                UIScreenManager.Inst.DisableScreen("MoreGames");
            } else if (UIScreenManager.Inst.IsEnabled("Main")) {
                Application.Quit();
            }
        }
    }
    #endregion
    
	#region Buttons
    /// <summary>
    /// Returns to the menu by reloading the current scene. Statics survive the reload, so Paused is
    /// cleared by hand, and the audio controller instance is destroyed before the load.
    /// </summary>
    public void MainMenu() {
        iTween.Stop();
        Destroy(AudioController.Instance);
        Paused = false;
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Leaves the pause screen and, through the showAll path of ShowHelpScreen, opens the charge
    /// cannon's help without changing State or time scale.
    /// </summary>
    public void HowToPlay() {
        UIScreenManager.Inst.DisableScreen("Pause");
        ShowHelpScreen(true);

    }

    /// <summary>
    /// Sets the global audio volume to 0 or 1 and records the choice in the static Muted.
    /// </summary>
    public void SetMute(bool mute) {
        AudioController.SetGlobalVolume(mute ? 0f : 1f);
        Muted = mute;
    }

    public void ToggleMute() {
        SetMute(!Muted);
    }
	#endregion
    
    #region UI
    IEnumerator Fps() {
        while (true) {
            yield return new WaitForSeconds(fpsInterval);
            
            fpsCounter.text = (int)(1f / Time.deltaTime) + " fps";
        }
    }
    #endregion

    #region Game States
    /// <summary>
    /// Begins a run or, with Restarting set, replays the current level. A fresh start resets hue,
    /// counters, score and upgrade levels and plays the intro animation and camera move; a restart
    /// keeps upgrades and run totals, brings back the coins and health saved when the level began,
    /// and turns on control and the HUD at once.
    /// </summary>
    public void StartGame() {
        if (GameScripter.CurrentScenery && !Restarting)
            Destroy(GameScripter.CurrentScenery);

        playMovieOnResume = string.Empty;

        if (!Restarting) {
            CurrentDifficultyHue = 0;
            UpdateColours();
        }

        tracks.SetActive(true);
        Time.timeScale = 1f;
        CameraManager.Inst.SetIronSights(false, true);
        AudioController.Stop("Music_Main");
        CannonControl.Inst.CurrentCannon.ShowHelpScreen(false);

        deathScene.SetActive(false);
        shipCam.gameObject.SetActive(true);

        EnemyManager.Inst.Reset();

        State = GameState.InGame;
        UIFadeToBlack.Inst.FadeIn(0.5f, UIFadeToBlack.FadeType.OverUI);
        UIScreenManager.Inst.DisableScreen("Main");
        UIScreenManager.Inst.DisableScreen("GameOver");
        UIScreenManager.Inst.DisableScreen("HUD");
        UIScreenManager.Inst.DisableScreen("Reload");

        UIScreenManager.Inst.EnableScreen("Health");
        UIScreenManager.Inst.EnableScreen("Coin");
       

        UIFadeToBlack.Inst.FadeIn(10f, UIFadeToBlack.FadeType.UnderUI);

        if (!Restarting) {
            WavesCompleted = -1;
            EnemiesSpawned = EnemiesKilled = TotalEnemiesSpawned = TotalEnemiesKilled = 0;
            Difficulty = 0;
        }
         
        AudioController.Play("Start_Proto");
        AudioController.Play("Crowd_Amb");
        // Music categories come up 0.1 s later through StartMusic.
        StartCoroutine(EdUtils.Delay(0.1f, StartMusic));
        AudioController.Play("AirRaid");
        AudioController.Stop("Music_Splash");
        AudioController.Play("Ambience");
        AudioController.SetCategoryVolume("SFX", 1f);

       
        if (!Restarting)
           SetScore(0);

        LowerResolution(true);

        if (!Restarting) {
            Difficulty = 0;
            AccuracyLevel = 0;
            MaxHealthLevel = 0;
            DamageLevel = 0;
        }

        // Ship and cannon are set up only after the counters and levels above are reset.
        Ship.Inst.StartGame();
        CannonControl.Inst.SetCannon(GameScripter.CurrentCannon);
        if (!Restarting) {
            camAnim.Play("Intro", 0);
            shipCam.SnapCamera(shipCam.transitionTransform, CannonControl.Inst.cannons[(int)GameScripter.CurrentCannon].cameraPosition, true);
            SwichSubModels(false);


            CameraManager.SkipFrame = true;
            CameraManager.EnableCannonControlOnTransformSwtch = true;


            introAnim.Play("Intro");
            CameraManager.StopIntroAnimOnTransformSwtch = true;
            // Level start health and coins are saved for a later restart; ResumeGame saves them
            // again each time a level begins.
            levelStartHealth = Ship.Inst.healthBar.NormalisedValue;
            levelStartCoins = CurrentScore;
        }
        else {
            CannonControl.ControlEnabled = true;
            FlyingModeGame.ControlEnabled = true;

            UIScreenManager.Inst.EnableScreen("Health");
            UIScreenManager.Inst.EnableScreen("Coin");
            UIScreenManager.Inst.EnableScreen("HUD");

            damageAnim.Play("Out");
            coinsAnim.Play("Out");

            // after restart if we play FM5 we start with at least 50% life
            Ship.Inst.healthBar.SetNormalisedValue(Mathf.Max(levelStartHealth, 0.5f));
            SetScore(levelStartCoins);
            // Health matches the bar: a saved fraction of 0.3 gives 0.5 of Ship.MaxHealth, while
            // 0.8 stays 0.8.
            Ship.Inst.Health = Ship.MaxHealth * Mathf.Max(levelStartHealth, 0.5f);

            if (CannonControl.Inst.CurrentCannon.type == Level.CannonMachine) {
                CannonControl.Inst.cannons[(int)Level.CannonCharge].mainReticle.gameObject.SetActive(false);
            }
        }

        // Blue coins show only in the Neverland level and gold coins everywhere else.
        goldHudCoin.SetActive(GameScripter.CurrentLevel != Level.Neverland);
        blueHudCoin.SetActive(GameScripter.CurrentLevel == Level.Neverland);

        Restarting = false;
        StopPowerup();

        System.GC.Collect();
    }

    /// <summary>
    /// Stops power-ups first, then sets the flag so StartGame takes its restart branch.
    /// </summary>
    public void RestartGame() {
        StopPowerup();
        Restarting = true;
        StartGame();
    }

    public void StartMusic() {
        AudioController.SetCategoryVolume("Music", 1f);
        AudioController.SetCategoryVolume("Ambience", 1f);
        AudioController.SetCategoryVolume("SFX", 1f);
        if (ChargeCannonPlayed)
            AudioController.Play("Music_Main");
    }

    /// <summary>
    /// Ends a run once. FlyingMode is checked before State becomes Dead at the end, so flying mode
    /// is finished only when the run died in it.
    /// </summary>
    public void GameOver(bool musicSting = true) {
        if (State == GameState.Dead)
            return;

        StopPowerup();
        

        if (CannonControl.Inst.CurrentCannon.type == Level.CannonSniper)
            ((CannonSniper)CannonControl.Inst.CurrentCannon).reloadScreen.SetActive(false);
        
        iTween.Stop();

        CameraManager.Inst.SetIronSights(false);

        AudioController.Play("Music_Sting_Fail");
        AudioController.Stop("Music_Main");
        AudioController.Stop("Music_FlyingMode");
        AudioController.Stop("Music_Neverland");
        AudioController.Stop("Crowd_Amb");
        AudioController.Stop("FlyingMode");
        AudioController.Stop("Ambience");

        UIScreenManager.Inst.DisableScreen("HUD");
        UIScreenManager.Inst.DisableScreen("Health");
        UIScreenManager.Inst.DisableScreen("Coin");
        UIScreenManager.Inst.DisableScreen("BossHealth");

        UIScreenManager.Inst.DisableScreen("Reload");

        if (State == GameState.FlyingMode)
            Ship.Inst.FinishFlyingMode(true);

        CannonControl.ControlEnabled = false;
        EnemyManager.Inst.Reset();
        tracks.SetActive(false);

        // set the ship at the death locator point
        Ship.Inst.T.parent = shipDeathLocator;
        Ship.Inst.T.localPosition = Vector3.zero;
        Ship.Inst.T.localRotation = Quaternion.identity;

        // GameOverScreen clears the parent again; setting Transform.parent keeps the world pose,
        // so the ship stays at the locator but unparented.
        GameOverScreen();

        CameraManager.Inst.RemoveIronSightsUI();

        State = GameState.Dead;
    }

    public void GameOverScreen() {
        Ship.Inst.T.parent = null;
        LowerResolution(false);
        UIScreenManager.Inst.EnableScreen("GameOver");
        // Run totals, e.g. 14 kills of 20 spawned shows "14/20".
        enemiesKilled.text = TotalEnemiesKilled + "/" + TotalEnemiesSpawned;
        wavesCompleted.text = WavesCompleted.ToString();

        // The run's total kills are reported as the score.
        SocialHandler.ReportScore (TotalEnemiesKilled);
    }

    /// <summary>
    /// Leaves iron sights where needed, fades to black over 2 s and passes Eor as the fade's
    /// callback; State is Eor from the start of the fade.
    /// </summary>
    public void EorFade() {
        if (!GameScripter.CurrentFlightMode && GameScripter.CurrentLevel != Level.CannonMachine && CameraManager.IronSights)
            CameraManager.Inst.SetIronSights(false);

        UIFadeToBlack.Inst.FadeOut(2f, UIFadeToBlack.FadeType.OverUI, Eor);
        State = GameState.Eor;
    }

	/// <summary>
	/// Builds the end-of-round screen behind the fade: Neverland gets the completed screen and
	/// queues its outro movie, other levels get the upgrade screen. It also silences cannon and SFX
	/// sound, turns off control and sub models, and lets ResumeGameFade act only after 1 s.
	/// </summary>
	public void Eor() {
        UIFadeToBlack.Inst.FadeIn(0.5f, UIFadeToBlack.FadeType.OverUI);

        resumeEnabled = false;
        StartCoroutine(EdUtils.Delay(1f, EnableResume));

        goldEorCoin.SetActive(GameScripter.CurrentLevel != Level.Neverland);
        blueEorCoin.SetActive(GameScripter.CurrentLevel == Level.Neverland);

        // Releases a held fire button before control is turned off.
        CannonControl.Inst.CurrentCannon.FireButtonUp();

        if (CannonControl.Inst.CurrentCannon.type == Level.CannonSniper)
            ((CannonSniper)CannonControl.Inst.CurrentCannon).reloadScreen.SetActive(false);

        if (GameScripter.CurrentLevel == Level.Neverland) {
            UIScreenManager.Inst.EnableScreen("Completed");

            AudioController.Stop("Music_Main");
            AudioController.Stop("Music_FlyingMode");
            AudioController.Stop("Crowd_Amb");
            AudioController.Play("Music_Sting_Win");
            AudioController.Stop("FlyingMode");
            AudioController.Stop("Music_Neverland");

            // finally, play outro movie after fade is over
            playMovieOnResume = "Neverland_Out.mp4";
        }
        else {
            UIScreenManager.Inst.EnableScreen("Upgrade");
        }

        LowerResolution(false);
        GameScripter.Inst.LevelFinished();
        healthbarAnim.SetTrigger("Repair");
        EnemyManager.Inst.Reset();
        UIUpgradeScreen.Inst.UpdateEor();

        AudioController.Stop("Music_Main");
        AudioController.Stop("Music_FlyingMode");
        AudioController.Stop("Crowd_Amb");
        AudioController.Play("Music_Sting_Win");
        AudioController.Stop("FlyingMode");
        AudioController.SetCategoryVolume("Ambience", 0);

        UIScreenManager.Inst.DisableScreen("Reload");
        UIScreenManager.Inst.DisableScreen("HUD");

        SwichSubModels(false);
        CannonControl.ControlEnabled = false;

        AudioController.SetCategoryVolume("Can", 0f);
        AudioController.SetCategoryVolume("SFX", 0f);

        // The health animation goes to idle unless health is low.
        if (!Ship.LowHealth) {
            Ship.Inst.healthAnim.Play("Idle");
        }
        Ship.Inst.NextLevelPostFade();
        
        damageAnim.gameObject.SetActive(false);
        coinsAnim.gameObject.SetActive(false);
	}

    public void EnableResume() {
        resumeEnabled = true;
    }

    /// <summary>
    /// Does nothing until EnableResume has run, 1 s after Eor; then fades out over 1 s and calls
    /// ResumeGame.
    /// </summary>
    public void ResumeGameFade() {
        if (!resumeEnabled)
            return;

        UIFadeToBlack.Inst.FadeOut(1f, UIFadeToBlack.FadeType.OverUI, ResumeGame);
    }

	/// <summary>
	/// Starts the next level after the round-end screen. Per-level counters are zeroed, State
	/// follows GameScripter.CurrentFlightMode, the camera animation is named after the cannon
	/// change (previous and current cannon joined by an underscore) or the Neverland intro, and the
	/// music, notifications and coin icon follow the new level.
	/// </summary>
	public void ResumeGame() {
        // A queued movie plays once and is cleared, so the next resume plays none.
        if (playMovieOnResume != string.Empty) {
            Handheld.PlayFullScreenMovie (playMovieOnResume, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            playMovieOnResume = string.Empty;
        }

        UIFadeToBlack.Inst.FadeIn(0.5f, UIFadeToBlack.FadeType.OverUI);

        LowerResolution(true);

        ShotsHit = ShotsFired = RoundScore = EnemiesSpawned = EnemiesKilled = 0;

        State = GameScripter.CurrentFlightMode ? GameState.FlyingMode : GameState.InGame;
        
        shipCam.SnapCamera(shipCam.transitionTransform, CannonControl.Inst.cannons[(int)GameScripter.CurrentCannon].cameraPosition, true);
        CameraManager.EnableCannonControlOnTransformSwtch = true;

        string anim;
        if (GameScripter.CurrentLevel == Level.Neverland) {
            anim = "Cam_Neverland_In";
            GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("BONUS LEVEL!"), 1f);
        }
        else {
            anim = GameScripter.PreviousCannon + "_" + GameScripter.CurrentCannon;
        }

        camAnim.Play(anim, 0);

        switch(State) {
            case GameState.InGame:
                iTween.Resume();
                mainShipModel.SetActive(true);
                shipModels[(int)CannonControl.Inst.CurrentCannon.type].SetActive(false);
                break;

            case GameState.FlyingMode:
                shipModels[(int)GameScripter.CurrentCannon].SetActive(false);
                SwichSubModels(false);
                break;
        }

        if (GameScripter.CurrentLevel == Level.CannonSniper)
            CameraManager.InitIronSights = true;

        if (GameScripter.CurrentLevel == Level.Neverland)
            FlyingModeGame.Inst.InitNeverland();

        CannonControl.Inst.SetCannon(GameScripter.CurrentCannon);

        UIScreenManager.Inst.DisableScreen("Upgrade");
        UIScreenManager.Inst.DisableScreen("Completed");
        healthbarAnim.SetTrigger("Idle");

        UIScreenManager.Inst.EnableScreen("Health");
        UIScreenManager.Inst.EnableScreen("Coin");
        UIScreenManager.Inst.EnableScreen("HUD");

        
        Time.timeScale = 1;
        CannonControl.Inst.currentReticle.Hide();
                
        if (State == GameState.FlyingMode) {
            if (GameScripter.CurrentLevel == Level.Neverland) {
                AudioController.Play("Music_Neverland");
                AudioController.Stop("FlyingMode");
            } else {
                AudioController.Play("FlyingMode");
                AudioController.Play("Music_FlyingMode");
            }
            AudioController.Stop("Crowd_Amb");
            AudioController.SetCategoryVolume("Ambience", 1f);
        }
        else {
            AudioController.Play("Music_Main");
            AudioController.Play("Crowd_Amb");
            AudioController.Play("Music_Sting_Continue");
            AudioController.SetCategoryVolume("Ambience", 1f);
        }

        iTween.Resume();
        Ship.TweenTimer = 0;
        AudioController.SetCategoryVolume("Can", 1f);
        AudioController.SetCategoryVolume("SFX", 1f);
        CannonControl.Inst.CurrentCannon.ShowHelpScreen(false);

        if (GameScripter.CurrentLevel == Level.FlyingMode1) {
            AudioController.Play("VO_Sailing");
            GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("We're sailing now!"), 2f);
        }

        if (GameScripter.CurrentLevel == Level.FlyingMode2 || GameScripter.CurrentLevel == Level.FlyingMode3) {
            GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("Avoid the zeppelins and fight enemy planes!"), 2f);
        }

        
        goldHudCoin.SetActive(GameScripter.CurrentLevel != Level.Neverland);
        blueHudCoin.SetActive(GameScripter.CurrentLevel == Level.Neverland);

        levelStartHealth = Ship.Inst.healthBar.NormalisedValue;
        levelStartCoins = CurrentScore;
	}

    /// <summary>
    /// Stores the fog distances first so FinishFlyingMode can restore them, then enables and
    /// initialises flying mode and clears enemies.
    /// </summary>
    public void StartFlyingMode() {
        initialFogStart = RenderSettings.fogStartDistance;
        initialFogEnd = RenderSettings.fogEndDistance;

        flyingModeGame.enabled = true;
        flyingModeGame.Init();

        EnemyManager.Inst.Reset();
    }

    public void FinishFlyingMode() {
        RenderSettings.fogStartDistance = initialFogStart;
        RenderSettings.fogEndDistance = initialFogEnd;
        flyingModeGame.Finish();
        flyingModeGame.enabled = false;
    }

    /// <summary>
    /// Queues the intro movie for the next ResumeGame, unless StartGame or Eor replaces it first.
    /// </summary>
    public void StartNeverLand() {
        playMovieOnResume = "Neverland_In.mp4";
        StartFlyingMode();
    }

    IEnumerator StopGame(float delay) {
        yield return new WaitForSeconds(delay);
        Time.timeScale = 0f;
    }
    #endregion

    #region Store
    /// <summary>
    /// Raises both the run and the round totals and refreshes the coin counter.
    /// </summary>
    public void AddScore(int points) {
        CurrentScore += points;
        RoundScore += points;
        upgradeScreen.coinCounter.text = CurrentScore.ToString();
    }

    /// <summary>
    /// Sets both totals to the same value; after a restart both equal the saved coins.
    /// </summary>
    public void SetScore(int points) {
        CurrentScore = points;
        RoundScore = points;
        upgradeScreen.coinCounter.text = CurrentScore.ToString();
    }

    /// <summary>
    /// Only refreshes the counter; purchases call it after changing CurrentScore alone, so
    /// RoundScore keeps what was earned.
    /// </summary>
    public void UpdateScore() {
        upgradeScreen.coinCounter.text = CurrentScore.ToString();
    }

    /// <summary>
    /// Fails with a sound if coins fall short or the level is already 5; otherwise it pays the
    /// current level's price and raises the level. With 300 coins, level 2 and a price of 250,
    /// coins become 50 and the level 3.
    /// </summary>
    public void PurchaseAccuracy() {
        if (CurrentScore < costPerUpgradeLevel[AccuracyLevel] || AccuracyLevel >= 5) {
            AudioController.Play("UI_PurchaseFail");
            return;
        }
        CurrentScore -= costPerUpgradeLevel[AccuracyLevel];
        UpdateScore();
        AccuracyLevel++;
        UIUpgradeScreen.Inst.UpdateUpgrades();
    }

    /// <summary>
    /// Keeps the health fraction across the new maximum: at 0.6 of full and a new maximum of 150,
    /// health becomes 90.
    /// </summary>
    public void PurchaseMaxHealth() {
        if (CurrentScore < costPerUpgradeLevel[MaxHealthLevel] || MaxHealthLevel >= 5) {
            AudioController.Play("UI_PurchaseFail");
            return;
        }
        CurrentScore -= costPerUpgradeLevel[MaxHealthLevel];
        UpdateScore();
        MaxHealthLevel++;
        var normHealth = Ship.Inst.healthBar.NormalisedValue;
        Ship.Inst.RefreshMaxHealth(maxHealthPerUpgrade[MaxHealthLevel]);
        Ship.Inst.healthBar.SetNormalisedValue(normHealth);
        Ship.Inst.Health = maxHealthPerUpgrade[MaxHealthLevel] * normHealth;
        UIUpgradeScreen.Inst.UpdateUpgrades();
    }

    public void PurchaseDamage() {
        if (CurrentScore < costPerUpgradeLevel[DamageLevel] || DamageLevel >= 5) {
             AudioController.Play("UI_PurchaseFail");
            return;
        }
        CurrentScore -= costPerUpgradeLevel[DamageLevel];
        UpdateScore();
        DamageLevel++;
        UIUpgradeScreen.Inst.UpdateUpgrades();
    }

    /// <summary>
    /// Has no level cap; the price is read before Repairs rises, so each purchase pays for the
    /// count so far.
    /// </summary>
    public void PurchaseRepair() {
        if (CurrentScore < RepairCost) {
             AudioController.Play("UI_PurchaseFail");
            return;
        }
        CurrentScore -= RepairCost;
        UpdateScore();
        Repairs++;
        Ship.Inst.Repair(false);
        UIUpgradeScreen.Inst.UpdateUpgrades();
    }
    #endregion

    /// <summary>
    /// Pausing stops time, shows the pause screen, silences ambience, SFX and cannon sound and
    /// pauses music; unpausing reverses each step and lifts Paused 0.1 s later.
    /// </summary>
    public void TogglePause(bool pause) {
        if (pause) {
            Time.timeScale = 0;
            UIScreenManager.Inst.EnableScreen("Pause");
            LowerResolution(false);
            CameraShake.Inst.StopShake();

            AudioController.SetCategoryVolume("Ambience", 0f);
            AudioController.SetCategoryVolume("SFX", 0f);
            AudioController.SetCategoryVolume("Can", 0f);
            AudioController.PauseCategory("Music", 0.4f);
            Paused = true;
            
            GameNotification.Inst.DisableNotification();

        }
        else {
            Time.timeScale = 1;
            UIScreenManager.Inst.DisableScreen("Pause");
            LowerResolution(true);
            AudioController.UnpauseCategory("Music", 0.4f);
            AudioController.SetCategoryVolume("Ambience", 1f);
            AudioController.SetCategoryVolume("Can", 1f);
            AudioController.SetCategoryVolume("SFX", 1f);
            DelayedUnpauseFlag();

        }
    }

    public void TogglePause() {
        TogglePause(!Paused);
    }

    public void ToggleZoomButton(bool enable) {
        zoomButton.SetActive(enable);
    }

    /// <summary>
    /// With on true the main model hides and only the model at the current cannon's type index
    /// shows, or specificModel instead when one is given, and cannons other than
    /// GameScripter.CurrentCannon hide. With on false the main model and every cannon show and
    /// every sub model hides, specificModel included. On true with cannon type index 2,
    /// shipModels[2] alone is active.
    /// </summary>
    public void SwichSubModels(bool on, GameObject specificModel = null) {
        SubModel = on;
        mainShipModel.SetActive(!on);
        for (int i = 0; i < shipModels.Length; i++) {
            shipModels[i].SetActive(((int)CannonControl.Inst.CurrentCannon.type == i) && on && specificModel == null);
        }
        if (specificModel != null) {
            specificModel.SetActive(on);
        }
        for (int i = 0; i < CannonControl.Inst.cannons.Length; i++) {
            CannonControl.Inst.cannons[i].gameObject.SetActive(CannonControl.Inst.cannons[i].type == GameScripter.CurrentCannon || !on);
        }
    }

    /// <summary>
    /// Hides every ship model, main included, without changing SubModel.
    /// </summary>
    public void SwitchOffSubModels() {
        mainShipModel.SetActive(false);
        for (int i = 0; i < shipModels.Length; i++) {
            shipModels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Returns at once unless force is true; with force it halves the screen size when lower is
    /// true and doubles it otherwise, e.g. 1920x1080 to 960x540.
    /// </summary>
    public void LowerResolution(bool lower = true, bool force = false) {
        if (!force)
            return;
        float scale = 0.5f;
        if (!lower)
            scale = 1/scale;
        Screen.SetResolution((int)(Screen.width * scale), (int)(Screen.height * scale), true, 60);
    }

    public void ResetResolution() {
        LowerResolution(false);
    }

    /// <summary>
    /// showAll true opens the charge cannon's help and returns without touching State; otherwise it
    /// enters Help with time stopped, the help UI shown, the cursor unlocked and cannon control
    /// off.
    /// </summary>
    public void ShowHelpScreen(bool showAll = false) {
        if (showAll) {
            CannonControl.Inst.cannons[(int)Level.CannonCharge].ShowHelpScreen(true);
            return ;
        }
        State = GameState.Help;
        Time.timeScale = 0;
        Inst.helpUi.SetActive(true);
        helpScreen.SetActive(true);
        Screen.lockCursor = false;
        CannonControl.ControlEnabled = false;

        showAllHelp = showAll;
    }

    /// <summary>
    /// Restores time and cursor lock and always sets State to InGame; cannon control is not turned
    /// back on here.
    /// </summary>
    public void HideHelpScreen() {
        Inst.helpUi.SetActive(false);
        Time.timeScale = 1;
        Screen.lockCursor = true;
        State = GameState.InGame;
    }

    /// <summary>
    /// CurrentDifficultyHue must be a valid index; fog colour, ambient light and the skybox copy's
    /// _Tint all take that entry.
    /// </summary>
    public void UpdateColours() {
        RenderSettings.fogColor = difficdultyHueProgression[CurrentDifficultyHue].fogColour;
        RenderSettings.ambientLight = difficdultyHueProgression[CurrentDifficultyHue].ambientLightColour;

        skyboxMat.SetColor("_Tint", difficdultyHueProgression[CurrentDifficultyHue].skyBoxTint);
    }

    public void DelayedUnpauseFlag() {
        StartCoroutine(EdUtils.Delay(0.1f, UnpauseFlag));
    }

    public void UnpauseFlag() {
        Paused = false;
    }

    // Cannon rounds get a power-up at random intervals, until powerUpLatestSpawnTime into the round.
    IEnumerator PowerUpTimer() {
        while (true) {
            // The float overload of Random.Range picks a wait anywhere between the two bounds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minPowerUpInterval, maxPowerUpInterval));
            if (State == GameState.InGame && !GameScripter.CurrentFlightMode && Ship.TweenTimer < powerUpLatestSpawnTime)
                SpawnPowerUp();
        }
    }

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so the prefab index is 0 to 2, or 1
    /// to 2 at full health, meaning entry 0 never spawns at full health; powerUps needs at least
    /// three entries.
    /// </summary>
    public void SpawnPowerUp() {
        if (EnemyManager.Inst.BlimpActive) return; // blimp/mecha battle, no power ups
        
        var power = Pooling.Instantiate(powerUps[UnityEngine.Random.Range((Ship.Inst.healthBar.NormalisedValue == 1f ? 1 : 0), 3)], Ship.Inst.T);
        // Placed on the cannon's side: with powerUpSpawnDistance 10 and a left-facing cannon x is
        // -10, otherwise 10.
        power.localPosition = new Vector3(powerUpSpawnDistance * (CannonControl.Inst.CurrentCannon.direction == Direction.Left ? -1 : 1), powerUpSpawnHeight, UnityEngine.Random.Range(minPowerUpZ, maxPowerUpZ));
        power.GetComponent<PowerUp>().Init();
    }

    /// <summary>
    /// endSound plays when the bonus ends, unless it is empty.
    /// </summary>
    public void StartDoubleCoins(string endSound) {
        // A second coins bonus taken while one runs replaces its timer and its "Low" warning.
        if (DoubleCoins) {
            StopCoroutine(PowerupCoroutine);
            StopCoroutine(powerupLowCoroutine);
        }
        DoubleCoins = true;
        coinsAnim.gameObject.SetActive(true);
        coinsAnim.Play("In", 0);

        StartCoroutine(powerupLowCoroutine = EdUtils.Delay(coinPowerUpTime - 3, () => {
            coinsAnim.SetTrigger("Low");
        }));

        // PowerupCoroutine and powerupLowCoroutine are kept so StopPowerup can stop these exact timers.
        StartCoroutine(PowerupCoroutine = EdUtils.TimerLoop(coinPowerUpTime, (f) => {
            // Whole seconds shown as minutes and seconds: with coinPowerUpTime 90 and f 0.5, 45
            // shows "0:45"; with f 1, 90 shows "1:30".
            var power = (int)(f * coinPowerUpTime);
            coinsText.text = (power / 60) + ":" + (power % 60).ToString("00");
        }, () => {
                DoubleCoins = false;
                coinsAnim.SetTrigger("Out");
                if (endSound != string.Empty) {
                    AudioController.Play(endSound);
                }
            }, true));
    }
		
	public void ViewTrailer() {
		Application.OpenURL (trailerUrl);
	}
		
	public void MoreGames() {
        UIScreenManager.Inst.EnableScreen ("MoreGames");
	}	
		
	public void MoreGames1() {
		Application.OpenURL(moreGamesUrl1);
	}
		
	public void MoreGames2() {
		Application.OpenURL(moreGamesUrl2);
	}
		
	public void Privacy() {
		Application.OpenURL(privacyUrl);
	}
		
	public void Terms() {
		Application.OpenURL(termsUrl);
	}
        
	/// <summary>
	/// Brings the completed screen back only while State is Eor.
	/// </summary>
	public void BackFromMoreGames() {
        if (State == GameState.Eor)
            UIScreenManager.Inst.EnableScreen ("Completed");
    }

	private void StopPowerup() {
		// The timers are stopped only while a bonus is active (the damage timer runs on
		// CannonControl); the bonuses and their animations end either way.
		if (DoubleCoins || CannonControl.DoubleDamage) {
            StopCoroutine(PowerupCoroutine);
            StopCoroutine(powerupLowCoroutine);
            CannonControl.Inst.StopAllCoroutines();
        }
		DoubleCoins = CannonControl.DoubleDamage = false;

		coinsAnim.gameObject.SetActive(false);
        damageAnim.gameObject.SetActive(false);
	}
}
