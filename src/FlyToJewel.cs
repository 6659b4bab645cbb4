/*
 * Moves this object in a straight line to destination over about timefly seconds, widening its x
 * scale for the first half of the flight and narrowing it for the second. It is destroyed once it
 * is within 0.05 units of the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyToJewel : MonoBehaviour
{
	public float timefly;
	public Vector3 destination;
	float speed;
	float currenttime;

	Vector3 deltascale1;
	Vector3 deltascale2;
	Sprite spite;

	// Use this for initialization
	void Start ()
	{
		// Uses the angle of the vector from destination back to this object, so the sprite's
		// negative x axis points toward the target.
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Atan2 (-(destination - transform.position).y, -(destination - transform.position).x) * Mathf.Rad2Deg));
		StartCoroutine (Fly ());
	}

	IEnumerator Fly ()
	{
		currenttime = timefly;
		// Constant speed that covers the distance in timefly seconds; for example, 4 units over 2
		// seconds gives 2 units per second.
		speed = Vector2.Distance (transform.position, destination) / timefly;


		bool moving = true;
		// Computed once from the first frame's deltaTime, so every frame changes the scale by the
		// same step.
		deltascale1 = new Vector3 (Time.deltaTime * 6, 0, 0);
		deltascale2 = new Vector3 (Time.deltaTime * 8f, 0, 0);
		while (moving) {
            
			currenttime -= Time.deltaTime;
			if (currenttime > (timefly / 2f)) {
				transform.localScale += deltascale1;
			} else {
				transform.localScale -= deltascale1;
			}

			transform.position = Vector3.MoveTowards (transform.position, destination, speed * Time.deltaTime);
            
			if (Vector2.Distance (transform.position, destination) <= 0.05f) {
				moving = false;
			}
            
			yield return null;
		}
        
		Destroy (gameObject);
		yield return null;
	}
}
