/*
 * Spawns a troopPrefab copy as its own child every spawntime seconds; Start finds the GFNetwork
 * through the GFPlatform three parents up.
 */
using UnityEngine;

namespace FenneFen.Minigames
{
    public class GFTroopSpawner : MonoBehaviour
    {
        public GameObject troopPrefab;
        public float spawntime;
        GFNetwork network;
        float lastSpawn;
        void Start()
        {
            network = this.transform.parent.parent.parent.gameObject.GetComponent<GFPlatform>().network.GetComponent<GFNetwork>();
            lastSpawn = Time.time;
        }

        // Update is called once per frame
        void Update()
        {
            Timer();
        }

        void Timer()
        {
            if (spawntime <= Time.time - lastSpawn)
            {
                InstantiateTroop();
                // Resets to the current time rather than adding spawntime, so any frame delay
                // pushes later spawns back; at most one troop spawns per frame.
                lastSpawn = Time.time;
            }
        }

        void InstantiateTroop()
        {
            GameObject Troop = Instantiate(troopPrefab, this.transform);
            Troop.SetActive(true);
        }

    }
}
