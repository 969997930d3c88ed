/*
 * Each frame, walks the enemies under EnemyParent looking for a tank within range. On a match, it
 * faces the tank, plays Run and points CompanionFollow at the tank so the mine chases it. It then
 * deals Damage immediately, starts delayed disables on itself and its first child, and plays the
 * particle system on its third child. Finally it switches this script off so later frames skip the
 * scan.
 */
using FenneFen.Core;
using FenneFen.Shared;
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    public class TankMines : MonoBehaviour
    {
        public RDManager manager;
        public int Damage;
        public Transform EnemyParent;
        public float range;
        public Animator animator;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            foreach (Transform item in EnemyParent)
            {
                RDEnemy target = item.GetComponent<RDEnemy>();
                // Every child of EnemyParent must carry RDEnemy, because target is used without a
                // null check.
                if (target.isTank && Vector3.Distance(transform.position, item.position) <= range)
                {
                    transform.LookAt(item);
                    animator.SetTrigger("Run");
                    GetComponent<CompanionFollow>().Character = target.gameObject;
                    GetComponent<CompanionFollow>().enabled = true;
                    target.DealDamage(Damage);
                    GetComponent<DelayedDisable>().enabled = true;
                    transform.GetChild(0).GetComponent<DelayedDisable>().enabled = true;
                    transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                    enabled = false;
                }
            }
        }
    }
}
