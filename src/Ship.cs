using UnityEngine;

/// <summary>
/// The player's ship: its health, and its way through each level. In a cannon level it sails
/// round the level's track "Track_&lt;Level&gt;"; in a flying level the flying-mode transform flies
/// that path once, carrying the ship, and its FlyingModeTransform ends flying mode at the end.
/// </summary>
public class Ship : MonoBehaviour {

    public Transform hull;
    public Transform cam;
    public UIBarFill healthBar;
    public Animator healthAnim;
    public Transform flyingModeTransform;
    public float boatSpeed;
    public float boatFlyingModeSpeed;
    public float lowHealthPct;

    public float Health { get; set; }
    public static float MaxHealth { get; private set; }
    public static bool LowHealth { get { return Inst.Health <= MaxHealth * Inst.lowHealthPct; } }
    /// <summary>
    /// Seconds the level's tween has run since the level started.
    /// </summary>
    public static float TweenTimer { get; set; }
    /// <summary>
    /// How far the flight has come along its path, 0 to 1.
    /// </summary>
    public static float FlightTweenPosition { get { return Mathf.Clamp01(TweenTimer / flightDuration); } }
    public static float LastCoinTime { get; set; }

    static float flightDuration = 1f;
    iTween tween;

    private static Ship _inst;
    public static Ship Inst {
        get { return _inst ? _inst : _inst = FindObjectOfType<Ship>(); }
    }

    public Transform T { get { return transform; } }

    void Update() {
        if (tween && !tween.isPaused) {
            TweenTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// A new game starts the first level; a restart reruns the current one.
    /// </summary>
    public void StartGame() {
        if (!GameManager.Restarting) {
            GameScripter.Inst.StartGame();
        }
        RefreshMaxHealth(GameManager.Inst.maxHealthPerUpgrade[GameManager.MaxHealthLevel]);
        Health = MaxHealth;
        healthBar.SetMaxValue(MaxHealth, true);
        healthAnim.Play("Idle");
        T.parent = null;
        StartLevel(false);
    }

    public void TakeDamage(float damage, Vector3 from) {
        if (GameManager.State == GameManager.GameState.Dead || GameManager.State == GameManager.GameState.Eor) {
            return;
        }
        Health -= damage;
        healthBar.Subtract(damage);
        if (Health <= 0f) {
            Health = 0f;
            GameManager.Inst.deathScene.SetActive(true);
            GameManager.Inst.deathAnim.Play("Death", 0, 0f);
            GameManager.Inst.GameOver();
        }
        else if (LowHealth) {
            healthAnim.Play("Low");
        }
    }

    /// <summary>
    /// A bought repair mends the whole hull; the health power-up mends healthPowerUpPct of it.
    /// </summary>
    public void Repair(bool powerUp) {
        Health = powerUp ? Mathf.Min(MaxHealth, Health + MaxHealth * GameManager.Inst.healthPowerUpPct) : MaxHealth;
        healthBar.SetValue(Health);
        if (!LowHealth) {
            healthAnim.Play("Idle");
        }
    }

    public void RefreshMaxHealth(int maxHealth) {
        MaxHealth = maxHealth;
        healthBar.SetMaxValue(maxHealth, false, true);
    }

    /// <summary>
    /// The round is over.
    /// </summary>
    public void NextLevel() {
        if (GameManager.State == GameManager.GameState.Dead) {
            return;
        }
        GameManager.Inst.EorFade();
    }

    /// <summary>
    /// Readies the next level behind the end-of-round screen; its tweens wait for ResumeGame.
    /// </summary>
    public void NextLevelPostFade() {
        StartLevel(true);
    }

    public void FinishFlyingMode(bool dead) {
        iTween.Stop(flyingModeTransform.gameObject);
        T.localScale = Vector3.one;
        GameManager.Inst.FinishFlyingMode();
        if (!dead) {
            NextLevel();
        }
    }

    void StartLevel(bool paused) {
        iTween.Stop(gameObject);
        iTween.Stop(flyingModeTransform.gameObject);
        string track = "Track_" + GameScripter.CurrentLevel;
        Vector3[] path = iTweenPath.GetPath(track);
        TweenTimer = 0f;
        if (GameScripter.CurrentFlightMode) {
            flightDuration = GetFlightTweenDuration(track, boatFlyingModeSpeed);
            iTween.MoveTo(flyingModeTransform.gameObject, iTween.Hash("path", path, "time", flightDuration, "orienttopath", true, "easetype", iTween.EaseType.linear, "oncomplete", "FinishFlyingMode"));
            tween = LastTween(flyingModeTransform.gameObject);
            if (GameScripter.CurrentLevel == Level.Neverland) {
                GameManager.Inst.StartNeverLand();
            }
            else {
                GameManager.Inst.StartFlyingMode();
            }
            if (GameManager.Restarting) {
                GameManager.State = GameManager.GameState.FlyingMode;
            }
        }
        else {
            iTween.MoveTo(gameObject, iTween.Hash("path", path, "speed", boatSpeed, "orienttopath", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
            tween = LastTween(gameObject);
        }
        if (paused) {
            iTween.Pause();
        }
    }

    /// <summary>
    /// The tween just started; a stopped one stays on the object until the frame ends.
    /// </summary>
    static iTween LastTween(GameObject go) {
        iTween[] tweens = go.GetComponents<iTween>();
        return tweens[tweens.Length - 1];
    }

    public static float GetFlightTweenDuration(string path, float speed) {
        return iTween.PathLength(iTweenPath.GetPath(path)) / speed;
    }

    /// <summary>
    /// Seconds until the flight reaches pct of its path.
    /// </summary>
    public static float FlightTimeToPathPosPct(float pct) {
        return (pct - FlightTweenPosition) * flightDuration;
    }

    /// <summary>
    /// The ship's own collider is the flight hull.
    /// </summary>
    void OnTriggerEnter(Collider c) {
        if (c.tag == "FlightModeObstacle" && GameManager.State == GameManager.GameState.FlyingMode) {
            FlyingModeGame.Inst.ObstacleCollision(c.transform);
        }
    }
}
