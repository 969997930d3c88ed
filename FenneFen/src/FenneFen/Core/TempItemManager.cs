using UnityEngine;

namespace FenneFen.Core
{
    /// <summary>
    /// Sits on a mount or action prefab. CharacterManager fills in the rider's rigs, weapon slots
    /// and character and calls SetUp when the item is equipped, and ResetCharacter before the
    /// item is removed, which undoes what SetUp changed.
    /// </summary>
    public class TempItemManager : MonoBehaviour
    {
        [Tooltip("Animator MountType the rider takes; 0 for an action")]
        public int MountType;
        [Tooltip("Hides the rider (rig children the name tag code checks) while the item is on")]
        public bool HideCharacter;

        [HideInInspector] public Transform MaleGear;
        [HideInInspector] public Transform FemaleGear;
        [HideInInspector] public GameObject RightHandWeapons;
        [HideInInspector] public GameObject LeftHandWeapons;
        [HideInInspector] public GameObject Character;

        private bool rightWasActive;
        private bool leftWasActive;
        private Vector3 maleScale;
        private Vector3 femaleScale;

        public void SetUp()
        {
            // The weapons are put away while the item is on.
            rightWasActive = RightHandWeapons.activeSelf;
            leftWasActive = LeftHandWeapons.activeSelf;
            RightHandWeapons.SetActive(false);
            LeftHandWeapons.SetActive(false);

            // Scaled to zero the way CharacterManager.Update expects of a rider: the name tag then
            // follows the mount's anchor.
            if (HideCharacter)
            {
                maleScale = MaleGear.GetChild(18).localScale;
                femaleScale = FemaleGear.GetChild(17).localScale;
                MaleGear.GetChild(18).localScale = Vector3.zero;
                FemaleGear.GetChild(17).localScale = Vector3.zero;
            }

            if (Character.GetComponent<LocalPlayer>())
            {
                Character.GetComponent<LocalPlayer>().mount = MountType;
            }
        }

        public void ResetCharacter()
        {
            RightHandWeapons.SetActive(rightWasActive);
            LeftHandWeapons.SetActive(leftWasActive);

            if (HideCharacter)
            {
                MaleGear.GetChild(18).localScale = maleScale;
                FemaleGear.GetChild(17).localScale = femaleScale;
            }

            if (Character.GetComponent<LocalPlayer>())
            {
                Character.GetComponent<LocalPlayer>().mount = 0;
            }
        }
    }
}
