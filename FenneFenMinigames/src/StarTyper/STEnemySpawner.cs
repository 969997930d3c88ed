/*
 * Spawns and tracks enemies through one static instance. Update times both regular ships and
 * bosses, and every spawned ship joins a queue in spawn order. While a boss is alive, nothing new
 * spawns. Once it is gone, a due regular ship wins over a due boss in the same frame. Dead ships
 * are destroyed only from the head of the queue, one per frame.
 */
using System.Collections.Generic;
using UnityEngine;
using FenneFen.Minigames.Shared;
using System.Linq;

namespace FenneFen.Minigames.StarTyper
{
    public class STEnemySpawner : MonoBehaviour
    {
        public static STEnemySpawner Instance { get; private set; }        

        public GameObject enemyPrefab;
        public GameObject bossPrefab;

        public MinigameBossNotification bossNotification;

        /// <summary>
        /// The head of the queue decides isBonusRound. A dead ship behind a live head stays queued
        /// until the head dies.
        /// </summary>
        public Queue<STEnemyShip> enemies { get; private set; } = new Queue<STEnemyShip>();

        private float bossSpawnCounter = 0;
        private int bossSpawnFreq;

        private float enemySpawnCounter = 0;
        private int spawnFreqMS = 2500;  // in ms

        private STEnemyBoss enemyBoss;
        private KeyCode lastEnemyKey;
        
        void Start()
        {            
            // A second spawner logs an error and keeps its default timings.
            if (Instance) {
                Debug.LogError("There already existance an instance of STEnemySpawner!!!! There should only be one!");
                return;
            }
            Instance = this;

            spawnFreqMS = STGame.Instance.diffData.SpawnFrequencyMS;
            bossSpawnFreq = STGame.Instance.diffData.BossSpawnFrequency;
        }

        public bool isBonusRound() {
            return enemies.Count > 0 && enemies.Peek().IsBoss;
        }

        void Update()
        {            
            if (STGame.Instance.paused)
                return;

            enemySpawnCounter += Time.deltaTime;

            // enemySpawnCounter keeps growing during a boss, so after a long boss a regular ship
            // spawns in the first frame after the boss dies.
            if (enemyBoss == null || (enemyBoss != null && !enemyBoss.Alive)) {
                bossSpawnCounter += Time.deltaTime;

                // The interval shrinks by the game's decrement but never drops below 200 ms. For
                // example, 2500 - 700 gives 1800 ms, compared as 1.8 seconds.
                float spawnIntervalMS = Mathf.Max(200f, spawnFreqMS - STGame.Instance.getSpwawnDecrement());
                if (enemySpawnCounter > spawnIntervalMS / 1000f) {
                    enemySpawnCounter = 0;
                    spawnEnemy();
                }                
                else if (bossSpawnCounter > bossSpawnFreq) {
                    bossSpawnCounter = 0;
                    this.spawnBoss();
                }
            }            

            if (enemies.Count > 0 && !enemies.Peek().Alive)
                Destroy(enemies.Dequeue().gameObject);
        }

        private void spawnEnemy() {
            List<KeyCode> keys = new List<KeyCode>(STGame.Instance.diffData.AvailableKeys);
            int idx = Random.Range(0, keys.Count);
            // Rerolls only once on a repeat of the last key, so repeats are rarer but still
            // possible.
            if (keys[idx] == this.lastEnemyKey) {
                idx = Random.Range(0, keys.Count);
            }
            KeyCode key = keys[idx];            
            lastEnemyKey = key;

            var enemyObj = Instantiate(enemyPrefab, this.transform);
            var enemy = enemyObj.GetComponent<STEnemyShip>();            
            enemies.Enqueue(enemy);
            enemy.launch(key.ToString());            
        }

        private void spawnBoss() {            
            var bossGO = Instantiate(bossPrefab, transform);
            var boss = bossGO.GetComponent<STEnemyBoss>();
            this.enemyBoss = boss;
            enemies.Enqueue(enemyBoss);
            // The boss's launch ignores the letter and picks its own word.
            boss.launch("");
            bossNotification.showNotification("BOSS!", 1f);
        }

        public void onGameOver() {
            enemies.Clear();
            Instance = null;
        }
    }
}
