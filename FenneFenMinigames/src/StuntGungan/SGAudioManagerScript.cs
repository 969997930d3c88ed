/*
 * Holds the game's sound clips and plays them through this object's AudioSource. Start loads a
 * fixed set of clips from Resources by name. Callers then either ask for a random pick from one of
 * three inspector-filled arrays or pass one of those resource names to PlaySound. All playback
 * uses PlayOneShot, so sounds can overlap on the one source.
 */
using UnityEngine;

namespace FenneFen.Minigames.StuntGungan
{
    public class SGAudioManagerScript : MonoBehaviour
    {
        /// <summary>
        /// These fields appear in the inspector, but Start overwrites every one of them.
        /// </summary>
        public AudioClip ForcePushUpSnd = null;
        public AudioClip ForcePushDownSnd = null;
        public AudioClip ForcePushPowerUpSnd = null;
        public AudioClip LaunchSnd = null;
        public AudioClip DetonatorsSnd = null;
        public AudioClip JarJarSnd = null;
        public AudioClip CloneSnd = null;
        public AudioClip CloneImpactSnd = null;
        public AudioClip PlayerHitGroundSnd = null;
        public AudioClip MudSplatSnd = null;
        public AudioClip PooDooSnd = null;
        public AudioClip DroidSnd = null;
        public AudioClip ProbeDroidSnd = null;
        public AudioClip BoostPadSnd = null;
        /// <summary>
        /// Static, so every instance shares the AudioSource assigned by whichever Start ran last;
        /// nothing can play before some Start has run.
        /// </summary>
        static AudioSource AudioSource = null;

        public AudioClip[] ObstacleHitSounds;
        public AudioClip[] HitGroundSounds;
        public AudioClip[] LaunchSounds;

        System.Random rand;

        void Start()
        {
            // A name not found under a Resources folder leaves the field null instead of keeping
            // the inspector value.
            ForcePushUpSnd = Resources.Load("FG_STNT_GUNGAN_FORCEPUSH_UP", typeof(AudioClip)) as AudioClip;
            ForcePushDownSnd = Resources.Load("FG_STNT_GUNGAN_FORCEPUSH_DWN", typeof(AudioClip)) as AudioClip;
            ForcePushPowerUpSnd = Resources.Load("FG_STNT_GUNGAN_POWERUP_FRCPSH", typeof(AudioClip)) as AudioClip;
            LaunchSnd = Resources.Load("FG_STNT_GUNGAN_LAUNCH", typeof(AudioClip)) as AudioClip;
            DetonatorsSnd = Resources.Load("FG_STNT_GUNGAN_DETONATORS_01", typeof(AudioClip)) as AudioClip;
            JarJarSnd = Resources.Load("DX_BINKS_FG_SG_BINKS_02_en_us", typeof(AudioClip)) as AudioClip;
            CloneSnd = Resources.Load("DX_TROOPER_FG_SG_GEN_TROOPER_03_en_us", typeof(AudioClip)) as AudioClip;
            CloneImpactSnd = Resources.Load("FG_STNT_GUNGAN_CLONE_IMPACT", typeof(AudioClip)) as AudioClip;
            PlayerHitGroundSnd = Resources.Load("FG_STNT_GUNGAN_BODYFALL_01", typeof(AudioClip)) as AudioClip;
            MudSplatSnd = Resources.Load("FG_STNT_GUNGAN_MUD", typeof(AudioClip)) as AudioClip;
            PooDooSnd = Resources.Load("FG_STNT_GUNGAN_POODOO_01", typeof(AudioClip)) as AudioClip;
            DroidSnd = Resources.Load("FG_STNT_GUNGAN_BTTLDROID_DESTR_01", typeof(AudioClip)) as AudioClip;
            ProbeDroidSnd = Resources.Load("FG_STNT_GUNGAN_PROBE_DESTR_01", typeof(AudioClip)) as AudioClip;
            BoostPadSnd = Resources.Load("FG_STNT_GUNGAN_REPULSOR", typeof(AudioClip)) as AudioClip;
            
            // One generator per component, created in Start before any random-pick method can use
            // it.
            rand = new System.Random();

            AudioSource = GetComponent<AudioSource>();
        }

        public void PlayObstacleHitSound()
        {
            // Next excludes its upper bound, so an array of 3 gives index 0, 1 or 2; each array
            // needs at least one entry.
            int index = rand.Next(0, ObstacleHitSounds.Length);
            // Empty slots are allowed and give silence for that pick.
            if (ObstacleHitSounds[index] != null)
            {
                AudioSource.PlayOneShot(ObstacleHitSounds[index]);
            }
        }

        public void PlayGroundHitSound()
        {
            // Uses the same pick rule as PlayObstacleHitSound, applied to HitGroundSounds.
            int index = rand.Next(0, HitGroundSounds.Length);
            if (HitGroundSounds[index] != null)
            {
                AudioSource.PlayOneShot(HitGroundSounds[index]);
            }
        }

        public void PlayLaunchSound()
        {
            int index = rand.Next(0, LaunchSounds.Length);
            if (LaunchSounds[index] != null)
            {
                AudioSource.PlayOneShot(LaunchSounds[index]);
            }
        }

        /// <summary>
        /// The accepted strings are the resource names loaded in Start; any other string matches no
        /// case and plays nothing.
        /// </summary>
        public void PlaySound(string clip)
        {
            switch (clip)
            {
                // Each case plays the field loaded from the same name; for example,
                // "FG_STNT_GUNGAN_REPULSOR" plays BoostPadSnd.
                case "FG_STNT_GUNGAN_FORCEPUSH_UP":
                    AudioSource.PlayOneShot(ForcePushUpSnd);
                    break;
                case "FG_STNT_GUNGAN_FORCEPUSH_DWN":
                    AudioSource.PlayOneShot(ForcePushDownSnd);
                    break;
                case "FG_STNT_GUNGAN_POWERUP_FRCPSH":
                    AudioSource.PlayOneShot(ForcePushPowerUpSnd);
                    break;
                case "FG_STNT_GUNGAN_LAUNCH":
                    AudioSource.PlayOneShot(LaunchSnd);
                    break;
                case "FG_STNT_GUNGAN_DETONATORS_01":
                    AudioSource.PlayOneShot(DetonatorsSnd);
                    break;
                case "DX_BINKS_FG_SG_BINKS_02_en_us":
                    AudioSource.PlayOneShot(JarJarSnd);
                    break;
                case "DX_TROOPER_FG_SG_GEN_TROOPER_03_en_us":
                    AudioSource.PlayOneShot(CloneSnd);
                    break;
                case "FG_STNT_GUNGAN_BODYFALL_01":
                    AudioSource.PlayOneShot(PlayerHitGroundSnd);
                    break;
                case "FG_STNT_GUNGAN_MUD":
                    AudioSource.PlayOneShot(MudSplatSnd);
                    break;
                case "FG_STNT_GUNGAN_POODOO_01":
                    AudioSource.PlayOneShot(PooDooSnd);
                    break;
                case "FG_STNT_GUNGAN_BTTLDROID_DESTR_01":
                    AudioSource.PlayOneShot(DroidSnd);
                    break;
                case "FG_STNT_GUNGAN_PROBE_DESTR_01":
                    AudioSource.PlayOneShot(ProbeDroidSnd);
                    break;
                case "FG_STNT_GUNGAN_REPULSOR":
                    AudioSource.PlayOneShot(BoostPadSnd);
                    break;
                case "FG_STNT_GUNGAN_CLONE_IMPACT":
                    AudioSource.PlayOneShot(CloneImpactSnd);
                    break;
            }
        }
    }
}
