/*
 * A homing missile. At start it tries to lock onto the enemy under the mouse cursor, launches
 * forward at movementSpeed plus the camera's velocity, and destroys itself after 8 seconds.
 * Without a target, each frame it sphere-casts ahead for an unlocked enemy. With one, it speeds up
 * and turns toward it. The isLocked flag on SFEnemy is set on lock and cleared when the missile is
 * destroyed, so each locked enemy has one chaser. On collision it damages every enemy within 20
 * units.
 */
using FenneFen.Minigames.Starfighter;
using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    public class SFMissile : MonoBehaviour
    {
        private Rigidbody rb;
        private Transform target;
        private Vector3 starfighterVelocity;
        private int mask;

        public float angleChangingSpeed;
        public float movementSpeed; //Missile Startup Speed
        public float damage;

        void Start()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Both the start raycast and the later sphere-cast look only at layer 12.
            mask = 1 << 12;
            // Enemies already locked by another missile are skipped.
            if (Physics.Raycast(ray, out RaycastHit hit, 3000, mask) && !hit.transform.GetComponent<SFEnemy>().isLocked)
            {
                target = hit.transform;
                hit.transform.GetComponent<SFEnemy>().isLocked = true;
            }

            starfighterVelocity = Camera.main.velocity;

            rb = GetComponent<Rigidbody>();
            rb.velocity = transform.forward * movementSpeed + starfighterVelocity;
            // Destroy is scheduled for 8 seconds later, and OnDestroy then releases any lock.
            Destroy(gameObject, 8f);
        }



        void Update()
        {
            if (!target)
            {
                // A sphere of radius 125 is swept 125 units ahead along the missile's facing.
                if(Physics.SphereCast(transform.position, 125f, transform.forward, out RaycastHit rayhit, 125f, mask))
                {
                    if(rayhit.transform.TryGetComponent(out SFEnemy enemy) && !enemy.isLocked)
                    {
                        target = rayhit.transform;
                        rayhit.transform.GetComponent<SFEnemy>().isLocked = true;
                        // A late lock turns off the animator and adds 20 to the speed.
                        GetComponent<Animator>().enabled = false;
                        movementSpeed += 20;
                    }
                }
                // Without a target the missile does no steering and keeps its launch velocity.
                return;
            }
            // Speed grows by 30 units per second while it homes.
            movementSpeed += 30 * Time.deltaTime;

            float distance = Vector3.Distance(target.position, transform.position);
            // Under 100 units the turn rate becomes 500 / distance, so 50 units gives 10 and 10
            // units gives 50. The rate then keeps its last value.
            if (distance < 100)
                angleChangingSpeed = 500 / distance;

            Vector3 pointingDirection = target.position - rb.position;
            pointingDirection.Normalize();
            Quaternion targetRotation = Quaternion.LookRotation(pointingDirection);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, angleChangingSpeed * Time.deltaTime);
            // Velocity follows the missile's facing and no longer adds the camera velocity from
            // launch.
            rb.velocity = transform.forward * movementSpeed;
        }

        // A missile that times out or blows up elsewhere lets go of its enemy, so a later missile
        // can lock onto it.
        private void OnDestroy()
        {
            if (target)
            {
                target.GetComponent<SFEnemy>().isLocked = false;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Every collider within 20 units is gathered, not only the one that was hit.
            Collider[] colliders = Physics.OverlapSphere(transform.position, 20);

            foreach (Collider c in colliders)
            {
                // Destroy takes effect at the end of the frame, so the loop still damages each
                // enemy found.
                Destroy(gameObject);

                if (c.TryGetComponent(out SFEnemy enemy))
                {
                    enemy.Damage(damage);
                }

            }
        }
    }
}
