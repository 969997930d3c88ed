/*
 * Helpers for showing the local player's character outside the game world and for capturing a
 * picture of it. PreviewPlayer takes the saved appearance and gear from AccountsManager and passes
 * it to SetPreviewCharacter. That method applies species, hair and overlay, then equips gear and
 * removes fixed items for empty slots. CreateProfilePicture briefly turns on a camera found by a
 * fixed child path under "Network" and renders one picture into a temporary texture.
 */
using System.Collections;
using FenneFen.Core;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Utilities
{
    public abstract class PlayerRepository : MonoBehaviour
    {
        public void SetPreviewCharacter(CharacterManager characterManager, string species, string hair, string facialhair, int overlay, int armor, int boots, int gloves, int helmet)
        {
            characterManager.SetSpecies(species);
            characterManager.SetFacialHair(facialhair);
            characterManager.SetHair(hair);
            characterManager.SetOverlay(overlay);

            // Hides fixed children of the character model by index, so the model's child order
            // must stay the same.
            characterManager.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
            characterManager.transform.GetChild(1).gameObject.SetActive(false);
            // Armor is always equipped; boots only when their ID is nonzero, with nothing removed
            // for zero.
            characterManager.EquipItem(armor, true, true);
            if (boots != 0)
            {
                characterManager.EquipItem(boots, true, true);
            }

            if (gloves != 0)
            {
                characterManager.EquipItem(gloves, true, true);
            }
            else
            {
                // For an empty gloves or helmet slot, a fixed item ID is removed instead.
                characterManager.UnEquipItem(289, false);
            }
            if (helmet != 0)
            {
                characterManager.EquipItem(helmet, true, true);
            }
            else
            {
                characterManager.UnEquipItem(334, false);
            }

            characterManager.UnEquipItem(386, false);
        }

        public void PreviewPlayer(CharacterManager characterManager)
        {
            SetPreviewCharacter(characterManager,
                AccountsManager.PlayerSpecies,
                AccountsManager.PlayerHair,
                AccountsManager.PlayerFacialHair,
                AccountsManager.PlayerOverlay,
                AccountsManager.PlayerArmor,
                AccountsManager.PlayerBoots,
                AccountsManager.PlayerGloves,
                AccountsManager.PlayerHelmet);
        }

        // Creates the image that is displayed on friends
        public IEnumerator CreateProfilePicture(RawImage r)
        {
            // Render my avatar to a texture
            Camera avatarCam = GameObject.Find("Network").transform.GetChild(1).gameObject.transform.GetChild(0).gameObject
                .transform.GetChild(8).gameObject.GetComponent<Camera>();
            // The capture is 600 by 840 pixels.
            RenderTexture picture = RenderTexture.GetTemporary(600, 840);
            RenderTexture previousTarget = avatarCam.targetTexture;
            avatarCam.targetTexture = picture;
            avatarCam.gameObject.SetActive(true);
            // The camera stays on for 0.05 seconds so it renders at least one frame into the
            // texture.
            yield return new WaitForSeconds(0.05f);
            avatarCam.gameObject.SetActive(false);

            // The camera's original target is restored, so normal rendering through it continues.
            avatarCam.targetTexture = previousTarget;

            // Save render texture as new profile picture
            r.texture = picture;
        }
    }
}
