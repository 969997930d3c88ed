using FenneFen.Minigames.Starfighter;
using HighlightPlus;
using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    //  This script manages what the object to which is assigned does when it´s destroyed, like instantiating particles effect, instantiating score text...
    public class SFEnemy : MonoBehaviour
    {
        public int ScoreToGrant = 30;
        public float Health = 15;
        public int DamageUponAttack;

        public bool canShoot;
        public bool stayWithParent;

        public GameObject DestroyedObject;
        public GameObject FloatingScoreText;
        public GameObject Highlights;
        float StartTime;    //auxiliar

        float lastShot = 0;
        public ParticleSystem[] BlasterBolts;

        [HideInInspector]
        public bool isLocked = false;

        void Update()
        {
            //this part its only for enabling/disabling script highlight 
            if (Time.fixedTime - StartTime >= 0.15f && Highlights != null)
                Highlights.GetComponent<HighlightEffect>().enabled = false;

            // Shooters fire at most once every 5 seconds, and only while rendered.
            if (canShoot)
            {
                if (GetComponent<Renderer>().isVisible)
                {
                    if (Time.time > lastShot + 5f)
                    {
                        ShootBlasters();
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the wreck and removes this enemy, then credits the kill. Destroy is deferred to
        /// the end of the frame, so the scoring lines still run.
        /// </summary>
        public void DestroyEnemy()
        {
            if (stayWithParent)
            {
                // With stayWithParent, the wreck is parented like the enemy and keeps moving with
                // it.
                Instantiate(DestroyedObject, transform.position, transform.rotation, transform.parent);
            }
            else
            {
                Instantiate(DestroyedObject, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);


            // Each kill closes 60% of the remaining gap to 1: 0 -> 0.6 -> 0.84 -> 0.936.
            SFPlayer.multiplierProgress += (1 - SFPlayer.multiplierProgress) * 0.6f;
            // Score and the floating text both use the multiplier in effect at kill time.
            SFPlayer.Score += ScoreToGrant * SFPlayer.multiplier;
            SFManager.TotalKills++;
            SFManager.CurrentKillStreak++;
            SFUIManager.Instance.ShowText(ScoreToGrant * SFPlayer.multiplier, transform.position);
        }

        public void ShootBlasters()
        {
            Vector3 fwd = transform.forward;
            // The check only hits layer 13 within 1500 units straight ahead.
            int mask = 1 << 13;

            if (Physics.Raycast(transform.position, fwd, 1500, mask))
            {
                if (transform.localPosition.z > 80)
                {
                    // lastShot only advances when the enemy actually fires, so a blocked shot is
                    // retried every frame.
                    lastShot = Time.time;
                    foreach (ParticleSystem particle in BlasterBolts)
                    {
                        // Bolts aim 70 world units along z past the main camera.
                        particle.transform.LookAt(Camera.main.transform.position + new Vector3(0, 0, 70));
                        particle.Play();
                    }
                }
            }

        }

        /// <summary>
        /// This part its only for enabling the highlight component that can be assigned to the object.
        /// This state is active during 0.15 seconds
        /// </summary>
        public void Damage(float DamageAmount)
        {
            // An enemy already at zero is being destroyed this frame; a further hit in that frame
            // neither counts nor destroys it again.
            if (Health <= 0) return;
            Health -= DamageAmount;
            // Every hit is counted, including the killing one.
            SFManager.Hits++;
            SFManager.TotalHits++;
            if (Highlights != null)
            {
                Highlights.GetComponent<HighlightEffect>().enabled = true;
                StartTime = Time.fixedTime;
            }
            if (Health <= 0)
            {
                DestroyEnemy();
            }
        }
    }
}
