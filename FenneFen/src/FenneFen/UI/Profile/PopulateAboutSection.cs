/*
 * Fills the About section of a profile and saves the chosen hero and quote to the server. On Awake
 * it subscribes to the client's messages and shows placeholder values. Each time the section is
 * enabled it asks the server for the account's profile, and the reply is cached in `profile`. Hero
 * and quote choices are GameObject arrays where one entry is active. The selection helpers from
 * ProfileRepository move that active flag. UpdateProfile reads the active indices and sends either
 * a create or an update, depending on whether a profile has been received or created yet. Only the
 * owner of the profile can save.
 */
using FenneFen.Shared;
using DarkRift;
using DarkRift.Client;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.UI.Profile
{
    public class PopulateAboutSection : ProfileRepository
    {
        [SerializeField]
        private Text trophiesUnlockedText,
        mostPlayedGameName,
        mostPlayedGameCurrentlyUnavailableText,
        heroName;

        /// <summary>
        /// These sizes are defaults that the serialized Inspector arrays can replace.
        /// </summary>
        [SerializeField]
        private GameObject[]
        heroes = new GameObject[14],
        quotes = new GameObject[8];
        [SerializeField]
        private RawImage mostPlayedGameIcon;

        /// <summary>
        /// Null until the server answers a GetProfile request or this client creates a profile;
        /// UpdateProfile uses it to choose between create and update.
        /// </summary>
        private ProfileData profile;

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the handler lives as long as this
            // component.
            AccountsManager.client.MessageReceived += Client_MessageReceived;
            PopulateSection();
        }

        private void OnEnable()
        {
            // The owner's profile is asked for when the section opens, so its reply is in by the
            // time the owner saves.
            GetProfile();
        }

        public void PopulateSection()
        {
            trophiesUnlockedText.text = "0";

            mostPlayedGameName.text = "[Placeholder]";
            mostPlayedGameCurrentlyUnavailableText.text = "N/A";
            mostPlayedGameName.gameObject.SetActive(false);
            mostPlayedGameIcon.gameObject.SetActive(false);
            mostPlayedGameCurrentlyUnavailableText.gameObject.SetActive(true);
            // Shows the name of hero 0 whether or not that hero object is the active one.
            ShowHeroName(0);
        }

        void Client_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            using (Message message = e.GetMessage())
            {
                if (message.Tag == Tags.CreateProfileSuccessful)
                {
                    using DarkRiftReader reader = message.GetReader();
                    Debug.Log(reader.ReadString());
                }

                if (message.Tag == Tags.CreateProfileFailure)
                {
                    using DarkRiftReader reader = message.GetReader();
                    Debug.LogError(reader.ReadString());
                }

                // The reply carries four Int32 values in this order: profile ID, player ID, hero,
                // quote.
                if (message.Tag == Tags.GetProfile)
                {
                    using DarkRiftReader reader = message.GetReader();
                    int id = reader.ReadInt32();
                    int playerId = reader.ReadInt32();
                    int hero = reader.ReadInt32();
                    int quote = reader.ReadInt32();

                    profile = new ProfileData(id, playerId, hero, quote);
                }
            }
        }

        public void NextHero()
        {
            var currentIndex = NextSelection(heroes);
            ShowHeroName(currentIndex);
        }

        public void PreviousHero()
        {
            var currentIndex = PreviousSelection(heroes);
            ShowHeroName(currentIndex);
        }

        /// <summary>
        /// The hero's displayed name is its GameObject's name.
        /// </summary>
        private void ShowHeroName(int index)
        {
            heroName.text = heroes[index].gameObject.name;
        }

        /// <summary>
        /// Quotes only toggle which object is active; no text is changed here.
        /// </summary>
        public void NextQuote()
        {
            NextSelection(quotes);
        }

        public void PreviousQuote()
        {
            PreviousSelection(quotes);
        }

        public void UpdateProfile()
        {
            // Reads the static owner flag that ProfileUI sets; saving does nothing for another
            // player's profile.
            if (PlayerOwnedProfile())
            {
                int heroIndex = 0;
                int quoteIndex = 0;
                // Takes the first active hero, or 0 when none is active.
                for (int i = 0; i < heroes.Length; i++)
                {
                    if (heroes[i].activeSelf)
                    {
                        heroIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < quotes.Length; i++)
                {
                    if (quotes[i].activeSelf)
                    {
                        quoteIndex = i;
                        break;
                    }
                }

                // The reply arrives later through Client_MessageReceived, so the null check below
                // sees the profile from the request sent when the section opened or an earlier save.
                GetProfile();
                if (profile == null)
                {
                    // Caching the new profile here means the next save takes the update path, even
                    // if the server's reply has not arrived yet.
                    profile = new ProfileData(AccountsManager.AccountID, heroIndex, quoteIndex);
                    using DarkRiftWriter writer = DarkRiftWriter.Create();
                    writer.Write(profile);
                    using Message message = Message.Create(Tags.CreateProfile, writer);
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                    return;
                }

                profile.Hero = heroIndex;
                profile.Quote = quoteIndex;

                using DarkRiftWriter updateWriter = DarkRiftWriter.Create();
                updateWriter.Write(profile);
                using Message updateMessage = Message.Create(Tags.UpdateProfile, updateWriter);
                AccountsManager.client.SendMessage(updateMessage, SendMode.Reliable);
                return;
            }
        }

        private void GetProfile()
        {
            using DarkRiftWriter writer = DarkRiftWriter.Create();
            // Round-trips the account ID through a string to get a ushort, so IDs outside 0–65535
            // make ushort.Parse throw.
            writer.Write(ushort.Parse(AccountsManager.AccountID.ToString()));
            using Message message = Message.Create(Tags.GetProfile, writer);
            AccountsManager.client.SendMessage(message, SendMode.Reliable);
        }

        private void OnDestroy()
        {
            AccountsManager.client.MessageReceived -= Client_MessageReceived;
        }
    }
}
