/*
 * Spawns a round's objects from a fixed table. GetRoundArray rolls for an extra life and sizes one
 * array for every object. It fills that array through InstantiateObjects in a fixed order, using
 * the shared arrayPosition cursor, and leaves the last slots to a coroutine that adds vultures one
 * per second. Every spawned object becomes a child of this transform, which is where the mines and
 * the pickup look up MB_MineBuster. Round indexes are zero-based, 0 to 14.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.MineBuster
{
    public class MB_RoundInfo : MonoBehaviour
    {

        // These denote the possible object prefabs from the Unity project
        public GameObject greenMine;
        public GameObject blueMine;
        public GameObject redMine;
        public GameObject astroid;
        public GameObject vulture;
        public GameObject liveCollectable;

        // array positions for the info double array
        private const int GREEN_POS = 0;
        private const int BLUE_POS = 1;
        private const int RED_POS = 2;
        private const int ASTEROID_POS = 3;
        private const int VULTURE_POS = 4;
        private const int EASY_GOAL = 5;
        private const int MEDIUM_GOAL = 6;
        private const int HARD_GOAL = 7;

        // keeps track of where to spawn the next object
        private int arrayPosition;

        // 1 denotes that it was determined an extra life should spawn, 0 denotes that an
        // extra life should not spawn
        private int shouldExtraLifeSpawn;

        /// <summary>
        /// Each row is one round. Columns 0 to 4 are counts of green, blue, red, asteroids and
        /// vultures, shared by all difficulties; columns 5 to 7 are the easy, medium and hard
        /// goals. Row 3 spawns 4 green, 10 blue, 6 red and 10 asteroids, with goals 4, 5 and 8.
        /// </summary>
        private int[,] info = new int[15, 8] { {0, 10, 0, 0, 0, 1, 2, 3},
                                             {0, 6, 8, 0, 0, 2, 3, 4},
                                             {6, 4, 7, 0, 0, 3, 4, 6},
                                             {4, 10, 6, 10, 0, 4, 5, 8},
                                             {4, 15, 6, 0, 1, 5, 7, 10},
                                             {6, 16, 6, 6, 1, 6, 9, 12},
                                             {7, 14, 8, 2, 1, 7, 10, 13},
                                             {9, 15, 8, 8, 0, 9, 12, 15},
                                             {11, 15, 8, 3, 1, 11, 15, 17},
                                             {12, 15, 9, 12, 1, 13, 18, 20},
                                             {14, 14, 10, 0, 2, 15, 22, 24},
                                             {15, 15, 10, 20, 0, 17, 25, 28},
                                             {19, 15, 10, 0, 5, 20, 28, 32},
                                             {24, 14, 9, 6, 4, 23, 31, 35},
                                             {26, 14, 10, 4, 2, 25, 33, 38} };

        private System.Random rand = new System.Random();

        // fills the array with the new objects for the round
        public GameObject[] GetRoundArray(int difficulty, int round)
        {
            ShouldExtraLifeSpawn();
            // Row 0 gives 0+10+0+0+0 slots, 10 in all; the pickup adds one slot when it is rolled.
            GameObject[] minesArray = new GameObject[info[round, GREEN_POS] +
                info[round, BLUE_POS] + info[round, RED_POS] + 
                info[round, ASTEROID_POS] + info[round, VULTURE_POS] + shouldExtraLifeSpawn];
            arrayPosition = 0;
            InstantiateObjects(minesArray, greenMine, info[round, GREEN_POS]);
            InstantiateObjects(minesArray, blueMine, info[round, BLUE_POS]);
            InstantiateObjects(minesArray, redMine, info[round, RED_POS]);
            InstantiateObjects(minesArray, astroid, info[round, ASTEROID_POS]);
            InstantiateObjects(minesArray, liveCollectable, shouldExtraLifeSpawn);
            // The vultures take the last slots; each writes its own slot as it spawns.
            StartCoroutine(InstantiateVultures(minesArray, info[round, VULTURE_POS]));
            // StartCoroutine has already run the vulture loop to its first yield, so its start
            // slot is fixed and this reset does not move it.
            arrayPosition = 0;
            return minesArray;
        }

        public int GetRoundGoal(int difficulty, int round)
        {
            // For example, hard on the last row, index 14, returns 38.
            switch (difficulty)
            {
                case 0:
                    return info[round, EASY_GOAL];
                case 1:
                    return info[round, MEDIUM_GOAL];
                case 2:
                    return info[round, HARD_GOAL];
                default:
                    return info[round, EASY_GOAL];
            }
        }

        public int GetTotalMines(int difficulty, int round)
        {
            // Counts only the three mine colours, leaving out asteroids, vultures and the pickup;
            // difficulty does not change the result.
            return info[round, RED_POS] + info[round, BLUE_POS] + info[round, GREEN_POS];
        }

        public void InstantiateObjects(GameObject[] array, GameObject prefab, int count)
        {
            int startPos = arrayPosition;
            if (count != 0)
            {
                for (int i = arrayPosition; i < startPos + count; i++)
                {
                    array[i] = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    array[i].transform.parent = transform;
                    // rand.Next(-3, 3) gives -3 to 2 and NextDouble adds 0 to 1, so x falls in
                    // [-3, 3), and y falls in [-1.5, 1.5). A draw of -3 and 0.4 puts x at -2.6.
                    array[i].transform.localPosition = new Vector3
                        (rand.Next(-3, 3) + (float)rand.NextDouble(),
                        (float)(rand.Next(-1, 2) + rand.NextDouble() - 0.5));
                    arrayPosition++;
                }
            }
        }

        // Instantiates vultures one at a time with 1 second delays in between
        private IEnumerator InstantiateVultures(GameObject[] array, int count)
        {
            // Writes from the cursor value at launch, using the loop index for later slots.
            int startPos = arrayPosition;
            if (count != 0)
            {
                for (int i = arrayPosition; i < startPos + count; i++)
                {
                    // Vultures are created at the world origin, and assigning parent keeps that
                    // world position, so they start there rather than at a random spot.
                    array[i] = Instantiate(vulture, Vector3.zero, Quaternion.identity);
                    array[i].transform.parent = transform;
                    arrayPosition++;
                    // Each vulture slot stays null until its turn comes, one second apart.
                    yield return new WaitForSeconds(1);
                }
            }
        }

        private void ShouldExtraLifeSpawn()
        {
            MB_MineBuster manager = GetComponent<MB_MineBuster>();
            shouldExtraLifeSpawn = 0;
            // A pickup is possible only from round 4 on and with fewer than 8 lives, and then with
            // a 1 in 10 chance, since Next(0, 10) returns 0 to 9.
            if (manager.lives < 8 && manager.currentRound > 3 && rand.Next(0, 10) == 5)
            {
                shouldExtraLifeSpawn = 1;
            }
        }
    }

}
