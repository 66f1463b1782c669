/*
 * Randomizes the Animator's start time and sets its speed between 0.5 and 1.5.
 */
using UnityEngine;

public class AnimationOffsetStart : MonoBehaviour
{
	private Animator anim;

	void Start()
	{
		anim=GetComponent<Animator>();
		anim.Play(0, 0, Random.Range(0.0f, 1.0f));
		anim.speed = Random.Range(0.5f, 1.5f);
	}
}
