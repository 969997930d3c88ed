/*
 * Plays visual and sound effects. Sparks and energy bursts step through sprite frames every 0.05
 * seconds and are then destroyed, and smoke trails a player while it is dead. EmitSmoke must be
 * called first so the player reference is set. FixedUpdate then starts a SpawnSmoke coroutine each
 * physics step until the player is alive again.
 */
using FenneFen.Minigames.RocketRescue;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames {
    public class RREffects : MonoBehaviour {
      [SerializeField]
      private GameObject smokePrefab;
      [SerializeField]
      private GameObject sparksPrefab;
      [SerializeField]
      private GameObject energyPrefab;
      [SerializeField]
      private Sprite[] sparkSprites;
      [SerializeField]
      private Sprite[] energySprites;
      [SerializeField]
      private AudioSource[] sparksSounds;
      [SerializeField]
      private AudioSource energySound;


      private GameObject player;
      private RRPlayer playerScript;

      private bool isEmittingSmoke;
      private int smokeTimer;
      private System.Random rand;

      // Start is called before the first frame update
      void Start() {
        // The cast binds before the multiply, so a Time.time of 3.7 gives seed 6.
        rand = new System.Random((int) Time.time * 2);
      }

      void FixedUpdate() {

        if (isEmittingSmoke) {
          StartCoroutine(SpawnSmoke());
        }
      }


      public void EmitSmoke(GameObject player) {
        this.player = player;
        playerScript = player.GetComponent<RRPlayer>();
        isEmittingSmoke = true;
      }


      public void EmitSparks(Vector3 pos) {
        var sparks = GameObject.Instantiate(sparksPrefab, pos, Quaternion.identity);
        // One spark sound is picked at random; the upper bound of Next is exclusive.
        sparksSounds[rand.Next(0, sparksSounds.Length)].Play();
        StartCoroutine(SparksAnimation(sparks));
        StartCoroutine(SparksMovement(sparks));
      }


      public void EmitEnergy(Vector3 pos) {
        var energy = GameObject.Instantiate(energyPrefab, pos, Quaternion.identity);
        energySound.Play();
        StartCoroutine(AnimateEnergy(energy));
      }


      IEnumerator AnimateEnergy(GameObject energy) {
        SpriteRenderer spriteRenderer = energy.GetComponent<SpriteRenderer>();
        // With ten frames the energy effect lasts about half a second.
        for (int i = 0; i < energySprites.Length; i++) {
          spriteRenderer.sprite = energySprites[i];
          yield return new WaitForSeconds(0.05f);
        }
        Destroy(energy);
      }


      IEnumerator SparksAnimation(GameObject sparks) {
        SpriteRenderer spriteRenderer = sparks.GetComponent<SpriteRenderer>();
        for (int i = 0; i < sparkSprites.Length; i++) {
          spriteRenderer.sprite = sparkSprites[i];
          yield return new WaitForSeconds(0.05f);
        }
        Destroy(sparks);
      }


      IEnumerator SparksMovement(GameObject sparks) {
        // A destroyed object compares equal to null in Unity, so this loop ends once
        // SparksAnimation destroys the sparks.
        while (sparks != null) {
          sparks.transform.position -= new Vector3(0, 1, 0);
          yield return new WaitForSeconds(0.05f);
        }
      }

      IEnumerator SpawnSmoke() {
        // Once the player is no longer dead, the flag is cleared and FixedUpdate stops starting
        // coroutines.
        if (!playerScript.IsDead()) { 
          isEmittingSmoke = false;
          yield break;
        } else {
          // Only every fourth call spawns smoke: the counter goes 1, 2, 3, then resets to 0 and
          // spawns.
          if (smokeTimer < 3) {
            smokeTimer++;
            yield break; 
          } else {
            smokeTimer = 0;
          }
          Debug.Log("spawned smoke");
          Quaternion rotation = Quaternion.Euler(0, 0, playerScript.rand.Next(0, 360));
          GameObject smoke = GameObject.Instantiate(smokePrefab, player.transform.position, rotation);
          SpriteRenderer sprite = smoke.GetComponent<SpriteRenderer>();

          // Alpha drops 0.03 every 0.05 seconds, so a fully opaque puff lasts about 34 steps,
          // roughly 1.7 seconds, growing by 1.5 per step.
          while (sprite.color.a > 0) {
            sprite.color -= new Color(0f, 0f, 0f, 0.03f);
            smoke.transform.localScale += new Vector3(1.5f, 1.5f);
            smoke.transform.rotation *= Quaternion.Euler(0, 0, 1);
            yield return new WaitForSeconds(0.05f);
          }
          Destroy(smoke);
          Debug.Log("despawned smoke");
        }
      }
    }
}
