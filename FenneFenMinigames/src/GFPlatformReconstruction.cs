/*
 * Replays a received set of platform states onto one side's platform objects, acting only where a
 * level changed. A caller passes a GFPlatformInfo array to ReconstructRepublicPlatforms or
 * ReconstructCISPlatforms. Each walks its own platform list by index, compares upgradeLevel
 * against currentInfo, and for each changed entry picks the Deactivate and Activate calls on that
 * platform's selection UI by upgradePath. The passed array then becomes currentInfo. Both methods
 * share that field, so either side's next call is compared against whichever array was applied
 * last.
 */
using UnityEngine;
using UnityEngine.UI;
using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;

namespace FenneFen.Minigames
{
    public class GFPlatformReconstruction : MonoBehaviour
    {
        /// <summary>
        /// Matched to the info array by index: entry i is driven by info[i] and must carry a
        /// CISSelectionUI.
        /// </summary>
        public GameObject[] CISPlatforms;
        /// <summary>
        /// Matched to info by index like CISPlatforms, but each entry must carry a
        /// RepublicSelectionUI.
        /// </summary>
        public GameObject[] republicPlatforms;

        /// <summary>
        /// Filled with zeroed entries in Awake, before GFNetwork's Start can rebuild from it, so
        /// any later nonzero level counts as a change.
        /// </summary>
        GFPlatformInfo[] currentInfo = new GFPlatformInfo[12];

        // Awake runs before any Start, so the entries are there whichever Start comes first
        void Awake()
        {
            for (int i = 0; i < currentInfo.Length; i++)
            {
                // Each slot gets its own instance, so no two baseline entries are one shared
                // object.
                currentInfo[i] = new GFPlatformInfo();
            }
        }

        /// <summary>
        /// Applies only the platforms whose level differs from the last applied state. The info
        /// array must be at least as long as republicPlatforms.
        /// </summary>
        public void ReconstructRepublicPlatforms(GFPlatformInfo[] info)
        {
            // Both currentInfo and info are read at every index up to republicPlatforms.Length, so
            // each needs at least that many entries.
            for (int i = 0; i < republicPlatforms.Length; i++)
            {
                // Logs whether entry 1 changed, once per loop pass and regardless of i, so both
                // arrays need at least two entries whenever the loop runs.
                Debug.Log(currentInfo[1].upgradeLevel != info[1].upgradeLevel);
                // Only the level is compared, so a change of path at the same level is ignored.
                if (currentInfo[i].upgradeLevel != info[i].upgradeLevel)
                    {
                        // A path outside the four cases, such as 0 for a platform with nothing
                        // built, matches nothing, so the changed level is skipped here yet still
                        // taken into the baseline at the end.
                        switch (info[i].upgradePath)
                        {
                            case(GFConstants.INFANTRY):
                                // Deactivate(level) closes index level-2, so this branch needs
                                // level 2 or above.
                                if (info[i].upgradeLevel > 1)
                                {
                                    // Trace for a platform going from level 0 to infantry level 2:
                                    // Deactivate(2) closes index 0, then Activate(2) opens index 1
                                    // of the infantry set.
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().DeactivateInfantry(info[i].upgradeLevel);
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateInfantry(info[i].upgradeLevel);
                                }
                                else
                                {
                                    // Reached at level 1, or at level 0 or below, where Activate
                                    // would index -1.
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateInfantry(info[i].upgradeLevel);
                                }
                                break;
                            case (GFConstants.LIGHT_ARMOR):
                                // Same shape as the infantry case, with the lightVehicles set:
                                // level 1 only opens index 0.
                                if (info[i].upgradeLevel > 1)
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().DeactivateLightVehicles(info[i].upgradeLevel);
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateLightVehicle(info[i].upgradeLevel);
                                }
                                else
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateLightVehicle(info[i].upgradeLevel);
                                }
                                break;
                            case (GFConstants.HEAVY_ARMOR):
                                // For level 3, Deactivate closes index 1 and Activate opens index
                                // 2 of the heavy vehicle set.
                                if (info[i].upgradeLevel > 1)
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().DeactivateHeavyVehicles(info[i].upgradeLevel);
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateHeavyVehicle(info[i].upgradeLevel);
                                }
                                else
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateHeavyVehicle(info[i].upgradeLevel);
                                }
                                break;
                            case (GFConstants.HERO):
                                // A level of 4 runs Deactivate(4) and Activate(4), closing index 2
                                // and opening index 3 of the hero set.
                                if (info[i].upgradeLevel > 1)
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().DeactivateHero(info[i].upgradeLevel);
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateHero(info[i].upgradeLevel);
                                }
                                else
                                {
                                    republicPlatforms[i].GetComponent<RepublicSelectionUI>().ActivateHero(info[i].upgradeLevel);
                                }
                                break;
                        }
                    }
            }
            // Keeps a reference to the caller's array rather than a copy, so later changes made by
            // the caller to those entries also change the baseline.
            currentInfo = info;
        }

        /// <summary>
        /// Mirrors ReconstructRepublicPlatforms, but drives CISSelectionUI.
        /// </summary>
        public void ReconstructCISPlatforms(GFPlatformInfo[] info)
        {
            // Walks CISPlatforms rather than republicPlatforms, so info and currentInfo must be at
            // least as long as CISPlatforms.
            for (int i = 0; i < CISPlatforms.Length; i++)
            {
                Debug.Log(currentInfo[1].upgradeLevel != info[1].upgradeLevel);
                if (currentInfo[i].upgradeLevel != info[i].upgradeLevel)
                {
                    // Logged once for every changed entry, before the path is checked, so it also
                    // appears for entries whose path matches no case.
                    Debug.Log("this is being reached");
                    switch (info[i].upgradePath)
                    {
                        case (GFConstants.INFANTRY):
                            // The same Deactivate and Activate pairing as the Republic version, if
                            // the CIS methods use the same indexing.
                            if (info[i].upgradeLevel > 1)
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().DeactivateInfantry(info[i].upgradeLevel);
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateInfantry(info[i].upgradeLevel);
                            }
                            else
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateInfantry(info[i].upgradeLevel);
                            }
                            break;
                        case (GFConstants.LIGHT_ARMOR):
                            // As in the Republic version, only levels above 1 call the Deactivate
                            // method before Activate.
                            if (info[i].upgradeLevel > 1)
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().DeactivateLightVehicles(info[i].upgradeLevel);
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateLightVehicle(info[i].upgradeLevel);
                            }
                            else
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateLightVehicle(info[i].upgradeLevel);
                            }
                            break;
                        case (GFConstants.HEAVY_ARMOR):
                            if (info[i].upgradeLevel > 1)
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().DeactivateHeavyVehicles(info[i].upgradeLevel);
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateHeavyVehicle(info[i].upgradeLevel);
                            }
                            else
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateHeavyVehicle(info[i].upgradeLevel);
                            }
                            break;
                        case (GFConstants.HERO):
                            if (info[i].upgradeLevel > 1)
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().DeactivateHero(info[i].upgradeLevel);
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateHero(info[i].upgradeLevel);
                            }
                            else
                            {
                                CISPlatforms[i].GetComponent<CISSelectionUI>().ActivateHero(info[i].upgradeLevel);
                            }
                            break;
                    }
                }
            }
            // After a CIS call the baseline holds CIS levels, so a following Republic call
            // compares its entries against these rather than the last Republic state.
            currentInfo = info;
        }
    }
}
