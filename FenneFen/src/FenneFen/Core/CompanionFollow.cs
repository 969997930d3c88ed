using UnityEngine;

namespace FenneFen.Core
{
    public class CompanionFollow : MonoBehaviour
    {
        public GameObject Character; // The character we want to follow with this object.
        public float Speed = 2.5f; // The speed this companion will move.
        public float gravity = 20;
        public float IdleRange = 5f;
        public float MaxDistance = 50f;
        private Vector3 forward = Vector3.zero;
        private CharacterController controller;
        private Animator anim;
        private bool grounded = true;
        public attachments[] Attachments;
        public int DroidID;
        [System.Serializable]
        public class attachments
        {
            public int DroidID;
            public int AttachmentID;
            public Texture2D AttachmentIcon;
            public GameObject prefab;
        }
        // Use this for initialization
        void Start()
        {
            controller = GetComponent<CharacterController>();
        }

        // Character follow is working from fixed updates.
        void FixedUpdate()
        {
            if (Character != null)
                FollowCharacter();
        }

        // Picks the animator of the active child model.
        void Update()
        {
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                // The last active child wins; with none active, anim keeps its previous value.
                if (gameObject.transform.GetChild(i).gameObject.activeSelf) // Keep in mind we must set inactive all the child models first.
                    anim = gameObject.transform.GetChild(i).gameObject.GetComponent<Animator>();
            }

        }

        public void FollowCharacter()
        {
            // Direction we want to move.
            Vector3 targetPos = new Vector3(Character.transform.position.x,
                                transform.position.y, Character.transform.position.z);
            //Looking at player
            transform.LookAt(targetPos);
            // Direction and speed are reset only on the ground, which also clears the built-up
            // fall speed.
            if (grounded)
            {
                //allowing forward movement.
                forward = Vector3.forward;
                forward = transform.TransformDirection(forward);
                forward = forward * Speed;
            }
            //set run animation
            if (Vector3.Distance(targetPos, transform.position) > IdleRange && Vector3.Distance(targetPos, transform.position) < MaxDistance)
            {
                if (anim != null)
                {
                    anim.SetBool("Isrunning", true);
                    anim.SetBool("Isidle", false);
                }

            }
            else
             if (Vector3.Distance(Character.transform.position, transform.position) >= MaxDistance)
            {
                // This check uses full 3D distance, while the run check uses flat distance, so a
                // large height gap alone can trigger the jump.
                transform.position = Character.transform.position;
            }
            else
            {
                // Only horizontal motion stops here; y keeps gravity so the companion stays
                // grounded.
                forward.x = 0;
                forward.z = 0;
                //return to idle
                if (anim != null)
                {
                    anim.SetBool("Isrunning", false);
                    anim.SetBool("Isidle", true);
                }
            }
            //apply gravity.
            forward.y -= gravity * Time.deltaTime;
            // Only a downward hit counts as grounded. While airborne, forward keeps its old value,
            // so y gains another gravity * Time.deltaTime each step: at a 0.02 s step that is 0.4
            // more fall speed per step.
            grounded = (controller.Move(forward * Time.deltaTime) & CollisionFlags.Below) != 0;
        }
        public void SetPlayerEmote(int i)
        {
        }
        public void SetCrowdEmote(int i)
        {
        }
    }
}
