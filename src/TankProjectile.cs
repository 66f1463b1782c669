/*
 * Moves forward at Speed units per second and destroys its own object Lifetime seconds after
 * Start.
 */
using UnityEngine;

public class TankProjectile : MonoBehaviour
{
	public float Speed;
	public float Lifetime;
		
	void Start()
	{
		Invoke("DestroySelf", Lifetime);
	}
	
	void DestroySelf()
	{
		Destroy(gameObject);
	}
	
	void Update()
	{
		transform.position += transform.forward * Speed * Time.deltaTime;
	}
}
