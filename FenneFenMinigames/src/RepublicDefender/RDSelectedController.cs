/*
 * Shows one turret slot of a tower-selection list. Each frame, a slot whose IndexSlot is within
 * RDTowerSelect.TurretList gets the selected hex background and that turret's image on its first
 * child. Any other slot shows the empty hex with the child made transparent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.RepublicDefender
{
    public class RDSelectedController : MonoBehaviour
    {
        public int IndexSlot;
        public RDTowerSelect SelectionController;
        public GameObject Daughter;
        // Use this for initialization
        void Start()
        {
            Daughter = transform.GetChild(0).gameObject;
        }

        // Update is called once per frame
        void Update()
        {
            if(SelectionController.TurretList.Count > IndexSlot)
            {
                GetComponent<RawImage>().texture = SelectionController.SelectedHex;
                Daughter.GetComponent<RawImage>().texture = SelectionController.TurretList[IndexSlot].Img;
                Daughter.GetComponent<RawImage>().color = Color.white;
            }
            else
            {
                GetComponent<RawImage>().texture = SelectionController.EmptyHex;
                Daughter.GetComponent<RawImage>().color = Color.clear;
            }
        }
    }
}
