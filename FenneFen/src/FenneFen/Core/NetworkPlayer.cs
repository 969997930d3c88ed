/*
 * Drives the on-screen copy of another connected player. Movement messages set NewPosition,
 * NewRotation and SceneID from outside, and Update eases the transform toward those targets each
 * frame. Animate mirrors animator state onto both body animators, the male one on child 0 and the
 * female one on child 1. Clicking the model fills the shared player popup from this player's
 * label, ID and appearance fields, with a portrait rendered by the UI's avatar camera. Awake must
 * run before Animate, because Awake fetches both animators.
 */
namespace FenneFen.Core
{
    using FenneFen.Shared;
    using FenneFen.UI;
    using System;
    using System.Collections;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;

    internal class NetworkPlayer : MonoBehaviour
    {
        /// <summary>
        ///     The speed to lerp the player's position
        /// </summary>
        [SerializeField]
        [Tooltip("The speed to lerp the player's position")]
        public float moveLerpSpeed = 10f;



        /// <summary>
        ///     The speed to lerp the player's rotation
        /// </summary>
        [SerializeField]
        [Tooltip("The speed to lerp the player's rotation")]
        public float rotateLerpSpeed = 50f;

        public TextMeshPro Name;
        private Animator maleAnim;
        private Animator femaleAnim;
        private ushort SceneNum;
        private CharacterManager CM;
        // The popup's texture from the last click on any remote player, released by the next.
        private static RenderTexture PopUpTexture;
        private string[] animBools =
        {
            "isRunning",
            "isIdle",
            "mount",
            "BackPetal",
            "TurnLeft",
            "TurnRight",
            "BlasterRifleStand",
            "LightsaberStandardStand",
            "BowStand",
            "PistolStand",
            "DualPistolStand",
            "HeavyHipStand",
            "HeavyShoulderStand",
            "LightsaberDualBladeStand",
            "LightsaberDualWieldStand",
            "LightsaberReverseStand",
            "LongRifleStand",
            "PolearmStand"
        };

        private string[] animTriggers =
        {
            "isJumping",
            "Falling",
            "BasicAttack1",
            "BasicAttack2",
            "BasicAttack3",
            "BasicAttack4",
            "BasicAttack5",
            "ForceAttack1",
            "ForceAttack2",
            "ForceHeal",
            "ForceLightning",
            "ForceValor",
            "Grenade",
            "ProximityMine",
            "SlashingStrike",
            "Collection",
            "Land",
            "Fall",
            "Aimed",
            "Shield",
            "Rummage",
            "EquipGear"
        };

        private string[] animNumbers =
        {
            "MountType",
            "Emote"
        };

        public string PlayerSpecies;

        public string PlayerHair;

        public string PlayerFacialHair;

        public int PlayerOverlay;

        public int PlayerHelmet;

        public int PlayerArmor;

        public int PlayerGloves;

        public int PlayerBoots;

        public int ID;

        public RuntimeAnimatorController FemaleTPose;
        public RuntimeAnimatorController MaleTPose;
        public RuntimeAnimatorController FemaleController;
        public RuntimeAnimatorController MaleController;
        [SerializeField]
        public GameObject Companion;

        /// <summary>
        ///     Gets or sets the new position.
        /// </summary>
        /// <value>
        ///     The new position.
        /// </value>
        public Vector3 NewPosition { get; set; }

        /// <summary>
        ///     Gets or sets the new rotation.
        /// </summary>
        /// <value>
        ///     The new rotation.
        /// </value>
        public Vector3 NewRotation { get; set; }

        /// <summary>
        ///     Gets or sets the scene ID.
        /// </summary>
        /// <value>
        ///     The scene ID.
        /// </value>
        public ushort SceneID { get; set; }

        /// <summary>
        ///     Called when [awake].
        /// </summary>
        private void Awake()
        {
            // Both animators are fetched once, so children 0 and 1 must each carry an Animator or
            // every later call to Animate throws.
            maleAnim = transform.GetChild(0).GetComponent<Animator>();
            femaleAnim = transform.GetChild(1).GetComponent<Animator>();
            // Starting the targets at the current pose stops Update from pulling the model toward
            // the origin before the first movement message arrives.
            this.NewPosition = this.transform.position;
            this.NewRotation = this.transform.eulerAngles;
            // This is the scene the object was created in, and Update only moves the player while
            // the reported SceneID matches it.
            SceneNum = (ushort) SceneManager.GetActiveScene().buildIndex;
            CM = this.GetComponent<CharacterManager>();
            maleAnim.SetBool("Network", true);
            femaleAnim.SetBool("Network", true);
        }

        void OnDestroy()
        {
            // The companion is destroyed together with this player, so it does not stay behind in
            // the scene.
            Destroy(Companion);
        }

        private void Update()
        {
            // When the player is reported in another scene, the model holds its last pose.
            if (this.SceneID == SceneNum)
            {
                // Each frame covers deltaTime × speed of the remaining gap. At 60 frames per
                // second with speed 10 that is about 0.17, so the model glides toward the target
                // instead of snapping to it.
                this.transform.position = Vector3.Lerp(this.transform.position, this.NewPosition, Time.deltaTime * moveLerpSpeed);
                // LerpAngle takes the short way across 0/360, so a turn from 350 to 10 degrees
                // passes through 0 (20 degrees, not 340). At 60 frames per second the factor is
                // about 0.83, so rotation settles much faster than position.
                this.transform.eulerAngles = new Vector3(Mathf.LerpAngle(this.transform.eulerAngles.x, this.NewRotation.x, Time.deltaTime * rotateLerpSpeed), Mathf.LerpAngle(this.transform.eulerAngles.y, this.NewRotation.y, Time.deltaTime * rotateLerpSpeed), Mathf.LerpAngle(this.transform.eulerAngles.z, this.NewRotation.z, Time.deltaTime * rotateLerpSpeed));
            }
        }

