/*
 * When the hull collider enters, activates only the environment parts listed by index and
 * deactivates every other part.
 */
using UnityEngine;

public class EnvironmentTrigger : MonoBehaviour
{
    public int[] environmentPartsToTrigger;
    private int searchStart;

    private void OnTriggerEnter(Collider c)
    {
        searchStart = 0;
        if (c.tag == "FlightModeHull")
        {
            for (int i = 0; i < EnvironmentManager.Inst.environmentParts.Length; ++i)
            {
                EnvironmentManager.Inst.environmentParts[i].SetActive(CheckIndex(i));
            }
        }
    }

    private bool CheckIndex(int index)
    {
        // Each match advances searchStart by one, so indices must be ascending with no duplicates:
        // with [1,3], part 1 matches slot 0, then part 3 is found from slot 1.
        for (int i = searchStart; i < environmentPartsToTrigger.Length; ++i)
        {
            if (environmentPartsToTrigger[i] == index)
            {
                ++searchStart;
                return true;
            }
        }
        return false;
    }
}
