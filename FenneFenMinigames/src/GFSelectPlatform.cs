namespace FenneFen.Minigames
{
	using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;
	using System;
	using UnityEngine;
	using UnityEngine.EventSystems;
	public class GFSelectPlatform : MonoBehaviour
	{
		public GameObject Canvas;

		private bool isUIActive = false;
		GameObject hitObject;

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void LateUpdate()
		{
			ShootRaycast();

		}

		void ShootRaycast()
		{
			// Clicks over UI are skipped so pressing a menu button does not also raycast into the
			// scene and close that menu.
			if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
			{
				RaycastHit hit;
				// The hit is left default when nothing is within 1000 units; each check below
				// tests hit.transform for null.
				Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000);
				// All four checks run for every click; a miss in one closes the last opened menu
				// of that type.
				CheckForCISAddOn(hit);
				CheckForCISPlatform(hit);
				CheckForRepublicPlatform(hit);
				CheckForRepublicAddOn(hit);
			}
		}

		void CheckForCISPlatform(RaycastHit hit)
        {
			// Opens unless the player is Republic, so a faction value that is neither constant can
			// open both sides' menus.
			if (hit.transform != null && hit.transform.tag == "CIS" && GFStats.faction != GFConstants.REPUBLIC)
			{
				hitObject = hit.transform.gameObject;
				// Reparenting under the canvas and placing it at the mouse position keeps the
				// panel at the click point on screen.
				hitObject.GetComponent<CISSelectionUI>().selectionUI.transform.SetParent(Canvas.transform);
				hitObject.GetComponent<CISSelectionUI>().selectionUI.transform.position = Input.mousePosition;

				hitObject.GetComponent<CISSelectionUI>().DisplaySelectionUI();
			}
			else
			{
				if (!EventSystem.current.IsPointerOverGameObject())
				{
					try
					{
						// hitObject is null before the first hit and may lack this component when
						// it last held another platform type; the exception is swallowed.
						hitObject.GetComponent<CISSelectionUI>().selectionUI.SetActive(false);
					}
					catch (Exception exception)
					{
						//Doing nothing, not super proud of this but no ideal way to do this at the moment....
					}
				}
			}
		}

		void CheckForRepublicPlatform(RaycastHit hit)
        {
			if (hit.transform != null && hit.transform.tag == "Republic" && GFStats.faction != GFConstants.CIS)
			{
				hitObject = hit.transform.gameObject;
				hitObject.GetComponent<RepublicSelectionUI>().selectionUI.transform.SetParent(Canvas.transform);
				hitObject.GetComponent<RepublicSelectionUI>().selectionUI.transform.position = Input.mousePosition;
				hitObject.GetComponent<RepublicSelectionUI>().DisplaySelectionUI();
			}
			else
			{
				if (!EventSystem.current.IsPointerOverGameObject())
				{
					try
					{
						hitObject.GetComponent<RepublicSelectionUI>().selectionUI.SetActive(false);
					}
					catch (Exception exception)
					{
						//Doing nothing, not super proud of this but no ideal way to do this at the moment....
					}
				}
			}
		}

		void CheckForCISAddOn(RaycastHit hit)
        {
			if (hit.transform != null && hit.transform.tag == "CISAddOn" && GFStats.faction != GFConstants.REPUBLIC)
			{
				hitObject = hit.transform.gameObject;
				hitObject.GetComponent<AddOnUI>().selectionUI.transform.SetParent(Canvas.transform);
				hitObject.GetComponent<AddOnUI>().selectionUI.transform.position = Input.mousePosition;
				hitObject.GetComponent<AddOnUI>().DisplaySelectionUI();
			}
			else
			{//Destroys the ui if the pointer is not over a panel
				if (!EventSystem.current.IsPointerOverGameObject())
				{
					try
					{
						hitObject.GetComponent<AddOnUI>().selectionUI.SetActive(false);
					}
					catch (Exception exception)
					{
						//Doing nothing, not super proud of this but no ideal way to do this at the moment....
					}
				}
			}
		}

		void CheckForRepublicAddOn(RaycastHit hit)
        {
			if (hit.transform != null && hit.transform.tag == "RepublicAddOn" && GFStats.faction != GFConstants.CIS)
			{
				hitObject = hit.transform.gameObject;
				hitObject.GetComponent<AddOnUI>().selectionUI.transform.SetParent(Canvas.transform);
				hitObject.GetComponent<AddOnUI>().selectionUI.transform.position = Input.mousePosition;
				hitObject.GetComponent<AddOnUI>().DisplaySelectionUI();
			}
			else
			{
				//Destroys the ui if the pointer is not over a panel, unless this click just opened it as a CIS add-on
				if (!EventSystem.current.IsPointerOverGameObject() && hit.transform?.gameObject != hitObject)
				{
					try
					{
						hitObject.GetComponent<AddOnUI>().selectionUI.SetActive(false);
					}
					catch (Exception exception)
					{
						//Doing nothing, not super proud of this but no ideal way to do this at the moment....
					}
				}
			}
		}
	}
}
