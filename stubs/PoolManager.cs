// A small working replacement for the PathologicalGames pool add-on, which no registry serves. A spawn
// reuses a despawned instance of the same prefab before it makes a new one; a despawned instance is
// inactive until it is spawned again. The prefabs' art is not here: a new instance is a blank
// placeholder GameObject with the Rigidbody and Collider that the dispenser and its trigger use.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		// Whoever builds the scene adds its pools here by name.
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool> ();
	}

	public class SpawnPool
	{
		// The live instances, in the order they were spawned.
		public readonly List<Transform> spawned = new List<Transform> ();
		readonly List<Transform> despawned = new List<Transform> ();
		// The dispenser renames what it spawns, so each instance's prefab is kept here.
		readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string> ();

		public Transform Spawn (string prefabName)
		{
			Transform instance = despawned.Find (t => prefabOf [t] == prefabName);
			if (instance != null) {
				despawned.Remove (instance);
			} else {
				GameObject obj = new GameObject (prefabName);
				obj.AddComponent<Rigidbody> ();
				obj.AddComponent<Collider> ();
				instance = obj.transform;
				prefabOf [instance] = prefabName;
			}
			instance.gameObject.SetActive (true);
			spawned.Add (instance);
			return instance;
		}

		public void Despawn (Transform instance)
		{
			spawned.Remove (instance);
			despawned.Add (instance);
			instance.gameObject.SetActive (false);
		}
	}
}
