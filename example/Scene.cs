// Plays Unity's part for the dispenser, and no more: builds the scene as a Unity scene would hold
// it, calls the scripts by name, runs frames with their invokes, moves the spawned bodies under
// gravity and fires the trigger when a body falls back below the dispenser. The tests use it too.
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class Scene
{
	public readonly SpawnPool pool = new SpawnPool ();
	public readonly FruitDispenser_Arcade dispenser;
	public readonly List<(float time, Transform body, string name, Vector3 position, Vector3 velocity)> launches = new List<(float, Transform, string, Vector3, Vector3)> ();
	public float time;
	readonly HashSet<Transform> flying = new HashSet<Transform> ();

	public Scene (bool fruitOnly = false, bool pause = false)
	{
		PoolManager.Pools ["fruitPool"] = pool;
		GameObject control = new GameObject ("MouseControl");
		control.AddComponent<MouseControl_Arcade> ();
		GameObject dispenserObject = new GameObject ("FruitDispenser");
		dispenserObject.AddComponent<AudioSource> ();
		dispenser = dispenserObject.AddComponent<FruitDispenser_Arcade> ();
		dispenser.sfx = new AudioClip ();
		control.SendMessage ("Awake");
		dispenserObject.SendMessage ("Awake");
		// Awake clears bSpawnFruitOnly, so another script sets it after, before the first frame.
		dispenser.bSpawnFruitOnly = fruitOnly;
		dispenser.pause = pause;
	}

	public void Run (float seconds, float step = 1 / 30f)
	{
		for (float end = time + seconds - step / 2; time < end;)
			Frame (step);
	}

	void Frame (float step)
	{
		Time.deltaTime = step;
		time += step;
		dispenser.gameObject.SendMessage ("Update");
		dispenser.RunDueInvokes ();
		foreach (Transform body in pool.spawned.ToArray ()) {
			Rigidbody rigidbody = body.GetComponent<Rigidbody> ();
			if (flying.Add (body)) {
				launches.Add ((time, body, body.gameObject.name, body.position, rigidbody.velocity));
				Console.WriteLine ("{0,6:F2}s launch {1} at {2} velocity {3}", time, body.gameObject.name, body.position, rigidbody.velocity);
			}
			rigidbody.velocity = rigidbody.velocity + Physics.gravity * step;
			body.position = body.position + rigidbody.velocity * step;
			if (rigidbody.velocity.y < 0 && body.position.y < dispenser.transform.position.y) {
				flying.Remove (body);
				dispenser.gameObject.SendMessage ("OnTriggerEnter", body.GetComponent<Collider> ());
				Console.WriteLine ("{0,6:F2}s trigger {1}: {2}", time, body.gameObject.name, pool.spawned.Contains (body) ? "still out" : "back in its pool");
			}
		}
	}
}
