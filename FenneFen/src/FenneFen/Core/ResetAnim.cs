/*
 * Handles short-lived parts of a character model: prop copies under MountAndActionParent, the
 * weapon's first child, and child 6 of the parent. ResetAnims undoes the others. It clears the
 * emote when the parent has a LocalPlayer, shows child 6 again after HideWeapon hid it, and
 * destroys every spawned prop. SpawnProp and ResetAnims share ActiveProps.
 */
using FenneFen.Shared;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace FenneFen.Core
{
    public class ResetAnim : MonoBehaviour
    {
        public GameObject Weapon;
        public GameObject MountAndActionParent;
        private List<GameObject> ActiveProps = new List<GameObject>();
        public  void ResetAnims()
        {
            if(transform.parent.GetComponent<LocalPlayer>())
            {
                transform.parent.GetComponent<LocalPlayer>().SetEmote(0);
            }
            transform.parent.GetChild(6).gameObject.SetActive(true);
            try
            {
                // Looping over a ToList copy lets entries be removed from ActiveProps inside the
                // loop.
                foreach (GameObject p in ActiveProps.ToList())
                {
                    ActiveProps.Remove(p);
                    Destroy(p);
                }
            }
            catch
            {
                
            }
        }
        public void PlayAttackAnims()
        {
            try
            {
                // Passing true also searches inactive objects, so the trails are found before the
                // child is switched on below.
                Weapon.transform.GetChild(0).GetComponentInChildren<ProjectileManager>(true).EnableTrails();
            }
            catch
            {

            }
            
            Weapon.transform.GetChild(0).gameObject.SetActive(true);
            if (Weapon.transform.GetChild(0) && Weapon.transform.GetChild(0).GetChild(0).GetComponent<ProjectileManager>())
            {
                Weapon.transform.GetChild(0).GetChild(0).GetComponent<ProjectileManager>().RandomSoundEffect();
            }
        }
        public void HideWeapon()
        {
            transform.parent.GetChild(6).gameObject.SetActive(false);

        }
        public void SpawnProp(GameObject prop)
        {
            if(ActiveProps.Count > 0)
            {
                // Only the first prop is compared. Instantiate names a copy "name(Clone)", so a
                // repeat request for the same prefab is skipped.
                if (ActiveProps[0].name.Contains(prop.name))
                {
                    return;
                }
            }
            
            GameObject PropCopy = Instantiate(prop);
            PropCopy.transform.SetParent(MountAndActionParent.transform);
            PropCopy.transform.localPosition = new Vector3(0, 0, 0);
            PropCopy.transform.localRotation = Quaternion.identity;
            PropCopy.transform.localScale = new Vector3(1, 1, 1);
            ActiveProps.Add(PropCopy);
        }
    }
}
