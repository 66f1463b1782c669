/*
 * Swaps the game's sub-models and flying-mode effects in or out, halving the ship's scale in
 * flying mode and restoring it afterwards, and replays the cloud transition animation from its
 * start.
 */
using UnityEngine;

public class FlightModeModelSwitcher : MonoBehaviour
{
    public Animator transitionAnim;
    public GameObject transitionObject;
    public GameObject flyingModePfx;

    public void SwitchModelsIntoFlyingMode()
    {
        GameManager.Inst.SwichSubModels(true);
        flyingModePfx.SetActive(true);
        Ship.Inst.T.localScale = Vector3.one/2;
    }

    public void SwitchModelsOutOfFlyingMode()
    {
        GameManager.Inst.SwichSubModels(false);
        flyingModePfx.SetActive(false);
        Ship.Inst.T.localScale = Vector3.one;
    }

    public void CloudTransition()
    {
        transitionObject.SetActive(true);
        transitionAnim.Play("Transition", 0, 0f);
    }
}
