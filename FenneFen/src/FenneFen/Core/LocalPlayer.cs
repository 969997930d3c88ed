using FenneFen.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

namespace FenneFen.Core
{
    /// <summary>
    /// This is a player script for the local character created by the players. This handles all local needs.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class LocalPlayer : MonoBehaviour
    {
        public float rotationSpeed = 900f;
        public float speed = 20.0f;
        public bool CanMove = true;
        public float jumpSpeed = 8.0f;
        public float gravity = 20.0f;
        public float slideSpeed = 12.0f;
        public float antiBumpFactor = .75f;
        public int antiBunnyHopFactor = 1;

        private Vector3 moveDirection = Vector3.zero;
        private Vector3 lastMoveDirection = Vector3.zero;
        private float friction = 1; //Amount of friction on an icy surface. Default is 1 because a friction coefficient of 1 means no friction. It is used to be removed linearly when a player walks on ice.
        private bool canSlide = true; //Allows the player to stop sliding after a while. This is used to create the effect where a player slides for a bit then regains control.
        private float SlidingMomentum = 1; //How fast the player will slide up to his max speed.
        private bool setEmote = true;

        [Tooltip("Tag with *Slide*")] public bool slideOnTaggedObjects; //Sets whether or not the player can slide on tagged objects
        private bool grounded = false;
        private CharacterController controller;
        private Transform myTransform;
        private RaycastHit hit;
        private float fallStartTime;
        private bool falling;
        private float slideLimit;
        private float rayDistance;
        private Vector3 contactPoint;
        private int jumpTimer;
        public GameObject MaleGear;
        public GameObject FemaleGear;
        public Animator MaleAnimator;
        public Animator FemaleAnimator;
        private float translation;
        private float turnTranslation;
        public int mount;
        public int weapon; //apperance change to sync
        public bool LeftHand;
        private string AttackName;
        private int EmoteNum;
        public GameObject Cam;
        public GameObject Companions;
        public AudioSource[] audioSource;
        private bool Jumped;
        private float groundDistance;
        private GameObject Scrollable;
        private bool isMoving;
        private Weapons weaponObj;

        /// <summary>
        /// Sets up everything needed using local variables
        /// </summary>
        void Start()
        {
            controller = GetComponent<CharacterController>();
            Scrollable = GameObject.FindGameObjectWithTag("Scrollable");

            //sliding stuff
            myTransform = transform;
            // Ray reaches from the center to just past the bottom of the capsule, e.g. height 2
            // and radius 0.5 give 1.5.
            rayDistance = controller.height * .5f + controller.radius;
            // Slide slightly below the controller's own slope limit, so slopes it cannot climb are
            // already slid down.
            slideLimit = controller.slopeLimit - .1f;
            jumpTimer = antiBunnyHopFactor;
            // The camera prefab is created and Cam then points at its first child; later code uses
            // Cam.transform.parent as the rig root.
            Cam = Instantiate(Cam).transform.GetChild(0).gameObject; //Cam Registration
            Cam.transform.position = transform.position;

            float camRigScale;
            if (MaleGear.activeSelf)
            {
                // Camera rig scale follows the player scale, divided by 5 for male gear and 5.2
                // for female; scale 1 gives 0.2 or about 0.192.
                camRigScale = transform.parent.localScale.x / 5.0f;
            }
            else
            {
                camRigScale = transform.parent.localScale.x / 5.2f;
            }

            Cam.transform.parent.localScale = new Vector3(camRigScale, camRigScale, camRigScale);
            // Speed and jump follow the parent scale, overriding the Inspector values; scale 2
            // gives speed 8, jump 6 and gravity 12.
            speed = 4f * transform.parent.localScale.x;
            jumpSpeed = 3f * transform.parent.localScale.y;
            gravity = jumpSpeed * 2;
            // Needs a "SceneData" object with LoadSceneData in the scene.
            int RenderDistance = GameObject.Find("SceneData").GetComponent<LoadSceneData>().RenderDistance;
            Cam.GetComponent<FreeLookCam>().SetRenderDistance(RenderDistance);
            Cam.transform.parent.GetChild(1).GetChild(0).GetComponent<Camera>().farClipPlane = RenderDistance;

            weaponObj = transform.Find("Weapon Slot").GetComponent<Weapons>();
        }

        /// <summary>
        /// Does all physics based calculations.
        /// </summary>
        void FixedUpdate()
        {
            float curSpeedX = Input.GetAxis("Horizontal");
            float curSpeedY = Input.GetAxis("Vertical");
            // .7071 is about 1 divided by the square root of 2, so diagonal input does not move
            // faster.
            float diagonalFactor = (curSpeedX != 0 && curSpeedY != 0) ? .7071f : 1f;

            if (grounded)
            {
                bool sliding = false;
                // See if surface immediately below should be slid down. We use this normally rather than a ControllerColliderHit point,
                // because that interferes with step climbing amongst other annoyances

                if (Physics.Raycast(myTransform.position, -Vector3.up, out hit, rayDistance))
                {
                    groundDistance = hit.distance;
                    if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit)
                        sliding = true;
                }
                // However, just raycasting straight down from the center can fail when on steep slopes		
                // So if the above raycast didn't catch anything, raycast down from the point we I hit on the side of the controller.
                // This catches situations when you're mostly standing on a steep slope, but not in the middle
                else
                {
                    // A miss here leaves hit empty, with no collider.
                    Physics.Raycast(contactPoint + Vector3.up, -Vector3.up, out hit);
                    if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit)
                        sliding = true;
                }

                if (falling)
                {
                    falling = false;
                }

                // No collider under either ray counts as an untagged surface.
                string surfaceTag = hit.collider != null ? hit.collider.tag : "Untagged";

                //Sets inertia
                if (Mathf.Min(new Vector3(curSpeedY, 0, curSpeedX).sqrMagnitude, 1) > .225f)
                    lastMoveDirection = moveDirection;

                // If sliding (and it's allowed), or if we're on an object tagged "Slide", get a vector pointing down the slope we're on
                if ((sliding || surfaceTag == "Slide") && surfaceTag != "DontSlide" && surfaceTag != "Ice")
                {
                    Vector3 hitNormal = hit.normal;
                    moveDirection = new Vector3(hitNormal.x, -hitNormal.y, hitNormal.z);
                    Vector3.OrthoNormalize(ref hitNormal, ref moveDirection);
                    moveDirection *= slideSpeed;
                }
                //Checks to see if the player is moving on an object with the tag "Ice" and that it is supposed to be slip. If so, move in the direction the player was moving.
                else if (slideOnTaggedObjects && surfaceTag.Equals("Ice") && canSlide && curSpeedY == 0)
                {
                    // On ice with no forward input, the last motion fades by 0.005 each physics
                    // step; starting from 1 it takes about 200 steps to reach 0, and then sliding
                    // stops.
                    moveDirection = lastMoveDirection * friction;
                    SlidingMomentum = 1;
                    friction -= 0.005f;
                    if (friction <= 0)
                        canSlide = false;
                    float rotation = Input.GetAxis("Horizontal") * rotationSpeed;
                    rotation *= Time.deltaTime;
                    transform.Rotate(0, rotation, 0);
                }
                else if (slideOnTaggedObjects && surfaceTag.Equals("Ice"))
                {//allows movement while on a surface with the "Ice" tag. If the player is moving we increase his SlidingMomentum up to the point he equals thir max speed.
                    friction = 1;
                    moveDirection = new Vector3(0, 0, curSpeedY * diagonalFactor);
                    moveDirection = myTransform.TransformDirection(moveDirection) * SlidingMomentum;
                    // Ice acceleration: momentum grows by 0.1 each step up to speed, and is capped
                    // at speed.
                    if (SlidingMomentum < speed && curSpeedY != 0)
                        SlidingMomentum += 0.1F;
                    else if (SlidingMomentum > speed)
                        SlidingMomentum = speed;

                    // Once at full speed and input is released, sliding is allowed again and
                    // momentum restarts from 1.
                    if (SlidingMomentum >= speed && curSpeedY == 0)
                    {
                        canSlide = true;
                        SlidingMomentum = 1;
                    }
                    float rotation = Input.GetAxis("Horizontal") * rotationSpeed;
                    rotation *= Time.deltaTime;
                    transform.Rotate(0, rotation, 0);
                }
                else
                {//The normal way a player moves if not on a special surface.
                    moveDirection = new Vector3(0, 0, curSpeedY * diagonalFactor);
                    moveDirection = myTransform.TransformDirection(moveDirection) * speed;
                    float rotation = Input.GetAxis("Horizontal") * rotationSpeed;
                    // Slide-tagged surfaces keep ice momentum and friction as they are.
                    if (surfaceTag != "Slide")
                    {
                        SlidingMomentum = speed;
                        friction = 1;
                    }
                    rotation *= Time.deltaTime;
                    if (CanMove)
                        transform.Rotate(0, rotation, 0);
                }

                // Jump! But only if the jump button has been released and player has been grounded for a given number of frames
                if (!Input.GetButton("Jump") && CanMove)
                    jumpTimer++;
                else if (jumpTimer >= antiBunnyHopFactor && CanMove && transform.localScale.y > 0.5f)
                {
                    moveDirection.y = jumpSpeed;
                    jumpTimer = 0;
                    if (mount == 0 && MaleGear.transform.localScale.y > 0.2f && FemaleGear.transform.localScale.y > 0.2f)
                    {
                        // Random.Range with ints excludes the top value, so only sources 1 to 3
                        // are played; source 0 is the footstep loop.
                        int SoundVariance = Random.Range(1, 4);
                        audioSource[SoundVariance].Play();
                    }
                    AttackAnim("isJumping");
                    Jumped = true;
                }

                //Animates the player based on the current direction and the camera
                if (CanMove)
                {
                    translation = Input.GetAxis("Vertical") * speed;
                    turnTranslation = Input.GetAxis("Horizontal") * speed;
                    translation *= Time.deltaTime;
                    turnTranslation *= Time.deltaTime;
                    if (translation > 0f)
                    {
                        Vector3 forward = Camera.main.transform.forward;
                        forward.y = 0;
                        // Turns to face the camera only when forward movement starts, not every
                        // step, so the player can still turn while running.
                        if (forward.sqrMagnitude != 0 && !isMoving)
                        {
                            forward.Normalize();
                            transform.LookAt(transform.position + forward);
                        }
                        isMoving = true;
                    }
                    else
                    {
                        isMoving = false;
                    }
                }
            }
            else
            {   //For falling, play falling animations and let the player go any direction.
                if (!falling)
                {
                    falling = true;
                    fallStartTime = Time.fixedTime;
                }

                // The fall animation starts only after 0.3 seconds in the air, so short drops such
                // as steps do not trigger it.
                if (Time.fixedTime - fallStartTime >= 0.3f)
                    AttackAnim("Fall");

                if (CanMove)
                {
                    float rotation = Input.GetAxis("Horizontal") * rotationSpeed;
                    rotation *= Time.deltaTime;
                    transform.Rotate(0, rotation, 0);
                    moveDirection.x = 0;
                    moveDirection.z = curSpeedY * speed * diagonalFactor;
                    moveDirection = myTransform.TransformDirection(moveDirection);
                }
            }

