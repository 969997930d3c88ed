/*
 * Ends a Rocket Rescue level when a living craft first touches this object. It stops the timed
 * voice clips, freezes the craft's own physics and slides it to a spot right of the finish. It
 * then plays the closing sprite sequence and opens the end screen, while a second coroutine turns
 * leftover fuel into score. Awake caches the player's renderer and Rigidbody2D and starts the clip
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




namespace FenneFen.Minigames.RocketRescue
{
    public class RRLevelEnd : MonoBehaviour
    {
        [SerializeField]
        public GameObject player;
        [SerializeField]
        public GameObject endScreen;
        [SerializeField]
        public GameObject musicAudioSource;
        [SerializeField]
        public Sprite[] sprites;

        [SerializeField]
        public AudioClip endingSting;

        [SerializeField]
        public AudioSource audioSource;

        [SerializeField]
        public AudioClip[] anakinStartAudio;

        [SerializeField]
        public AudioClip[] anakinHurryAudio;

        [SerializeField]
        public AudioClip[] anakinEndAudio;

        [System.NonSerialized]
        SpriteRenderer playerRenderer;
        [System.NonSerialized]
        bool isPlayerLanded = false;
        [System.NonSerialized]
        int spritePos;

        [System.NonSerialized]
        Rigidbody2D rb;


        [System.NonSerialized]
        float timeBetweenFrames = .05f;

        [System.NonSerialized]
        Coroutine AnakinAudio;



        // Use this for initialization
        void Awake()
        {
            playerRenderer = player.GetComponent<SpriteRenderer>();

            rb = player.GetComponent<Rigidbody2D>();

            // Kept so a landing can stop the coroutine before the hurry clip plays.
            AnakinAudio = StartCoroutine(PlayAnakinAudio());
        }



        void OnCollisionEnter2D(Collision2D col)
        {
            // A dead craft touching the finish does not count as a landing, and only the first
            // landing counts.
            if (isPlayerLanded || col.gameObject.GetComponent<RRPlayer>().isDead)
            {
                return;
            }
            col.gameObject.transform.localScale = new Vector3(92f, 92f, 1f);

            isPlayerLanded = true;

            // Setting isLandedEnd stops RRMovement's turn animation and its sprite swapping, so
            // the sequence below is not overwritten.
            col.gameObject.GetComponent<RRMovement>().isLandedEnd = true;


            if (col.gameObject.GetComponent<RRMovement>().isLandedEnd)
            {
                StopCoroutine(AnakinAudio);

                StartCoroutine(MoveToTerminal(col.gameObject));
                StartCoroutine(DrainFuel());
            }


        }

        IEnumerator MoveToTerminal(GameObject player)
        {

            RRPlayer playerClass = player.GetComponentInParent<RRPlayer>();
            RRGravityControl gravity = player.GetComponentInParent<RRGravityControl>();

            // isLevelOver makes RRGravityControl skip integration. The long override and booster
            // lock keep thrust input from moving the craft afterwards.
            playerClass.isLevelOver = true;

            // Snaps the craft upright to 103 units below this object before the slide.
            player.transform.position = new Vector3(player.transform.position.x, transform.position.y - 103f);
            rb.SetRotation(0);

            gravity.SetVelocityX(0);
            gravity.SetVelocityY(0);
            gravity.SetOverrideMaxVelocityForFrames(10000);
            gravity.SetDisableBoosters(10000);


            musicAudioSource.SetActive(false);
            audioSource.PlayOneShot(endingSting);
            audioSource.clip = anakinEndAudio[Random.Range(0, anakinEndAudio.Length)];
            audioSource.Play();

            playerRenderer.sprite = sprites[spritePos];


            // A wait shorter than a frame resumes on the next frame. The craft therefore slides
            // about one unit per frame until it is 40 units right of this object.
            while (player.transform.position.x < gameObject.transform.position.x + 40f)
            {
                player.transform.position += new Vector3(1f, 0f, 0f);

                yield return new WaitForSeconds(.002f);
            }

            // Starts from index 0, set above, and advances to the last sprite, one every 0.05 s.
            for (int i = 1; i < sprites.Length; i++)
            {
                spritePos++;
                playerRenderer.sprite = sprites[spritePos];

                yield return new WaitForSeconds(timeBetweenFrames);
            }

            yield return new WaitForSeconds(2f);

            endScreen.SetActive(true);
            endScreen.GetComponent<RREndScreen>().EnableEndScreen(true);
        }

        IEnumerator DrainFuel()
        {
            RRPlayer player = this.player.GetComponent<RRPlayer>();
            // Each 0.05 s tick turns up to 2 fuel into 20 points. E.g. 37.5 fuel takes 19 ticks,
            // the last clamped from -0.5 to 0, for 380 points.
            while (player.fuelQuantity > 0f)
            {
                player.AddScore(20);

                player.fuelQuantity -= 2f;
                player.UpdateFuelUI();

                if (player.fuelQuantity < 0f)
                {
                    player.fuelQuantity = 0f;
                }

                yield return new WaitForSeconds(timeBetweenFrames);
            }
        }

        /// <summary>
        /// Plays a start clip after 1 s, then a random hurry clip 60 s later unless a landing has
        /// stopped the coroutine first.
        /// </summary>
        IEnumerator PlayAnakinAudio()
        {
            yield return new WaitForSeconds(1f);
            audioSource.PlayOneShot(anakinStartAudio[0]);

            yield return new WaitForSeconds(60f);
            audioSource.PlayOneShot(anakinHurryAudio[Random.Range(0, anakinHurryAudio.Length)]);

        }
    }
}
