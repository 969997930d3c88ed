/*
 * Tracks how many collectables of each of four kinds the level holds and how many have been picked
 * up. It shows both as "got/total" texts and plays a completion celebration when every count
 * matches its total. RRCollectable objects raise the totals in their own Start and call the
 * matching Pickup method on collection. Each Pickup method updates its text at once and then
 * checks for completion. Collectables reach the player's RRPlayer through GetPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCollectableManager : MonoBehaviour
    {
        

        [SerializeField]private GameObject player;
        [SerializeField]private GameObject ptsText;
        [SerializeField]private GameObject completionText;
        [SerializeField] private AudioSource completionAudio;

        /// <summary>
        /// Filled in Start from the player object, so GetPlayer returns null before that.
        /// </summary>
        [System.NonSerialized] RRPlayer playerScript;

        /// <summary>
        /// Totals start at zero and grow as each RRCollectable registers itself in its Start.
        /// </summary>
        public int smallCollectableTotal = 0;
        public int largeCollectableTotal = 0;
        public int fuelCollectableTotal = 0;
        public int lifeCollectableTotal = 0; 

        public int smallCollectable = 0;
        public int largeCollectable = 0;
        public int fuelCollectable = 0;
        public int lifeCollectable = 0;


        public Text smallCollectableText;
        public Text largeCollectableText;
        public Text fuelCollectableText;
        public Text lifeCollectableText;


        // Start is called before the first frame update
        void Start()
        {
            playerScript = player.GetComponent<RRPlayer>();
        }

        // Update is called once per frame
        void Update()
        {
            // The texts are rebuilt every frame, so they also show totals that grow after the last
            // pickup.
            fuelCollectableText.text = fuelCollectable.ToString() + "/" + fuelCollectableTotal.ToString();
            smallCollectableText.text = smallCollectable.ToString() + "/" + smallCollectableTotal.ToString();
            largeCollectableText.text = largeCollectable.ToString() + "/" + largeCollectableTotal.ToString();
            lifeCollectableText.text = lifeCollectable.ToString() + "/" + lifeCollectableTotal.ToString();

        }

        public void PickupSmallCollectable()
        {
            smallCollectable++;
            smallCollectableText.text = smallCollectable.ToString() + "/" + smallCollectableTotal.ToString();
            CheckForCompletion();
        }

        public void PickupLargeCollectable()
        {
            largeCollectable++;
            largeCollectableText.text = largeCollectable.ToString() + "/" + largeCollectableTotal.ToString();
            CheckForCompletion();
        }

        public void PickupFuelCollectable()
        {
            fuelCollectable++;
           
            fuelCollectableText.text = fuelCollectable.ToString() + "/" + fuelCollectableTotal.ToString();
            CheckForCompletion();
        }
        public void PickupLifeCollectable()
        {
            lifeCollectable++;
            lifeCollectableText.text = lifeCollectable.ToString() + "/" + lifeCollectableTotal.ToString();
            CheckForCompletion();
        }

        public bool CollectedAllCollectables()
        {
            // True when all four pairs match, so a level with no collectables of any kind counts
            // as complete, since 0 equals 0.
            if(smallCollectable == smallCollectableTotal && largeCollectable == largeCollectableTotal && lifeCollectable == lifeCollectableTotal && fuelCollectable == fuelCollectableTotal)
            {
                return true;
            }
            return false;
        }


        private void CheckForCompletion()
        {
            // Runs after every pickup, so the celebration starts on the pickup that brings the
            // last count up to its total.
            if(CollectedAllCollectables())
            {
                completionAudio.Play();
                StartCoroutine(AnimateCompletionTextAlpha());
                StartCoroutine(AnimateCompletionTextScale());
                StartCoroutine(AnimatePointsText());
            }
        }

        IEnumerator AnimateCompletionTextAlpha()
        {
            completionText.SetActive(true);
            TextMeshPro text = completionText.GetComponent<TextMeshPro>();
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
            // Alpha climbs by 0.07 every 0.03 s, so it takes about 15 steps (near 0.45 s) to reach
            // 1 and about as long to fade out before the text is hidden.
            Color delta = new Color(0f, 0f, 0f, .07f);

            while(text.color.a < 1)
            {
                text.color += delta;
                yield return new WaitForSeconds(.03f);
            }
      
            while(text.color.a > 0)
            {
                text.color -= delta;
                yield return new WaitForSeconds(.03f);
            }
            completionText.SetActive(false);
        }

        IEnumerator AnimateCompletionTextScale()
        {
            Vector3 delta = new Vector3(.01f, .01f);
            Vector3 startingScale = completionText.transform.localScale;
            // Grows by 0.01 in x and y every 0.05 s for as long as the alpha coroutine keeps the
            // text active, then restores the original scale.
            while (completionText.activeSelf)
            {
                completionText.transform.localScale += delta;
                yield return new WaitForSeconds(.05f);
            }
            completionText.transform.localScale = startingScale;
        }
        IEnumerator AnimatePointsText()
        {
            // Starts half a second after the completion text. At 0.1 alpha per 0.05 s it fades in
            // over about 10 steps, holds for 1 s, then fades out over about 10 more while still
            // growing, and is hidden.
            yield return new WaitForSeconds(.5f);
            ptsText.SetActive(true);
            TextMeshPro text = ptsText.GetComponent<TextMeshPro>();
            Vector3 scaleDelta = new Vector3(.01f, .01f);
            Color delta = new Color(0f, 0f, 0f, .1f);
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
            while (text.color.a < 1)
            {
                ptsText.transform.localScale += scaleDelta;
                text.color += delta;
                yield return new WaitForSeconds(.05f);
            }
            yield return new WaitForSeconds(1f);

            while (text.color.a > 0)
            {
                ptsText.transform.localScale += scaleDelta;
                text.color -= delta;
                yield return new WaitForSeconds(.05f);
            }
            ptsText.SetActive(false);
        }

        public RRPlayer GetPlayer()
        {
            return playerScript;
        }
    }
}