            // Apply gravity
            moveDirection.y -= gravity * Time.deltaTime;

            // Done after gravity so a character that cannot move still falls.
            if (!CanMove)
            {   //Makes the player not have the ability to move on command for role playing purposes.
                moveDirection.x = 0;
                moveDirection.z = 0;
                // Walking stops with movement, so footsteps, IsMoving and the emote reset below
                // do not go on from the last step.
                translation = 0;
                turnTranslation = 0;
            }

            // Move the controller, and set grounded true or false depending on whether we're standing on something
            grounded = (controller.Move(moveDirection * Time.deltaTime) & CollisionFlags.CollidedBelow) != 0;

            if (translation != 0 || turnTranslation != 0)
            {   //Plays the running noise while walking from object to object
                if (!audioSource[0].isPlaying && grounded)
                {
                    // Turning without walking plays the footstep loop at lower pitch.
                    if (turnTranslation != 0 && translation == 0)
                        audioSource[0].pitch = 0.7f;
                    else
                        audioSource[0].pitch = 1;
                    audioSource[0].Play();
                }
            }
            else
            {   //Turns off the running audio when no movement is being done.
                if (audioSource[0].isPlaying)
                {
                    audioSource[0].Stop();
                }
            }

            if (translation != 0 || turnTranslation != 0)
            { //move check in order to reset emote, this check will help with lag server resend.
                // Moving cancels a running emote, unless mounted or child 5 has children.
                if (mount == 0 && transform.GetChild(5).childCount == 0)
                {
                    if (EmoteNum != 0)
                    {
                        if (MaleGear.activeSelf)
                            MaleGear.GetComponent<ResetAnim>().ResetAnims();
                        else
                            FemaleGear.GetComponent<ResetAnim>().ResetAnims();
                    }
                }
            }
        }

        /// <summary>
        /// Does all framed based calculations
        /// </summary>
        void Update()
        {
            // Movement follows the "Scrollable" object: on while it is shown, off while the
            // settings menu or a panel drag hides it.
            ToggleMovement(Scrollable.activeInHierarchy);


            if (Input.GetMouseButton(1) && Cam.transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy) //Rotates player in camera direction if right mouse button is held and the cam is being used.
                transform.rotation = Cam.transform.rotation;


            if (MaleGear.activeSelf)
                Animate(MaleAnimator);
            else
                Animate(FemaleAnimator);

            // Under y -1000 the player is moved back to spawn point 0 using the LoadSceneData on
            // the "Network"-tagged object.
            if (transform.position.y < -1000)//Check to see if the player has fallen off the map.
                GameObject.FindGameObjectWithTag("Network").GetComponent<LoadSceneData>().SetCharPosition(gameObject, 0);
        }

        /// <summary>
        /// Registers Controller Hit
        /// </summary>
        /// <param name="hit"></param>
        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            contactPoint = hit.point;
        }


        /// <summary>
        /// Does all animation called for the player to update
        /// </summary>
        /// <param name="anim"></param>
        void Animate(Animator anim)
        {
            try
            {
                if (controller.isGrounded == true)
                {//Is the player either not touching the ground or was the player just moving?
                    // Landing after a jump or a fall clip triggers "Falling" and clears the
                    // pending "Fall" trigger.
                    if (Jumped || anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.ToLower().Contains("fall"))
                    {
                        Jumped = false;
                        anim.SetTrigger("Falling");
                        anim.ResetTrigger("Fall");
                    }
                    else
                        anim.ResetTrigger("Falling");
                }
                else
                {
                    anim.ResetTrigger("Falling");
                }

                // A queued attack or jump trigger is fired once and then cleared.
                if (AttackName != "" && AttackName != null)
                {
                    anim.SetTrigger(AttackName);
                    AttackName = "";
                }

                // A new emote is applied only once; emote 0 also forces the idle state.
                if (!setEmote)
                {
                    anim.SetInteger("Emote", EmoteNum);
                    if (EmoteNum == 0)
                        anim.Play("idle", 0);
                    setEmote = true;
                }
                anim.SetInteger("MountType", mount);

                if (mount != 0)
                {
                    anim.SetInteger("Emote", 0);
                    if (anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.ToLower().Contains("_stand"))
                        anim.SetBool("isIdle", true);
                    anim.SetBool("mount", true);
                }
                else
                    anim.SetBool("mount", false);

                anim.SetInteger("Weapon", weapon);

                if (translation > 0 && CanMove)//Walking forward
                {
                    anim.SetBool("isRunning", true);
                    anim.SetBool("isIdle", false);
                    anim.SetBool("BackPetal", false);
                    anim.SetBool("TurnLeft", false);
                    anim.SetBool("TurnRight", false);
                }
                else if (translation < 0 && CanMove)//walking Backwards
                {
                    anim.SetBool("isRunning", false);
                    anim.SetBool("isIdle", false);
                    anim.SetBool("BackPetal", true);
                    anim.SetBool("TurnLeft", false);
                    anim.SetBool("TurnRight", false);
                }
                else if (turnTranslation < 0 && translation == 0 && CanMove)//rotating left
                {
                    anim.SetBool("isRunning", false);
                    anim.SetBool("isIdle", false);
                    anim.SetBool("BackPetal", false);
                    anim.SetBool("TurnLeft", true);
                    anim.SetBool("TurnRight", false);
                }
                else if (turnTranslation > 0 && translation == 0 && CanMove)//rotating Right
                {
                    anim.SetBool("isRunning", false);
                    anim.SetBool("isIdle", false);
                    anim.SetBool("BackPetal", false);
                    anim.SetBool("TurnLeft", false);
                    anim.SetBool("TurnRight", true);

                }
                else//IDLE
                {
                    anim.SetBool("isRunning", false);
                    anim.SetBool("isIdle", true);
                    anim.SetBool("BackPetal", false);
                    anim.SetBool("TurnLeft", false);
                    anim.SetBool("TurnRight", false);
                }
            }
            catch (System.IndexOutOfRangeException)
            {

            }

        }

        /// <summary>
        /// Turns movement back on after s seconds; meant to be started as a coroutine.
        /// </summary>
        public System.Collections.IEnumerator CharacterEnable(float s)
        {
            yield return new WaitForSeconds(s);
            ToggleMovement(true);
        }

        /// <summary>
        /// Only queues the trigger; Animate fires it on the next Update.
        /// </summary>
        public void AttackAnim(string name)
        {
            AttackName = name;
        }

        public void SetEmote(int num)
        {
            setEmote = false;
            EmoteNum = num;
        }

        public void ToggleMovement(bool toggle)
        {//Enables or disables the movement.
            CanMove = toggle;
            Cam.GetComponent<FreeLookCam>().CanMove = toggle;
        }

        public bool IsMoving()
        {
            return translation != 0 || turnTranslation != 0;
        }

        public Weapons getWeaponObj()
        {
            return weaponObj;
        }
    }
}
