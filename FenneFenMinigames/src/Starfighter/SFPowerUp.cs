using UnityEngine;

namespace FenneFen.Minigames.Starfighter
{
    /// <summary>
    /// Pickup whose effect is chosen by its type. Damage and ExtraLife have no case here, so they
    /// only hide the object.
    /// </summary>
    public class SFPowerUp : MonoBehaviour
    {
        public enum SFPowerUpType
        {
            Boost,
            HealthRegen,
            Missiles,
            invulnerability,
            Damage,
            ExtraLife,
        }
        public SFPowerUpType powerUpType;

        public AudioClip[] PowerUpSound;
        public AudioSource PowerUpAS;
        public GameObject TxtEffect; // the heads up text pops up when you get the powerups
        //this is so that down the road the powerUps can be changed
        private void OnCollisionEnter(Collision collision)
        {
            // This runs for any collision, not only with the player.
            switch (powerUpType)
            {
                case SFPowerUpType.HealthRegen:
                    SFPlayer.Instance.Heal();
                    PowerUpAS.clip = PowerUpSound[Random.Range(0, PowerUpSound.Length)];
                    PowerUpAS.Play();
                    TxtEffect.SetActive(true);
                    break;
                case SFPowerUpType.Missiles:
                    SFPlayer.multiMissile = true;
                    PowerUpAS.clip = PowerUpSound[Random.Range(0, PowerUpSound.Length)];
                    PowerUpAS.Play();
                    TxtEffect.SetActive(true);
                    break;
                case SFPowerUpType.invulnerability:
                    // Restarts the player's 5-second invulnerability window from now.
                    SFPlayer.invincible = Time.time;
                    PowerUpAS.clip = PowerUpSound[Random.Range(0, PowerUpSound.Length)];
                    PowerUpAS.Play();
                    TxtEffect.SetActive(true);
                    break;
                case SFPowerUpType.Boost:
                    // Boost refills the multiplier bar to full, and the extra level is added only
                    // while below the 6x cap.
                    if (SFPlayer.multiplier < 6) SFPlayer.boosted = true;
                    SFPlayer.multiplierProgress = 1;
                    PowerUpAS.clip = PowerUpSound[Random.Range(0, PowerUpSound.Length)];
                    PowerUpAS.Play();
                    TxtEffect.SetActive(true);
                    break;
            }
            gameObject.SetActive(false); // have to make the gameObject false so that the txt can still be used, If we just use destroy, then the txt would not appear
            // with the bulk of the powerup, but they have to wait for the txt to rise and then disappear since there are multiple instances of the TXT prefab 
            // this avoids that
        }
    }
}
