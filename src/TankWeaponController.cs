/*
 * Fires one projectile from the Nozzle's position and rotation when Space is pressed, but only
 * while the object's Animation isn't playing. It starts that animation too, so only one shot can
 * be fired per play.
 */
using UnityEngine;

public class TankWeaponController : MonoBehaviour
{
	public TankProjectile ProjectilePrefab;
	public Transform Nozzle;
	
	void Update()
	{
		if (!animation.isPlaying && Input.GetKeyDown(KeyCode.Space)) {
			animation.Play();
			Instantiate(ProjectilePrefab, Nozzle.position, Nozzle.rotation);
		}
	}
}
