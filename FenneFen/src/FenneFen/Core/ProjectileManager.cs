/*
 * Styles and triggers a group of effect objects. SetMaterials sets a core colour, a glow colour
 * and a glow intensity on every trail and projectile material, and tints every light with the glow
 * colour. EnableTrails switches all trails on. RandomSoundEffect plays one clip on this object's
 * AudioSource.
 */
using DarkRift;
using System;
using FenneFen.Shared;
using UnityEngine;

namespace FenneFen.Core
{
    public class ProjectileManager : MonoBehaviour
    {
        public GameObject[] Projectiles, Trails;
        public Light[] Lights;
        public AudioClip[] SoundEffects;
        public void SetMaterials(Color CoreColor, Color Glow, float Intensity)
        {
            foreach (GameObject Trail in Trails)
            {
                Trail.GetComponent<Renderer>().material.SetColor("_Color", Glow);
                Trail.GetComponent<Renderer>().material.SetColor("_InnerColor", CoreColor);
            }
            foreach (GameObject Projectile in Projectiles)
            {
                Projectile.GetComponent<Renderer>().material.SetFloat("_OuterGlow", Intensity);
                Projectile.GetComponent<Renderer>().material.SetColor("_Color", Glow);
                Projectile.GetComponent<Renderer>().material.SetColor("_InnerColor", CoreColor);
            }
            foreach(Light light in Lights)
            {
                light.color = Glow;
            }
        }
        public void EnableTrails()
        {
            foreach (GameObject Trail in Trails)
            {
                Trail.SetActive(true);
            }
        }
        public void RandomSoundEffect()
        {
            // The integer Range excludes its upper bound, so any index from 0 to Length - 1 can be
            // picked; SoundEffects must not be empty.
            GetComponent<AudioSource>().clip = SoundEffects[UnityEngine.Random.Range(0, SoundEffects.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
