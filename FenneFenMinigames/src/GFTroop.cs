/*
 * Per-troop data component: ID, health, attack names and attack state, with attackingID starting
 * at -1.
 */
using UnityEngine;

namespace FenneFen.Minigames
{
    public class GFTroop : MonoBehaviour
    {
        public int ID;
        public float maxHealth;
        public float health;
        public string[] attacks;

        public bool isDead;
        public bool isAttacking;
        public int attackingID = -1;
        void Start()
        {
        }
    }
}
