/*
 * Spawns a dropship's units when the dropship dies. Each unit is placed beside the dropship where
 * no other enemy stands, then given the dropship's waypoint route and current waypoint so it
 * continues along the path from there. SpawnUnits runs CreateUnitToSpawn once. That loop calls
 * CheckSpawnLocation for each unit, which leaves its answer in the shared fields canSpawn and
 * newPosition. The loop then instantiates the unit and calls AssignUnitValues.
 */
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    /// <summary>
    /// Drop ship droid builds his team
    /// </summary>
    public class DropshipSpawnEnemies : MonoBehaviour
    {
        [SerializeField] private GameObject unitPrefabToSpawn;
        [SerializeField] private int numberToSpawn = 1;

        /// <summary>
        /// Both lookups in Awake use scene object names, so the scene needs objects called
        /// "Enemies" and "Scripts", and "Scripts" must carry an RDManager.
        /// </summary>
        private Transform parent;
        private RDManager rdManager;
        private bool canSpawn;
        /// <summary>
        /// This field is not reset between units or calls, so each new unit is placed further along
        /// +x than the last one, which keeps a line of units from stacking.
        /// </summary>
        private Vector3 newPosition;

        private void Awake()
        {
            parent = GameObject.Find("Enemies").transform;
            rdManager = GameObject.Find("Scripts").GetComponent<RDManager>();
        }

        /// <summary>
        /// Spawn units
        /// </summary>
        public void SpawnUnits(Vector3 position, Quaternion rotation, Transform[] waypoints, int currentWaypoint)
        {
            // With no prefab or no route, nothing spawns.
            if (unitPrefabToSpawn == null || waypoints == null)
            {
                return;
            }

            CreateUnitToSpawn(position, rotation, waypoints, currentWaypoint);
        }

        /// <summary>
        /// Create unit to spawn.
        /// </summary>
        private void CreateUnitToSpawn(Vector3 position, Quaternion rotation, Transform[] waypoints, int currentWaypoint)
        {
            for (int i = 0; i < numberToSpawn; i++)
            {
                CheckSpawnLocation(position);
                // If all ten placement tries fail, this unit is skipped and the loop moves on to
                // the next one.
                if (canSpawn)
                {
                    GameObject spawnUnit = Instantiate(unitPrefabToSpawn, newPosition, rotation, parent);
                    AssignUnitValues(spawnUnit, waypoints, currentWaypoint);
                }
            }
        }

        /// <summary>
        /// Assign values to final unit
        /// </summary>
        private void AssignUnitValues(GameObject spawnedUnit, Transform[] waypoints, int currentWaypoint)
        {
            // The prefab must carry an RDEnemy. Its waypoint is set here, before its Start runs,
            // and MarkDropshipSpawned stops Start from resetting it to waypoint 0.
            RDEnemy enemyScript = spawnedUnit.GetComponent<RDEnemy>();
            enemyScript.manager = rdManager;
            enemyScript.Waypoints = waypoints;
            enemyScript.SetCurrentWaypoint(currentWaypoint);
            enemyScript.MarkDropshipSpawned();
        }

        /// <summary>
        /// Check spawn location to ensure that the droid has space.
        /// </summary>
        private void CheckSpawnLocation(Vector3 position)
        {
            int breakPoint = 0;
            // This is the sphere radius used for the overlap test.
            float minDistance = 3.0f;
            canSpawn = false;
            //inefficient way to ensure they dont spawn on top of each other
            while (canSpawn == false && breakPoint < 10)
            {
                breakPoint++;
                float xLocation = Random.Range(3.0f, 5.0f);
                // The offset starts from the dropship only while newPosition still has a zero x or
                // z, as it does before the first placement. For example, a dropship at x=10 puts
                // the first try at 13–15 and the next at about 16–20.
                if (newPosition.x == 0 || newPosition.z == 0)
                {
                    newPosition = new Vector3(position.x + xLocation, position.y, position.z);
                }
                else
                {
                    newPosition = new Vector3(newPosition.x + xLocation, position.y, position.z);
                }
                canSpawn = true;
                foreach (Collider collider in Physics.OverlapSphere(newPosition, minDistance))
                {
                    if (collider.CompareTag("Enemy"))
                    {
                        // Any enemy but the dropship itself blocks the spot.
                        if (!collider.transform.IsChildOf(transform))
                        {
                            canSpawn = false;
                        }
                    }
                }
            }
        }
    }
}
