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
    private float lastSpawnTime;

		// Start is called before the first frame update
		void Start()
		{
			rand = new System.Random();
		}

		// Update is called once per frame
		void Update()
		{
			// lastSpawnTime starts at zero, so the first spawn comes after one second.
			if (Time.time - lastSpawnTime >= timeBetweenSpawns)
			{
				int enemyIndex = rand.Next(0, enemies.Length);
				GameObject enemy = Instantiate(enemies[enemyIndex], enemies[enemyIndex].transform.position, Quaternion.identity);
				enemy.SetActive(true);
				lastSpawnTime = Time.time;
			}
		}
	}
}