        public void SetupPlayer(string Player, string Equipped)
        {
            // Only writes the two strings to the Unity log, joined with no separator.
            Debug.Log(Player + Equipped);
        }


        /// <summary>
        /// For a transition, both animators cross-fade to NextHash over duration; otherwise both
        /// jump to currentHash. Either way they act only when neither animator is already in that
        /// state or heading to it. If either one matches, both are left alone, so repeated messages
        /// do not restart the animation.
        /// </summary>
        public void Animate(int currentHash, float NormalizedTime, int NextHash, float duration, bool isTransition)
        {
            maleAnim.SetBool("Network", true);
            femaleAnim.SetBool("Network", true);
            if (isTransition)
            {
                if (maleAnim.GetNextAnimatorStateInfo(0).fullPathHash != NextHash)
                {
                    if (femaleAnim.GetNextAnimatorStateInfo(0).fullPathHash != NextHash)
                    {
                        maleAnim.CrossFade(NextHash, duration);
                        femaleAnim.CrossFade(NextHash, duration);
                    }
                }
            }
            else
            {
                if (maleAnim.GetCurrentAnimatorStateInfo(0).fullPathHash != currentHash)
                {
                    if (femaleAnim.GetCurrentAnimatorStateInfo(0).fullPathHash != currentHash)
                    {
                        maleAnim.Play(currentHash);
                        femaleAnim.Play(currentHash);
                    }
                }
            }
        }

        void OnMouseDown()
        {
            // Clicks that land on a UI element are ignored, so pressing a button over the model
            // does not also open the popup.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                StartCoroutine(LoadPopUp());
            }
        }

        IEnumerator LoadPopUp()
        {
            RuntimePreviewGenerator.OrthographicMode = true;
            RuntimePreviewGenerator.PreviewDirection = -Vector3.forward;
            RuntimePreviewGenerator.TransparentBackground = true;
            RuntimePreviewGenerator.Padding = 0.01f;
            string playerName = Name.text;
            string squadName = "<No Squad Available>";
            // A label with a line break holds the name on its first line and the squad on its
            // second: "Rex\nAlpha" gives player "Rex" and squad "Alpha". Without a break, the
            // placeholder squad text stays.
            if (playerName.Contains("\r\n") || (playerName.Contains("\n")) || (playerName.Contains("\r")))
            {
                // "\r\n" is listed first, so it is consumed as one separator instead of leaving an
                // empty entry between the name and the squad.
                string[] Names = Name.text.Split(new string[] { "\r\n", "\r", "\n" },StringSplitOptions.None);
                Debug.Log(Names.Length);
                squadName = Names[1];
                playerName = Names[0];
            }
            UIManager UI = UIManager.Instance;
            // The popup stays hidden while it is refilled and is only shown again at the end,
            // after the portrait is in place.
            UI.PlayerPopUp.SetActive(false);
            foreach (UnityEngine.UI.Text text in UI.PlayerSelectName)
            {
                text.text = playerName;
            }
            UI.PlayerSelectSquad.text = squadName;
            // For example, ID 42 shows as "CT-42".
            UI.PlayerSelectID.text = "CT-" + ID;
            CharacterManager previewCharacter = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();
            UI.SetPreviewCharacter(previewCharacter, PlayerSpecies, PlayerHair, PlayerFacialHair, 0, PlayerArmor, PlayerBoots, PlayerGloves, PlayerHelmet);
            // The avatar camera renders into a temporary 600 by 840 texture for 0.05 seconds, then
            // its own target is put back and the temporary texture is shown in the popup images.
            // The texture of the previous popup is then released.
            RenderTexture texture = RenderTexture.GetTemporary(600, 840);
            RenderTexture avatarTarget = UI.AvatarCam.targetTexture;
            UI.AvatarCam.targetTexture = texture;
            UI.AvatarCam.gameObject.SetActive(true);
            // The wait lets the camera render into the temporary texture before it is switched
            // off.
            yield return new WaitForSeconds(.05f);
            UI.AvatarCam.gameObject.SetActive(false);
            UI.AvatarCam.targetTexture = avatarTarget;
            foreach (UnityEngine.UI.RawImage image in UI.PlayerSelectImage)
            {
                image.texture = texture;
            }
            // The old texture is released only after the images point at the new one.
            if (PopUpTexture != null)
            {
                RenderTexture.ReleaseTemporary(PopUpTexture);
            }
            PopUpTexture = texture;
            // Old listeners are cleared first, so the button opens direct messages only for the
            // player clicked last. Without this, each click would add another handler.
            UI.PlayerPopUp.transform.GetChild(1).GetChild(5).GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            UI.PlayerPopUp.transform.GetChild(1).GetChild(5).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => {
                UI.transform.parent.GetComponent<ChatSetup>().GenerateDMs(ID);
            });
            UI.PlayerPopUp.SetActive(true);
        }


    }
}
