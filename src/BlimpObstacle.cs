/*
 * Keeps the blimp still until the ship comes within movementStartDistance, then moves it at a
 * constant velocity every frame.
 */
using UnityEngine;

public class BlimpObstacle : MonoBehaviour
{
	public float movementStartDistance;
	public Vector3 velocity;
	
	private Transform shipT;
	private Transform t;
	
	void Start()
	{
		shipT = Ship.Inst.transform;
		t = transform;
	}
	
	void Update()
	{
		if ((shipT.position - t.position).magnitude < movementStartDistance) {
			t.position += velocity * Time.deltaTime;
		}
	}
}
