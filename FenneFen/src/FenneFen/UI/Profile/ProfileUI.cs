/*
 * Sets up the profile header for the local player or for someone else. RedefineProfile writes the
 * name, the CT-prefixed ID and the online status, and publishes the ownership flag to
 * ProfileRepository. It then swaps between enabled and disabled direct-message and add-friend
 * buttons. For another player it wires those buttons to that player's ID and hides the footers.
 * BuildSelfProfile also dresses the preview character from the account data.
 */
using FenneFen.Core;
using FenneFen.Shared;
using DarkRift;
using DarkRift.Client;
using System;
using UnityEngine;
using UnityEngine.UI;
using FenneFen.Utilities;

namespace FenneFen.UI.Profile
{
    public class ProfileUI : PlayerRepository
    {
        /// <summary>
        /// Mirrors the static ProfileRepository flag that AssignPlayerInfo sets.
        /// </summary>
        public bool _isOwnProfile;

        [SerializeField]
        private GameObject[] footers = new GameObject[3];

        [SerializeField] private GameObject network;

        private CharacterManager characterManager;

        [SerializeField]
        private Text playerNameText,
        headerText,
        playerStatusText,
        requestedPlayerId;
        [SerializeField]
        private Button enabledDirectMessageButton,
        enabledAddFriendButton,
        disabledDirectMessageButton,
        disabledAddFriendButton;

        private void Awake()
        {
            characterManager = AccountsManager.Instance.StartscreenCharacter.GetComponent<CharacterManager>();

            playerNameText.text = "[PLAYER NAME]";
            headerText.text = "[Player Name's Profile]";
            requestedPlayerId.text = "[Placeholder ID]";
            playerStatusText.text = "OFFLINE";
            playerStatusText.color = Color.red;
        }

        public void RedefineProfile(bool isOwn, string name, ushort playerId, bool isOnline)
        {
            AssignPlayerInfo(isOwn, name, playerId, isOnline);
            // The enabled buttons show only for other players; their disabled twins show only on
            // your own profile.
            enabledDirectMessageButton.gameObject.SetActive(!_isOwnProfile);
            enabledAddFriendButton.gameObject.SetActive(!_isOwnProfile);
            disabledDirectMessageButton.gameObject.SetActive(_isOwnProfile);
            disabledAddFriendButton.gameObject.SetActive(_isOwnProfile);
            if (!_isOwnProfile)
            {
                DirectMessageButtonSetup(playerId);
                AddFriendButtonSetup(playerId);
                foreach (GameObject foot in footers)
                {
                    foot.SetActive(false);
                }
            }
        }

        public void BuildSelfProfile()
        {
            if (characterManager != null)
            {
                PreviewPlayer(characterManager);
            }
            else
            {
                // Without a manager, Awake runs again to fetch it and reset the placeholder texts.
                Awake();
            }

            // The account ID goes through a string to a ushort, so values over 65535 make Parse
            // throw.
            RedefineProfile(true, AccountsManager.PlayerName, ushort.Parse(AccountsManager.AccountID.ToString()), true);
        }

        private void AssignPlayerInfo(bool isOwn, string playerName, ushort playerId, bool isOnline)
        {
            _isOwnProfile = isOwn;
            ProfileRepository.UpdateProfileOwner(isOwn);
            headerText.text = playerName + "'s Profile";
            // For example, name "abc" with ID 42 gives "ABC", a line break, then "CT-42".
            playerNameText.text = playerName.ToUpper() + "\r" + "\n" + string.Format("CT-{0}", playerId);

            if (isOnline)
            {
                playerStatusText.text = "ONLINE";
                playerStatusText.color = Color.green;
            }
            else
            {
                playerStatusText.text = "OFFLINE";
                playerStatusText.color = Color.red;
            }
        }

        private void DirectMessageButtonSetup(ushort playerId)
        {
            enabledDirectMessageButton.interactable = true;
            // Clearing first keeps each redefinition from stacking another runtime listener on the
            // button.
            enabledDirectMessageButton.onClick.RemoveAllListeners();
            enabledDirectMessageButton.onClick.AddListener(() =>
            {
                network.GetComponent<ChatSetup>().GenerateDMs(playerId);
            });
        }

        private void AddFriendButtonSetup(ushort playerId)
        {
            enabledAddFriendButton.interactable = true;
            enabledAddFriendButton.onClick.RemoveAllListeners();
            // The friend request reads the ID from this Text component, so it must be set before
            // the button can be clicked.
            requestedPlayerId.text = string.Format("CT-{0}", playerId);
            enabledAddFriendButton.onClick.AddListener(() =>
            {
                UIManager.Instance.RequestFriend(requestedPlayerId);
            });
        }
    }
}
