using UnityEngine;
using PathologicalGames;

public class MouseControl_Arcade : MonoBehaviour
{
		static public MouseControl_Arcade _inist;

		void Awake()
		{
				_inist = this;
		}

		// Takes back what the dispenser's trigger does not (the bomb, any piece), to the pool
		// that spawned it.
		public void fruitPartReback(GameObject obj)
		{
				foreach (SpawnPool pool in PoolManager.Pools.Values)
						if (pool.spawned.Contains (obj.transform))
								pool.Despawn (obj.transform);
		}
}
