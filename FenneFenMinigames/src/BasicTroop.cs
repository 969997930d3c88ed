using System.Collections;

using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace FenneFen.Minigames
{
    /// <summary>
    /// Description: This class handles the manipulation of 'basic' (e.g. 'droids', 'clone troopers') troops.
    /// </summary>
    public class BasicTroop : MonoBehaviour
    {

        /// <summary>
        /// Animator component of the troop gameobject.
        /// </summary>
        public Animator animator;

        /// <summary>
        /// Reference to GameObject's healthbar UI.
        /// </summary>
        public Slider slider;

        /// <summary>
        /// Raidus used for searching for enemy unit in.
        /// </summary>
        public float searchRadius;
        
        /// <summary>
        /// How much damage the troop does to other units.
        /// </summary>
        public int damage;

        /// <summary>
        /// Seconds used for how frequently in animation, troops deal damage.
        /// </summary>
        public float secondsBetweenAttacks;
        private NavMeshAgent navAgent;
        private GFTroop troopInfo;
        private GFNetwork network;
        private GameObject platformParent;

        void Start()
        {
            // GFTroop must be on the same object; its health values set up the health bar range.
            troopInfo = GetComponent<GFTroop>();
            navAgent = GetComponent<NavMeshAgent>();
            slider.minValue = 0;
            slider.maxValue = troopInfo.maxHealth;
            slider.value = troopInfo.health;
            // The platform is assumed to sit exactly four parents above the troop; changing the
            // hierarchy depth breaks this lookup.
            platformParent = this.transform.parent.parent.parent.parent.gameObject;
            navAgent.SetDestination(platformParent.GetComponent<GFPlatform>().enemyHQ.transform.position);
            network = platformParent.GetComponent<GFPlatform>().network.GetComponent<GFNetwork>();
            // The troop takes a fresh ID from the platform's network before registering, so others
            // can find it by that ID.
            troopInfo.ID = network.GetNewID();
            network.AddTroop(this.gameObject);
            StartCoroutine(Loop());
        }

        /// <summary>
        /// Description: This method loops throughout the lifetime of a troop to look for targets to attack and if it's dead.
        /// Use: This method is started through a Start()'s coroutine. It runs every 0.25 seconds until the troop dies (at which point, it's destroyed).
        /// </summary>
        /// <returns></returns>
        IEnumerator Loop()
        {
            // Checked every 0.25 seconds; health reaching zero sets isDead and destroys the
            // object, ending the loop.
            while (!troopInfo.isDead)
            {
                if (troopInfo.attackingID == -1 && SearchForTargets())
                {
                    // A search, and a new Attack, only start once the last target is down.
                    StartCoroutine(Attack());
                } 
                UpdateHealthBar();
                if (troopInfo.health <= 0)
                {
                    troopInfo.isDead = true;
                    network.troops.Remove(this.gameObject);
                    Destroy(this.gameObject);
                }
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Description: Checks if enemy troops are in range to attack.
        /// </summary>
        /// <returns></returns>
        bool SearchForTargets()
        {
            // Every collider inside the radius is checked, in the order the physics query returns
            // them.
            Collider[] enemies = Physics.OverlapSphere(this.transform.position, searchRadius);
            for (int i = 0; i < enemies.Length; i++)
            {
                // Only living troops of the opposite tag count as targets; a dead one has left the
                // network but keeps its collider until the end of the frame. The first match is
                // used and the rest are ignored.
                if (((this.CompareTag("CISTroop") && enemies[i].CompareTag("RepublicTroop")) || (this.CompareTag("RepublicTroop") && enemies[i].CompareTag("CISTroop"))) && !enemies[i].GetComponent<GFTroop>().isDead)
                {
                    navAgent.isStopped = true;
                    animator.SetBool("isAttacking", true);
                    troopInfo.attackingID = enemies[i].GetComponent<GFTroop>().ID;
                    Debug.Log("Attacking ID: " + troopInfo.attackingID);
                    return true;
                }
            }
            return false;
        }

        // Damage the targeted enemy until its health is gone, then head for the enemy HQ again
        IEnumerator Attack()
        {
            // The target is looked up by ID through the network rather than taken from the
            // collider directly.
            GameObject enemy = network.GetTroop(troopInfo.attackingID);
            GFTroop enemyInfo = enemy.GetComponent<GFTroop>();
            Debug.Log("enemy tag " + enemyInfo.tag + " " + enemyInfo.health);
            // Damage is applied every secondsBetweenAttacks until the target's health is zero or
            // below; removing the troop is left to its own loop.
            while (enemyInfo.health > 0)
            {
                Debug.Log("attacking ID" + troopInfo.ID + " " + this.gameObject.tag);
                enemyInfo.health -= damage;
                yield return new WaitForSeconds(secondsBetweenAttacks);
            }
            // The value -1 marks that no target is held.
            troopInfo.attackingID = -1;
            animator.SetBool("isAttacking", false);
            // enemy is dead so resume attack on enemy hq
            navAgent.isStopped = false;
            // After the target falls the troop stops holding position and heads for the enemy HQ
            // again.
            navAgent.SetDestination(platformParent.GetComponent<GFPlatform>().enemyHQ.transform.position);
        }

        /// <summary>
        /// Description: Updates the value of the unit's healthbar.
        /// </summary>
        private void UpdateHealthBar()
        {
            slider.value = troopInfo.health;
        }
    }
}
