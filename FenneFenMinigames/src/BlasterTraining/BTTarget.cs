/*
 * Tracks a target's health and, when damage takes it to zero or below, marks it dead once, sets
 * the static score for the hit and fades its image out, after which BTMovement.Reset is called
 * each frame while alpha stays at zero. The static fields are shared by every target, so the last
 * target to die decides ScoreToAdd and IsAlive. ResetTarget restores health and the alive flag,
 * and OnEnable restores full opacity and the hologram animator.
 */
using FenneFen.Minigames.BlasterTraining;
using UnityEngine;
using UnityEngine.UI;
namespace FenneFen.Minigames.BlasterTraining
{
    public class BTTarget : MonoBehaviour
    {
        public float Health = 1f;
        private bool justDied = false;
        private float startingHealth;
        public static int DamageToDeal = 1;
        private bool alive = true;
        public static bool IsAlive;
        public static bool IsHeadshot = false;
        public static int ScoreToAdd;
        public bool startAnimation = false;
        public int animationTime = 1;
        public int startTime = 0;
        public GameObject enemy;
        public Animator hologram;
        private BTMovement btMovement;

        /// <summary>
        /// Read-once flag that returns true once after a death and then clears, so a second read in
        /// the same frame gets false.
        /// </summary>
        public bool JustDied { get { bool died = justDied; justDied = false; return died; } }

        private void Start()
        {
            btMovement = this.gameObject.GetComponent<BTMovement>();
            startingHealth = Health;
        }

        private void OnEnable()
        {
            var color = enemy.GetComponent<Image>().color;
            enemy.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
            hologram.enabled = true;
        }

        private void Update()
        {
            if (startAnimation && enemy.GetComponent<Image>().color.a > 0)
            {
                hologram.enabled = false;
                // Fades alpha at 6 per second, so from full opacity the fade lasts about a sixth
                // of a second.
                enemy.GetComponent<Image>().color -= new Color(0, 0, 0, 6f * Time.deltaTime);
            }
            else if (enemy.GetComponent<Image>().color.a <= 0)
            {
                btMovement.Reset();
            }
        }

        public void Damage(float Dmg)
        {
            Health = Health - Dmg;
            // The alive check stops further hits on a dying target from scoring again.
            if (Health <= 0 && alive == true)
                DestroyEnemy();
        }

        public void ResetTarget()
        {
            startAnimation = false;
            alive = true;
            Health = startingHealth;
        }

        public void DestroyEnemy()
        {
            Debug.Log("Destorying");
            justDied = true;
            alive = false;
            IsAlive = false;
            startAnimation = true;

            if (IsHeadshot)
            {
                ScoreToAdd = 100;
            }
            else
            {
                if (Health <= 0)
                    ScoreToAdd = 50;
            }
        }
    }
}
