/*
 * Declares an empty MonoBehaviour that CISSelectionUI fetches in Start with GetComponent.
 */
namespace FenneFen.Minigames
{
	using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;
	using UnityEngine;

	public class GFBuildingList : MonoBehaviour
	{
    }
}
