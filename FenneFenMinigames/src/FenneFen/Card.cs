using FenneFen.Minigames;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenneFen
{
    /// <summary>
    /// Description: This class manages the displaying of cards in the Memory Drive minigame.
    /// </summary>
    public class Card : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
    {
        /// <summary>
        /// Reference to the back of a card (i.e. what is displayed by default).
        /// </summary>
        [SerializeField]
        public GameObject Back;

        /// <summary>
        /// Manager class that handles the gameflow for this Unity minigame scene.
        /// </summary>
        [SerializeField]
        public GameManager manager;
        /// <summary>
        /// Set only through setCard; these stay null until it is called.
        /// </summary>
        private Sprite _hologram;
        private Sprite _front;
        private string _fullName;
        private string _id;

        #region Pointer Events
        /// <summary>
        /// Debug method--signifies when the mouse is hovering over a card.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            Debug.Log("enter");
        }

        /// <summary>
        /// Debug method--signifies when the mouse stops hovering over a card.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            Debug.Log("exit");
        }

        /// <summary>
        /// Description: This method is called when a card has been clicked.
        /// Use: Called when a clicking event is detected on a card. It checks to ensure the card hasn't been revealed, then passes itself into the GameManager for check.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("Play");
            // The Back object doubles as the revealed flag: a card whose back is hidden is treated
            // as already revealed, so repeat clicks on it do nothing.
            if (Back.activeSelf)
            {
                // Hide the back before notifying the manager so the card already counts as
                // revealed while the manager handles it.
                Back.SetActive(false);
                manager.CardRevealed(this);
            }
        }
        #endregion

        /// <summary>
        /// Description: This method shows the reverse of a card again (i.e. hides the front of the card).
        /// </summary>
        public void unReveal()
        {
            // Showing the back again makes the card clickable once more, since OnPointerClick only
            // acts while Back is active.
            Back.SetActive(true);
        }

        /// <summary>
        /// Description: Sets the variables essential to the card such as the image, hologram, and name of the card.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="image"></param>
        /// <param name="hologram"></param>
        /// <param name="fullname"></param>
        public void setCard(string id, Sprite image, Sprite hologram, string fullname)
        {
            // All four fields are replaced together; nothing is checked, so null sprites or names
            // are stored as given.
            _id = id;
            _hologram = hologram;
            _fullName = fullname;
            _front = image;
            // Only the front sprite is drawn on this object's Image; the hologram and full name
            // are stored for callers to read.
            this.gameObject.GetComponent<Image>().sprite = _front;
            Back.SetActive(true);
        }

        /// <summary>
        /// Read-only access to the values passed to setCard.
        /// </summary>
        public Sprite Hologram
        {
            get { return _hologram; }
        }

        public Sprite Front
        {
            get { return _front; }
        }

        public string FullName
        {
            get { return _fullName; }
        }

        public string Id
        {
            get { return _id; }
        }
    }
}
