/*
 * Provides two public calls: a half-second fade to black, and the game-over screen.
 */
using UnityEngine;

public class DeathSequence : MonoBehaviour {

    public void FadeToBlack() {
        UIFadeToBlack.Inst.FadeOut(0.5f, UIFadeToBlack.FadeType.OverUI);
    }

    public void Gameover() {
        GameManager.Inst.GameOverScreen();
    }
}
