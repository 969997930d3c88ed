using System.Collections;
using FenneFen.Shared;
using UnityEngine;

namespace FenneFen.Core
{
    /// <summary>
    /// Sits on a character's "Weapon Slot" (CharacterManager.WeaponScript). Equipping puts the
    /// weapon's mesh and blade effect in the slot, sets the animator weapon on a local player and
    /// shows its weapon buttons; Attack plays the attack and fires the weapon's projectile.
    /// </summary>
    public class Weapons : MonoBehaviour
    {
        [Tooltip("Renderer of the held weapon, child 0 of the slot; blade effects are spawned under it")]
        public SkinnedMeshRenderer WeaponRenderer;
        [Tooltip("Seconds a projectile lasts before it is removed")]
        public float ShotLife = 2f;

        private AssetManager.WeaponDictionary weapon;
        private GameObject blade;

        /// <summary>
        /// A type above 0 is taken as the animator weapon type; 0 keeps the weapon's own
        /// WeaponType.
        /// </summary>
        public void EquipWeapon(int id, float type)
        {
            UnequipWeapon();
            weapon = AssetManager.WeaponItems[id];
            WeaponRenderer.sharedMesh = weapon.Weapon;
            WeaponRenderer.material = weapon.WeaponMaterial;
            WeaponRenderer.gameObject.SetActive(true);
            if (weapon.BladeEffect != null)
            {
                blade = Instantiate(weapon.BladeEffect, WeaponRenderer.transform);
                if (blade.GetComponent<ProjectileManager>())
                {
                    blade.GetComponent<ProjectileManager>().SetMaterials(weapon.CoreColor, weapon.Glow, weapon.GlowIntensity);
                }
            }

            // Only the local player (the slot's parent) gets the animator values and the buttons.
            LocalPlayer player = transform.parent.GetComponent<LocalPlayer>();
            if (player != null)
            {
                player.weapon = type > 0 ? (int)type : weapon.WeaponType;
                player.LeftHand = weapon.lefthand;
                UIManager.Instance.SetWeaponButtons(weapon.AbilityIcon, weapon.ItemIcon);
            }
        }

        public void UnequipWeapon()
        {
            weapon = null;
            if (blade != null)
            {
                Destroy(blade);
            }
            WeaponRenderer.sharedMesh = null;
            WeaponRenderer.gameObject.SetActive(false);

            LocalPlayer player = transform.parent.GetComponent<LocalPlayer>();
            if (player != null)
            {
                player.weapon = 0;
                player.LeftHand = false;
                UIManager.Instance.ClearWeaponButtons();
            }
        }

        /// <summary>
        /// Does nothing without a weapon or while the ability button is still cooling down.
        /// Weapons with a Projectile fire it from the weapon in the player's facing direction.
        /// </summary>
        public IEnumerator Attack()
        {
            UIManager ui = UIManager.Instance;
            if (weapon == null || ui.Ability1Cooldown.fillAmount > 0)
            {
                yield break;
            }
            ui.SetCooldown();
            transform.parent.GetComponent<LocalPlayer>().AttackAnim("BasicAttack1");

            if (weapon.Projectile != null)
            {
                GameObject shot = Instantiate(weapon.Projectile, WeaponRenderer.transform.position, transform.parent.rotation);
                ProjectileManager pm = shot.GetComponent<ProjectileManager>();
                if (pm != null)
                {
                    pm.SetMaterials(weapon.CoreColor, weapon.Glow, weapon.GlowIntensity);
                    pm.EnableTrails();
                    if (pm.SoundEffects.Length > 0)
                    {
                        pm.RandomSoundEffect();
                    }
                }
                Destroy(shot, ShotLife);
            }
        }
    }
}
