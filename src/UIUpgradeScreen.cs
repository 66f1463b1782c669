/*
 * Fills the end-of-round and upgrade panels from GameManager's static counters. UpdateEor writes
 * the round title, kills out of spawned and shot accuracy; a full kill count or 100% accuracy
 * shows a bonus and adds it to the score, and it then calls UpdateUpgrades without the purchase
 * sound. UpdateUpgrades writes the four costs, fills each row of level pips, hides an upgrade
 * button once its level reaches 5, and shows repair only while the ship's health bar is below
 * full.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeScreen : MonoBehaviour {

    public Text roundComplete;
    public Text enemyCount;
    public Text enemyCountBonus;
    public Text accuracy;
    public Text accuracyBonus;
    public Text coinsEarned;
    public Text coinCounter;
    public Text accuracyCost;
    public Text maxHealthCost;
    public Text damageCost;
    public Text repairCost;
    public Sprite fullPip;
    public Sprite emptyPip;
    public Image[] accuracyPips;
    public Image[] maxHealthPips;
    public Image[] damagePips;
    public GameObject accuracyButton;
    public GameObject maxHealthButton;
    public GameObject damageButton;
    public GameObject repairButton;

    #region Singleton

    private static UIUpgradeScreen _inst = null;

    public static UIUpgradeScreen Inst {
        get {
            // The found instance is cached, and searched for again if it has been destroyed.
            return _inst ? _inst : _inst = FindObjectOfType<UIUpgradeScreen>();
        }
    }
    #endregion

    public void UpdateEor() {

        roundComplete.font = Localisation.Inst.GetLocalisedFont(roundComplete);
        roundComplete.text = Localisation.Inst.GetLocalisedString("LEVEL") + " " + GameScripter.RoundsComplete + " " + Localisation.Inst.GetLocalisedString("COMPLETE");
        enemyCount.text = GameManager.EnemiesKilled + "/" + GameManager.EnemiesSpawned;

        // Zero kills of zero spawned also counts as equal and earns this bonus.
        if (GameManager.EnemiesKilled == GameManager.EnemiesSpawned) {
            enemyCountBonus.text = Localisation.Inst.GetLocalisedString("BONUS") + " " + GameManager.Inst.pointsForPerfectAccuracyPerDifficulty[GameScripter.CurrentRound];
            enemyCountBonus.font = Localisation.Inst.GetLocalisedFont(enemyCountBonus.font);
            // Each call adds the bonus again, so calling UpdateEor twice for one round scores it
            // twice; both bonuses read the same entry for the current round.
            GameManager.Inst.AddScore(GameManager.Inst.pointsForPerfectAccuracyPerDifficulty[GameScripter.CurrentRound]);
        }
        else {
            enemyCountBonus.text = string.Empty;
        }

        // The cast truncates: 199 hits of 200 shots is 99.5, shown as 99, so only a hit with every
        // shot earns the bonus; no shots gives 0.
        int accu = GameManager.ShotsFired > 0 ? (int)(100f * GameManager.ShotsHit / GameManager.ShotsFired) : 0;
        accuracy.text = accu + "%";
        if (accu == 100) {
            accuracyBonus.text = Localisation.Inst.GetLocalisedString("BONUS") + " " + GameManager.Inst.pointsForPerfectAccuracyPerDifficulty[GameScripter.CurrentRound];
            accuracyBonus.font = Localisation.Inst.GetLocalisedFont(accuracyBonus.font);
            GameManager.Inst.AddScore(GameManager.Inst.pointsForPerfectAccuracyPerDifficulty[GameScripter.CurrentRound]);
        }
        else {
            accuracyBonus.text = string.Empty;
        }

        coinsEarned.text = GameManager.RoundScore.ToString();

        UpdateUpgrades(false);
    }

    public void UpdateUpgrades(bool playCashSound = true) {

        accuracyCost.text = GameManager.AccuracyCost.ToString();
        maxHealthCost.text = GameManager.MaxHealthCost.ToString();
        damageCost.text = GameManager.DamageCost.ToString();
        repairCost.text = GameManager.RepairCost.ToString();

        for (int i = 0; i < accuracyPips.Length; i++) {
            // A pip is full when its index is below the level, so level 3 fills pips 0, 1 and 2.
            accuracyPips[i].sprite = GameManager.AccuracyLevel <= i ? emptyPip : fullPip;
        }

        for (int i = 0; i < maxHealthPips.Length; i++) {
            maxHealthPips[i].sprite = GameManager.MaxHealthLevel <= i ? emptyPip : fullPip;
        }

        for (int i = 0; i < damagePips.Length; i++) {
            damagePips[i].sprite = GameManager.DamageLevel <= i ? emptyPip : fullPip;
        }

        // Buttons hide at level 5 whatever the number of pips in the row.
        accuracyButton.SetActive((GameManager.AccuracyLevel < 5));
        maxHealthButton.SetActive((GameManager.MaxHealthLevel < 5));
        damageButton.SetActive((GameManager.DamageLevel < 5));

        // The exact compare means any health below the maximum shows the repair button.
        repairButton.SetActive((Ship.Inst.healthBar.NormalisedValue != 1f));

        if (playCashSound)
            AudioController.Play("UI_Purchase");
    }
}
