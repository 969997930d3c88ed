using UnityEngine;

namespace FenneFen.Minigames {
	/// <summary>
	/// Spawns a random enemy prefab about once per timeBetweenSpawns seconds, cloned at the
	/// prefab's own position.
	/// </summary>
	public class RGEnemySpawner : MonoBehaviour
	{
		public GameObject[] enemies;
		System.Random rand;

		private float timeBetweenSpawns = 1f;
    private float timeSinceLastSpawn;

		// Start is called before the first frame update
		void Start()
		{
			rand = new System.Random();
		}

		// Update is called once per frame
		void Update()
		{
			// timeSinceLastSpawn holds the time of the last spawn, starting at zero, so the first
			// spawn comes after one second.
			if (Time.time - timeSinceLastSpawn >= timeBetweenSpawns)
			{
				int randValue = rand.Next(0, enemies.Length);
				GameObject enemy = (GameObject)Instantiate(enemies[randValue], enemies[randValue].transform.position, Quaternion.identity);
				enemy.SetActive(true);
				timeSinceLastSpawn = Time.time;
			}
		}
	}
}
