/*
 * Destroys its game object once the countdown timer runs out.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour {

	public float timer = 0.5f;

	void Start () {

	}

	void Update () {
		timer -= Time.deltaTime;
		// With the default 0.5, destruction happens about half a second in.
		if (timer <= 0) {
			Destroy(gameObject);
		}
	}
}
