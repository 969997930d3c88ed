/*
 * Spawns flak explosions forever, one every timeBetweenExplosions seconds. Each lands at a random
 * point inside the box collider's bounds, is parented to this object and gets a random uniform
 * size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames {
	public class SpawnFlak : MonoBehaviour
	{
		public GameObject flakExplosion;
		public BoxCollider flakSpawnArea = new BoxCollider();
		public float timeBetweenExplosions = .03f;

		private void Start()
		{
			StartCoroutine(SpawnFlakObject());
		}

		private Vector3 GenerateRandomPoint()
		{
			// The cast truncates toward zero, so points land on whole-unit coordinates; 3.7
			// becomes 3 and -2.4 becomes -2.
			int RandomX = (int) UnityEngine.Random.Range(flakSpawnArea.bounds.min.x, flakSpawnArea.bounds.max.x);
			int RandomY = (int) UnityEngine.Random.Range(flakSpawnArea.bounds.min.y, flakSpawnArea.bounds.max.y);
			int RandomZ = (int) UnityEngine.Random.Range(flakSpawnArea.bounds.min.z, flakSpawnArea.bounds.max.z);
			return new Vector3(RandomX, RandomY, RandomZ);
		}

		private Vector3 GenerateRandomExplosionSize()
		{
			float MIN = .5f;
			float MAX = 8f;
			float RandomSize = UnityEngine.Random.Range(MIN, MAX);
			return new Vector3(RandomSize, RandomSize, RandomSize);
		}

		private IEnumerator SpawnFlakObject()
		{
			while (true)
			{
				var ExplosionSize = GenerateRandomExplosionSize();
				var RandomSpot = GenerateRandomPoint();
				var FlakObject = Instantiate(flakExplosion, RandomSpot, Quaternion.identity, transform);            
				// The size goes to the prefab's first child, which must exist; sizes range from
				// 0.5 to 8.
				FlakObject.transform.GetChild(0).transform.localScale = ExplosionSize;            
				yield return new WaitForSeconds(timeBetweenExplosions);
			}
		}
	}
}
