/*
 * Runs the sniper cannon: iron-sight zoom, a random drift of the aim, single-shot firing with
 * cooldown and recoil, a limited magazine with automatic reload, and the help screens. Init resets
 * ammo and zoom. CalledUpdate runs each frame to set the field of view, apply drift, count down
 * the cooldown and play out recoil. Fire spends a round, damages whatever CannonControl reports as
 * the target, and starts recoil. When the magazine empties, it starts Reload, whose timer refills
 * it through FinishReload. Ammo icons are animators indexed by round, so slot i shows full while
 * curAmmo > i.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonSniper : Cannon {
    [SerializeField] public Transform barrelT, platformT;
    public float barrelIronSightsRotFactor, platformIronSightsRotFactor;
    [SerializeField] public GameObject reloadScreen, bulletTrail;
    [SerializeField] public UIBarFill reloadBar;
    public RectTransform reloadRt,markerRt;
    public Animator scopeAnimator;
    public float reloadTime;
    public Transform actualCannonEnd;
    public GameObject cannonShotPrefab;
    public float baseFov;
    public float minZoom = 1.25f, maxZoomMultiplier, mouseZoomSensitivity, keyZoomSensitivity;
    /// <summary>
    /// Rounds left; it ranges from zero up to ammoAnimators.Length, which is also the magazine
    /// size.
    /// </summary>
    int curAmmo;
    bool reloading;
    [SerializeField] public GameObject reloadButton;
    public GameObject ammoIndicator;
    public Animator[] ammoAnimators;
    public Image[] ammoIcons;
    public Color ammoIconOnColour, ammoIconOffColour;

    public float driftWanderFactor, driftRecenterFactor, driftSpeed, driftDamping;
    Vector3 driftVelocity, driftPosition;

    public float recoilMultiplier, recoilTime, minVerticalRecoil, maxVerticalRecoil;
    public AnimationCurve recoilCurve;
    Vector3 recoilVec;
    float recoilCounter;
    public float Zoom { get; set; }
    bool reloadClickable;
    bool tapRelease;
    bool reloadTap;
    float reloadMarkerPos;
    public float Damage { get { return GameManager.Inst.sniperCannonDamagePerUpgrade[GameManager.DamageLevel]; } }

    public override void Init() {
        curAmmo = ammoAnimators.Length;
        Zoom = minZoom;
        reloading = false;
        recoilCounter = 0f;
        reloadClickable = true;
        ammoIndicator.SetActive(true);
        reloadButton.SetActive(true);
        showAllHelp = false;
        GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("Take aim on the sniper cannon"), 0.5f);        
    }

    /// <summary>
    /// The field of view is divided by Zoom only in iron sights, so baseFov 60 at Zoom 2 gives 30.
    /// </summary>
    public override void CalledUpdate() {
        if (CameraManager.IronSights) {
            CameraManager.Inst.cam.fieldOfView = CameraManager.IronSights ? baseFov / Zoom : baseFov;
        }

        if (reloading)
            return;

        UpdateDriftVel();

        // Drift turns the platform and barrel a little each frame, divided by Zoom so that high
        // zoom does not magnify the wobble; the horizontal part is doubled.
        if (driftPosition != Vector3.zero) {
            platformT.Rotate(Vector3.up, driftPosition.x * 2f / Zoom);
            barrelT.Rotate(Vector3.forward, driftPosition.y / Zoom);
        }

        // fireCounter is the cooldown, set in Fire. Fire needs it to be exactly zero, so a
        // negative overshoot is snapped back to zero on the next frame.
        if (fireCounter < 0f)
            fireCounter = 0f;
        if (fireCounter > 0f)
            fireCounter -= Time.deltaTime;

        // Recoil runs while recoilCounter is above zero. Fire starts it at one frame's deltaTime,
        // it advances here, and it resets after recoilTime. recoilCurve is sampled at counter /
        // recoilTime, so with recoilTime 0.5 and counter 0.25 the curve is read at 0.5.
        if (recoilCounter > 0f) {
            CannonControl.RecoilVec = recoilVec * recoilCurve.Evaluate(recoilCounter / recoilTime) * Time.deltaTime / Zoom;
            recoilCounter += Time.deltaTime;
            if (recoilCounter > recoilTime) {
                recoilCounter = 0f;
                CannonControl.RecoilVec = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Does nothing while a reload is already timing. TimerLoop feeds UpdateBar a 0-to-1 value over
    /// reloadTime, then calls FinishReload, which clears reloadClickable again.
    /// </summary>
    public void Reload() {
        if (!reloadClickable)
            return;
        reloadBar.SetMaxValue(100f, false);
        reloadScreen.SetActive(true);
        StartCoroutine(EdUtils.TimerLoop(reloadTime, UpdateBar, FinishReload));
        reloadClickable = false;
        AudioController.Play("Reload");
    }

    public void UpdateBar(float normalisedValue) {
        reloadBar.SetNormalisedValue(normalisedValue);
    }

    public void FinishReload() {
        curAmmo = ammoAnimators.Length;
        UpdateAmmo();
        reloadScreen.SetActive(false);
        reloadClickable = true;
        AudioController.Play("Reload_Stop");
        AudioController.Stop("Reload");
    }

    /// <summary>
    /// firePressed makes this a one-shot-per-press trigger: holding the button fires once, and
    /// FireButtonUp re-arms it.
    /// </summary>
    public override void FireButtonDown() {
        if (!firePressed) {
            Fire();
            firePressed = true;
        }
    }

    public override void FireButtonUp() {
        firePressed = false;
    }
    /// <summary>
    /// The checks run in order: an empty magazine dry-fires, then being outside iron sights only
    /// turns them on and uses up the press, then cooldown and reload block the shot.
    /// </summary>
    public void Fire() {
        if (reloading)
            return;

        if (curAmmo <= 0) {
            AudioController.Play("DryFire");
            return;
        }
        if (!CameraManager.IronSights) {
            CameraManager.Inst.ToggleIronSights();
            return;
        }
        // No shot while a reload is timing, even with rounds left.
        if (fireCounter != 0 || !reloadClickable)
            return;
        AudioController.Play("Sniper_Fire");
        scopeAnimator.Play("Fire", 0, 0f);
        // The cooldown is the inverse of rateOfFire; a rate of 2 gives a 0.5 s gap between shots.
        fireCounter = 1f / rateOfFire;
        float charge = CannonControl.Inst.currentReticle.chargeBar.NormalisedValue;
        GameManager.ShotsFired++;
        // A hit goes to the first HitBox under CannonControl's current hit object, with a
        // near-zero delay. Any exception there is logged so that the rest of the shot still runs.
        if (CannonControl.Inst.Target) {
            GameManager.ShotsHit++;
            try {
                CannonControl.Inst.Hit.transform.GetComponentInChildren<HitBox>().Hit(.0001f, Damage, damageForce: 1f);
            } catch (System.Exception e) {
                Debug.LogException(e);
            }
        }
        CannonControl.Inst.currentReticle.Fire();
        CannonControl.Inst.currentReticle.power = 0f;
        // The reticle charge, read before the reticle fires, blends the camera shake between its
        // minimum and maximum duration and magnitude.
        CameraShake.Inst.ShakeCam(Mathf.Lerp(minFireCamShakeDuration, maxFireCamShakeDuration, charge), Mathf.Lerp(minFireCamShakeMagnitude, maxFireCamShakeMagnitude, charge));
        Pooling.Instantiate(cannonShotPrefab, locatorPFXFire, locatorPFXFire.position, locatorPFXFire.rotation);
        bulletTrailT = Pooling.Instantiate(bulletTrail);
        bulletTrailT.GetComponent<SniperBulletTrail>().Init(actualCannonEnd.position, actualCannonEnd.position + actualCannonEnd.forward * EnemyManager.Inst.spawnDistanceSniperMode);

        // The decrement comes first, so SubtractAmmo empties the icon of the round just spent.
        // With 5 rounds, the first shot leaves curAmmo at 4 and plays Empty on animator 4, so
        // icons empty from the last slot down.
        curAmmo--;
        SubtractAmmo();
        if (curAmmo == 0) {
            Reload();
        }

        // Each shot draws a new recoil direction and restarts the recoil timer.
        recoilVec = GetRecoilVec();
        recoilCounter += Time.deltaTime;
    }

    /// <summary>
    /// A damped random walk: random acceleration within ±driftWanderFactor on each axis, a spring
    /// pulling driftPosition back toward zero, and damping that grows with distance, measured in
    /// units of driftWanderFactor.
    /// </summary>
    void UpdateDriftVel() {
        driftVelocity += new Vector3(UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor), UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor), UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor)) * Time.deltaTime;
        driftVelocity += -driftPosition * driftRecenterFactor * Time.deltaTime;
        driftVelocity *= 1f - (driftDamping * (driftPosition.magnitude / driftWanderFactor) * Time.deltaTime);

        driftPosition += driftVelocity * Time.deltaTime * driftSpeed;
    }

    /// <summary>
    /// Maps 0 to 1 onto minZoom to maxZoomMultiplier and returns the new Zoom; with 1.25 and 5, an
    /// input of 0.5 gives 3.125.
    /// </summary>
    public float SetNormalisedZoom(float zoom) {
        return Zoom = minZoom + zoom * (maxZoomMultiplier - minZoom);
    }

    void SubtractAmmo() {
        ammoAnimators[curAmmo].Play("Empty", 0, 0f);
    }

    /// <summary>
    /// Slots below curAmmo play Reload, or Idle when reloadAnim is false, and the rest play Empty;
    /// with curAmmo 3 of 5, slots 0–2 show full and 3–4 show empty.
    /// </summary>
    void UpdateAmmo(bool reloadAnim = true) {
        for (int i = 0; i < ammoAnimators.Length; i++) {
            ammoAnimators[i].Play((curAmmo > i) ? (reloadAnim ? "Reload" : "Idle") : "Empty", 0, 0f);
        }
    }

    /// <summary>
    /// The random direction, with sideways between −1 and 1 and upward between the two vertical
    /// limits, is normalised, so the length equals recoilMultiplier whatever the draw (unless it is
    /// zero).
    /// </summary>
    Vector3 GetRecoilVec() {
        return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(minVerticalRecoil, maxVerticalRecoil), 0f).normalized * recoilMultiplier;
    }

    /// <summary>
    /// Shown automatically only on the first sniper session, unless showAll forces it. It freezes
    /// time, frees the cursor, hides the HUD, health and coin screens, and stops the main music.
    /// </summary>
    public override void ShowHelpScreen(bool showAll = false) {
        if (GameManager.SniperCannonPlayed && !showAll) return;

        GameManager.State = GameManager.GameState.Help;
        Screen.lockCursor = false;
        GameManager.SniperCannonPlayed = true;
        Time.timeScale = 0;
        GameManager.Inst.helpUi.SetActive(true);
        helpScreen1.SetActive(true);
        UIScreenManager.Inst.DisableScreen("HUD");
        UIScreenManager.Inst.DisableScreen("Health");
        UIScreenManager.Inst.DisableScreen("Coin");

        // This is remembered so that HideHelpScreen knows to call TogglePause(false) when the
        // screen was opened with showAll.
        showAllHelp = showAll;

        AudioController.Stop("Music_Main");
    }

    bool showAllHelp;
    Transform bulletTrailT;
    public GameObject helpScreen1, helpScreen2;

    public void ShowHelpScreen2() {
        helpScreen1.SetActive(false);
        helpScreen2.SetActive(true);
    }

    /// <summary>
    /// Undoes everything ShowHelpScreen changed, resumes the music, and refreshes the ammo icons
    /// without playing the reload animation.
    /// </summary>
    public void HideHelpScreen() {
        helpScreen2.SetActive(false);
        GameManager.Inst.helpUi.SetActive(false);
        Time.timeScale = 1;
        Screen.lockCursor = true;
        GameManager.State = GameManager.GameState.InGame;
        UIScreenManager.Inst.EnableScreen("HUD");
        UIScreenManager.Inst.EnableScreen("Health");
        UIScreenManager.Inst.EnableScreen("Coin");
        if (showAllHelp) {
            GameManager.Inst.TogglePause(false);
            showAllHelp = false;
        }

        UpdateAmmo(false);
        AudioController.Play("Music_Main");
    }
}
