/*
 * Manages the client's account session over a DarkRift connection. It gets an AES key through an
 * RSA exchange, sends encrypted login and account-creation requests, and turns server replies into
 * UI changes and scene loads. Awake registers the single instance, hooks the message and
 * disconnect handlers, and waits for a connection before requesting the key, which Login and
 * CreateAccount need. Changing server is a chain: RequestChangeServer stores the chosen index, the
 * ChangeServer reply saves a token and reconnects to that index, and the new server's AccountToken
 * message gets the saved token sent back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;
using FenneFen.Core;
using DarkRift;
using DarkRift.Client;
using DarkRift.Client.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Utils.Extensions;

namespace FenneFen.Shared
{
    public class AccountsManager : MonoBehaviour
    {
        public GameObject StartscreenCharacter;
        #region Variables

        /// <summary>
        /// Shared by every caller, including the static SubmitScore. It is assigned in Awake, so it
        /// stays null until the first instance wakes.
        /// </summary>
        public static UnityClient client;

        /// <summary>
        /// Location text from the server, split on ';'. Field 0 is a scene build index, and in
        /// Teleport replies field 3 is the instance id.
        /// </summary>
        public static string LastLocation;

        #region Create Account Variables

        [Header("Create Account Vars")] public InputField Email;

        public InputField Password;

        public InputField Password2;

        public Text CreateAccountFailedPopUp;

        public GameObject CreateAccountTab;

        #endregion

        #region Login Variables

        [Header("Login Vars")] public InputField Email1;

        public InputField Password1;

        public GameObject LoginScreen;

        public TEMPDualTextSetter IncorectCredentialsPopUp;
        public Toggle RememberMe;

        #endregion

        #region Password Reset Variables

        [Header("Password Reset Vars")] public InputField Email2;

        public InputField Newpass;

        public InputField Newpass2;

        public GameObject ResetPasswordTab;

        public GameObject PasswordNotMatchPopup2;

        public Text CodeInvalidPopUp;

        public GameObject ConfirmEmailTab;

        public GameObject CreateCharacterTab;

        public GameObject NameTakenPopUp;

        #endregion

        /// <summary>
        /// Only set to true, in OnLoginSuccess.
        /// </summary>
        public bool IsLoggedIn { get; protected set; }

        /// <summary>
        /// Blocks repeat Login calls while a request is pending. It is cleared only when a
        /// LoginSuccess or LoginFailed reply arrives.
        /// </summary>
        private bool _isLoggingIn = false;

        /// <summary>
        /// A fresh key pair is made on each RequestAesKey call. The private half stays here so
        /// OnAesKeyResult can decrypt the server's reply.
        /// </summary>
        RSACryptoServiceProvider _clientCsp;
        RSAParameters _parameters;
        int RsaKeySize = 2048;

        /// <summary>
        /// An empty value means no key yet. Login and SendEncrypted check this and request a new
        /// key instead of sending.
        /// </summary>
        string _aesKey = string.Empty;

        #region Server Selector Variables

        [Header("Server Selector Vars")] public GameObject ServerSelector;

        /// <summary>
        /// Parallel arrays indexed by serverID, so both must have an entry for every selectable
        /// server.
        /// </summary>
        public string[] IPAddresses;
        public int[] Ports;

        /// <summary>
        /// Written by RequestChangeServer and read later, when the ChangeServer reply arrives, to
        /// pick the address and port to reconnect to.
        /// </summary>
        private int serverID;

        #endregion

        #endregion

        #region Singleton

        private bool HasConfirmedToken = false;

        /// <summary>
        /// Starts at the default 0, so the first LoadNewRoom call reports scene 0 as the previous
        /// scene.
        /// </summary>
        private int PreviousScene;

        /// <summary>
        /// Refreshed on any key or mouse press in Update; it drives the ten-minute idle disconnect.
        /// </summary>
        private DateTime LastInput;

        /// <summary>
        /// Counts reconnects made from the StartScreen scene. It is only ever increased, so the
        /// limit of 5 holds across the whole lifetime of this object.
        /// </summary>
        private int retryattempts = 0;

        //get requested playerInfo
        public static string PlayerName;
        public static string PlayerSpecies;
        public static string PlayerHair;
        public static string PlayerFacialHair;
        public static int PlayerOverlay;
        public static int PlayerHelmet;
        public static int PlayerArmor;
        public static int PlayerGloves;
        public static int PlayerBoots;
        public static int AccountID;

        //server connection stuff
        public GameObject FailToConnectScreen;
        public GameObject DisconnectScreen;

        private static AccountsManager instance;

        /// <summary>
        /// Logs an error but still returns null when no instance has woken yet, so callers must
        /// handle null themselves.
        /// </summary>
        public static AccountsManager Instance
        {
            get
            {
                if (instance == null)
                    Debug.LogError("Attempted to access AccountsManager instance, but it is null. This is not good.");

                return instance;
            }
            private set => instance = value;
        }

        private void Awake()
        {
            // A duplicate logs and returns before hooking any events, so only the first instance
            // handles messages.
            if (instance)
            {
                Debug.LogError("VERY BAD!!!!!!!!!!!! Attempted to Awake a second AccountsManager instance " +
                               gameObject.name);
                return;
            }

            instance = this;

            //set client on start
            client = GetComponent<UnityClient>();
            // Every reply from the server goes through Client_MessageReceived from here on.
            client.MessageReceived += Client_MessageReceived;
            DontDestroyOnLoad(gameObject);
            LastInput = DateTime.Now;

            // Restores the email that OnLoginSuccess saved when Remember Me was on.
            if (PlayerPrefs.HasKey("Email"))
            {
                Email1.text = PlayerPrefs.GetString("Email");
                RememberMe.isOn = true;
            }



            client.Disconnected += Disconnected;

            // The key request needs a live connection, so it is deferred until
            // waitForClientConnected sees one.
            StartCoroutine(waitForClientConnected(RequestAesKey));
        }

        private void Start()
        {
            if (instance != this)
            {
                Debug.LogError("VERY BAD!!!!!!!!!!!! Attempted to Start a second AccountsManager instance " +
                               gameObject.name);
                return;
            }
        }

        #endregion

        #region Client Connections / Deconnections

        /// <summary>
        /// On the StartScreen scene this reconnects to the same host and port up to 5 times. After
        /// that it shows the fail-to-connect screen. In any other scene it shows the disconnect
        /// screen.
        /// </summary>
        public void Disconnected(object sender, DisconnectedEventArgs e)
        {
            if (SceneManager.GetActiveScene().name == "StartScreen" && retryattempts < 5)
            {
                
                client.Connect(IPAddress.Parse(client.Host),client.Port,IPVersion.IPv4);
                retryattempts++;
            }
            else if (SceneManager.GetActiveScene().name == "StartScreen")
            {
               FailToConnectScreen.SetActive(true); 
            }
            else
                DisconnectScreen.SetActive(true);

            Debug.Log(e.Error);
        }

        #endregion

        /// <summary>
        /// On scene build index 0, the fail screen's visibility follows the connection state every
        /// frame.
        /// </summary>
        private void Update()
        {
            if (client.ConnectionState != ConnectionState.Connected)
            {
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    FailToConnectScreen.SetActive(true);
                }
            }
            else
            {
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    FailToConnectScreen.SetActive(false);
                }
            }

            if (UnityEngine.Input.anyKeyDown)
            {
                LastInput = DateTime.Now;
            }

            // After 10 minutes with no key or mouse press, the client is dropped. Update keeps
            // calling Disconnect on each frame until input resets LastInput.
            if (DateTime.Now.Subtract(LastInput).TotalMinutes >= 10)
            {
                client.Disconnect();
            }
        }

        /// <summary>
        /// Every tag is tested with its own if, so each check runs for every message. The using
        /// block disposes the message once all of them have run.
        /// </summary>
        public void Client_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            using (Message message = e.GetMessage())
            {
                if (message.Tag == Tags.AESKeyRequest)
                {
                    OnAesKeyResult(e.GetMessage());
                }

                if (message.Tag == Tags.PasswordResetFailed)
                {
                    CodeInvalidPopUp.text = message.GetReader().ReadString();
                    CodeInvalidPopUp.gameObject.SetActive(true);
                }

                if (message.Tag == Tags.PasswordResetSuccess)
                {
                    ResetPasswordTab.SetActive(false);
                    LoginScreen.SetActive(true);
                }

                if (message.Tag == Tags.CreateAccountFailed)
                {
                    CreateAccountFailedPopUp.text = message.GetReader().ReadString();
                    CreateAccountFailedPopUp.gameObject.SetActive(true);
                }

                if (message.Tag == Tags.CreateCharacterFailed)
                {
                    NameTakenPopUp.SetActive(true);
                }

                if (message.Tag == Tags.ConfirmEmailFailed)
                {
                    Debug.Log(message.GetReader().ReadString());
                }

                if (message.Tag == Tags.ConfirmEmailSuccess)
                {
                    LoginScreen.SetActive(true);
                    ConfirmEmailTab.SetActive(false);
                    Debug.Log(message.GetReader().ReadString());
                }

                if (message.Tag == Tags.CreateAccountSuccess)
                {
                    CreateAccountTab.SetActive(false);
                    ConfirmEmailTab.SetActive(true);
                    CreateAccountFailedPopUp.gameObject.SetActive(false);
                    Debug.Log(message.GetReader().ReadString());
                }

                // Both outcomes clear _isLoggingIn, which lets Login be called again.
                if (message.Tag == Tags.LoginSuccess)
                {
                    OnLoginSuccess(message);
                }
                else if (message.Tag == Tags.LoginFailed)
                {
                    _isLoggingIn = false;
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        var reason = reader.ReadString();

                        Debug.Log("Login failure. Stated reason: " + reason);

                        // Reasons are matched by exact text. Any other reason is shown to the
                        // player as sent.
                        if (reason == "Email not confirmed")
                        {
                            LoginScreen.SetActive(false);
                            ConfirmEmailTab.SetActive(true);
                        }
                        else if (reason == "Invalid Credentials")
                        {
                            IncorectCredentialsPopUp.showAndSetText("Incorrect Email or Password!");
                        }
                        else
                        {
                            IncorectCredentialsPopUp.showAndSetText(reason);
                        }
                    }
                }

                // Reads the token and then the location, in that order. The token is kept in
                // PlayerPrefs because this connection is about to close and the new server asks
                // for it.
                if (message.Tag == Tags.ChangeServer)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        PlayerPrefs.SetString("Token", reader.ReadString());
                        LastLocation = reader.ReadString();
                        // Turns the build index in field 0 into a scene name. For example,
                        // "Assets/Scenes/Town.unity" (24 chars) loses its 6-char ".unity" suffix
                        // to give "Assets/Scenes/Town". Cutting after the last '/' (index 13) then
                        // leaves "Town".
                        string file = SceneUtility.GetScenePathByBuildIndex(int.Parse(LastLocation.Split(';')[0]));
                         GetComponent<Teleport>().roomToLoad = file.Substring(0,file.Length - 6).Substring(file.LastIndexOf('/')+1);
                        GetComponent<Teleport>().positionNumber = 100;
                        GetComponent<Teleport>().LoadScene();
                        ServerSelector.SetActive(false);
                       
                        // Reconnects to the server chosen in RequestChangeServer, using the same
                        // index into both arrays.
                        client.Disconnect();
                        client.Connect(IPAddress.Parse(IPAddresses[serverID]), Ports[serverID],IPVersion.IPv4);
                        // The start-screen character is placed at y = -50000 with the Rotate on
                        // its first child enabled, then shown.
                        StartscreenCharacter.transform.position = new Vector3(0,-50000,0);
                        StartscreenCharacter.transform.GetChild(0).GetComponent<FenneFen.Misc.Rotate>().enabled = true;
                        StartscreenCharacter.SetActive(true);
                    }
                }

                if (message.Tag == Tags.Teleport)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        LastLocation = reader.ReadString();

                        Debug.Log(LastLocation);

                        // Field 0 is the room and field 3 is the instance. A location with fewer
                        // than four fields throws here. The room number text, not a scene name, is
                        // what goes to Teleport.
                        var roomID = int.Parse(LastLocation.Split(';')[0]);
                        var instanceID = int.Parse(LastLocation.Split(';')[3]);

                        GetComponent<Teleport>().roomToLoad = roomID.ToString();
                        GetComponent<Teleport>().positionNumber = 100;
                        GetComponent<Teleport>().instanceID = instanceID;
                        GetComponent<Teleport>().LoadScene();
                    }
                }

                // Answers the new server with the token saved by the ChangeServer reply. The key
                // is deleted right after, so the token is sent only once.
                if (message.Tag == Tags.AccountToken)
                {
                    using (DarkRiftWriter writer = DarkRiftWriter.Create())
                    {
                        writer.Write(PlayerPrefs.GetString("Token"));
                        PlayerPrefs.DeleteKey("Token");
                        client.SendMessage(Message.Create(Tags.AccountToken, writer), SendMode.Reliable);
                    }
                }

                if (message.Tag == Tags.CreateCharacter)
                {
                    CreateCharacterTab.SetActive(false);
                    ServerSelector.SetActive(true);
                    NameTakenPopUp.SetActive(false);
                }

                // Reads the room build index, then the instance id. It clears the characters held
                // by the PlayerManager on the "Network" object, then loads the scene by file name
                // with no loading screen.
                if (message.Tag == Tags.JoinQue)
                {
                    using (DarkRiftReader reader = message.GetReader())
                    {
                        var currentRoom = reader.ReadInt32();
                        UIManager.InstanceID = reader.ReadInt32();
                        GameObject.Find("Network").GetComponent<PlayerManager>().ClearCharacters();
                        var teleport = GetComponent<Teleport>();
                        teleport.instanceID = UIManager.InstanceID;
                        Debug.Log(currentRoom);
                        var file = SceneUtility.GetScenePathByBuildIndex(currentRoom);
                        teleport.roomToLoad = System.IO.Path.GetFileNameWithoutExtension(file);
                        teleport.UseLoadingScreen = false;
                        teleport.LoadScene();
                    }
                }
            }
        }

        /// <summary>
        /// The reply holds two strings, status then reason. The reason "Player Missing" opens
        /// character creation and enables child 1 of this object. Any other reason opens the server
        /// selector.
        /// </summary>
        private void OnLoginSuccess(Message message)
        {
            IsLoggedIn = true;
            _isLoggingIn = false;

                using (var reader = message.GetReader())
                {
                    var status = reader.ReadString();
                    var reason = reader.ReadString();
                    
                    
                    Debug.Log(status+ " " + reason);

                    LoginScreen.SetActive(false);

                    if (reason == "Player Missing")
                    {
                        CreateCharacterTab.SetActive(true);
                        transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        ServerSelector.SetActive(true);
                    }

                    IncorectCredentialsPopUp.hide();

                    // Saves or forgets the login email, which Awake reads back on the next start.
                    if (RememberMe.isOn)
                    {
                        PlayerPrefs.SetString("Email", Email1.text);
                    }
                    else if (PlayerPrefs.HasKey("Email"))
                    {
                        PlayerPrefs.DeleteKey("Email");
                    }

                    // Resets the cursor to the system default.
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                }
        }

        #region Send To Server requests

        /// <summary>
        /// The index is sent as a ushort and also kept in serverID for the reconnect that follows
        /// the reply.
        /// </summary>
        public void RequestChangeServer(int ServerID)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write((ushort) ServerID);
                serverID = ServerID;
                client.SendMessage(Message.Create(Tags.ChangeServer, writer), SendMode.Reliable);
            }
        }

        public void ConfirmEmail(InputField Code)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                // The confirm tab can be reached after account creation or after a login that
                // failed as "Email not confirmed". So the create-account email is used when filled
                // in, and the login email otherwise.
                if (Email.text != null && Email.text != "")
                {
                    writer.Write(Email.text);
                }
                else
                {
                    writer.Write(Email1.text);
                }

                writer.Write(Code.text);
                client.SendMessage(Message.Create(Tags.ConfirmEmail, writer), SendMode.Reliable);
                Debug.Log("Code Sent");
            }
        }

        public void RequestNewEmailConfirmationCode(InputField email)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(email.text);
                client.SendMessage(Message.Create(Tags.RequestNewEmailConfirmationCode, writer), SendMode.Reliable);
            }
        }

        public void RequestPasswordResetCode(InputField email)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(email.text);
                client.SendMessage(Message.Create(Tags.RequestPasswordResetCode, writer), SendMode.Reliable);
            }
        }

        public void CreateCharacter(CharacterManager CM, StartScreen start)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                // Builds a comma-separated look string of skin, hair, facial hair, '#' plus the
                // eye colour as 8 hex digits (opaque red gives "#FF0000FF"), then the overlay. The
                // name and starting gear follow it in that order.
                writer.Write(string.Format(CM.SkinColor + "," + CM.HairColor + "," + CM.FacialHairColor + ",#" +
                                           ColorUtility.ToHtmlStringRGBA(CM.EyeColor) + "," + CM.overlay.ToString()));
                writer.Write(CM.Name.text);
                writer.Write(start.StartingGear);
                client.SendMessage(Message.Create(Tags.CreateCharacter, writer), SendMode.Reliable);
            }
        }

        public void RequestPasswordReset(InputField Code)
        {
            // The request goes out only when both new passwords match. Otherwise the mismatch
            // popup is shown and nothing is sent.
            if (Newpass.text == Newpass2.text)
            {
                using (DarkRiftWriter writer = DarkRiftWriter.Create())
                {
                    writer.Write(Email2.text);
                    writer.Write(Code.text);
                    writer.Write(Newpass.text);
                    client.SendMessage(Message.Create(Tags.PasswordReset, writer), SendMode.Reliable);
                    PasswordNotMatchPopup2.SetActive(false);
                }
            }
            else
            {
                PasswordNotMatchPopup2.SetActive(true);
            }
        }

        public void LoadNewRoom(int instance)
        {
            // From any scene not named like a loading scene, it sends the previous index, current
            // index and instance as ushorts, then records the current scene as previous. From a
            // loading scene it only sets HasConfirmedToken.
            if (!SceneManager.GetActiveScene().name.ToLower().Contains("loading"))
            {
                using (DarkRiftWriter writer = DarkRiftWriter.Create())
                {
                    writer.Write((ushort) PreviousScene);
                    writer.Write((ushort) SceneManager.GetActiveScene().buildIndex);
                    writer.Write((ushort) instance);
                    client.SendMessage(Message.Create(Tags.SpawnInNewRoom, writer), SendMode.Reliable);
                    PreviousScene = SceneManager.GetActiveScene().buildIndex;
                }
            }
            else
            {
                HasConfirmedToken = true;
            }
        }

        #endregion


        /// <summary>
        /// Shows an error and starts a new key exchange. The request that needed the key is not
        /// retried.
        /// </summary>
        private void onMissingAesKey()
        {
            IncorectCredentialsPopUp.showAndSetText("Internal Error. Try Again.");
            RequestAesKey();
        }

        /// <summary>
        /// The guards run in order: connected, key present, no login pending. The credentials are
        /// sent with fixed MAJOR and MINOR values in an AES-encrypted dictionary.
        /// </summary>
        public void Login()
        {
            if (client.ConnectionState != ConnectionState.Connected)
                return;
            
            if (string.IsNullOrEmpty(_aesKey))
            {
                Debug.Log("You need to request an AES Key before you can log in!");
                onMissingAesKey();
                return;
            }

            if (_isLoggingIn)
                return;
            
            _isLoggingIn = true;

            IncorectCredentialsPopUp.hide();

            var message = new Dictionary<string, string>()
            {

                {"Email", Email1.text},
                {"Password", Password1.text},
                {"MAJOR", "1"},
                {"MINOR", "0"}
            };
            SendEncrypted(Tags.Login, message.ToBytes());
            Debug.Log("Sent Login Request");
        }

        public void LogOut()
        {
            if (client.ConnectionState != ConnectionState.Connected)
                return;

            client.Disconnect();
        }

        /// <summary>
        /// Uses lowercase "email" and "password" keys, unlike Login's capitalised ones. The server
        /// receives them exactly as written here.
        /// </summary>
        public void CreateAccount()
        {
            Debug.Log("Sending Account Create Request");

            if (client == null)
            {
                Debug.LogError("No client assigned to Account Manager component!");
                return;
            }

            if (client.ConnectionState != ConnectionState.Connected)
            {
                CreateAccountFailedPopUp.text = "Failed to create account, please try again.";
                CreateAccountFailedPopUp.gameObject.SetActive(true);
                return;
            }
            
            // On mismatched passwords nothing is sent and the popup explains why.
            if (Password.text == Password2.text)
            {
                var message = new Dictionary<string, string>()
                {

                    {"email", Email.text},
                    {"password", Password.text}
                };
                SendEncrypted(Tags.CreateAccount, message.ToBytes());
                CreateAccountFailedPopUp.gameObject.SetActive(false);
            }
            else
            {
                CreateAccountFailedPopUp.text = "Password Invalid!";
                CreateAccountFailedPopUp.gameObject.SetActive(true);
            }
        }

        #region AES STUFFS
        
        /// <summary>
        /// Does nothing while disconnected. Otherwise it makes a new 2048-bit RSA pair and sends
        /// the public half as XML text.
        /// </summary>
        public void RequestAesKey()
        {
            if (client.ConnectionState != ConnectionState.Connected)
                return;

            Debug.Log("Requesting AES key");

            _clientCsp = new RSACryptoServiceProvider(RsaKeySize);
            // Passing false exports only the public modulus and exponent; the private key never
            // leaves this object.
            _parameters = _clientCsp.ExportParameters(false);

            StringWriter writer = new StringWriter();
            XmlSerializer xml = new XmlSerializer(typeof(RSAParameters));
            xml.Serialize(writer, _parameters);

            // UTF-16 encoding is used for this string.
            using (DarkRiftWriter networkWriter = DarkRiftWriter.Create(System.Text.Encoding.Unicode))
            {
                networkWriter.Write(writer.ToString());

                client.SendMessage(Message.Create(Tags.AESKeyRequest, networkWriter), SendMode.Reliable);
            }
        }

        /// <summary>
        /// A null payload returns without changing _aesKey. A decrypt failure logs the error and
        /// starts a new key exchange.
        /// </summary>
        private void OnAesKeyResult(Message message)
        {
            using (DarkRiftReader reader = message.GetReader())
            {
                var encrypted = reader.ReadBytes();

                if (encrypted == null)
                    return;

                Debug.Log("Received AES Key");

                try
                {
                    // false selects PKCS#1 v1.5 padding, so the server must encrypt with that
                    // padding and the current public key.
                    var plainText = _clientCsp.Decrypt(encrypted, false);

                    // The decrypted bytes are read as UTF-16 text to form the key string.
                    _aesKey = System.Text.Encoding.Unicode.GetString(plainText);
                }
                catch (Exception error)
                {
                    Debug.LogError("Something went wrong trying to decode the AES key.\n" + error);
                    RequestAesKey();
                }
            }
        }

        /// <summary>
        /// Without a key the payload is dropped and a new key is requested. Otherwise the raw bytes
        /// are encrypted with _aesKey and sent as one byte array under the given tag.
        /// </summary>
        public void SendEncrypted(ushort tag, byte[] raw, SendMode sendMode = SendMode.Reliable)
        {
            if (string.IsNullOrEmpty(_aesKey))
            {
                onMissingAesKey();
                return;
            }

            using (var writer = DarkRiftWriter.Create())
            {
                writer.Write(raw.EncryptAES(_aesKey));
                client.SendMessage(Message.Create(tag, writer), sendMode);
            }
        }

       #endregion

        #region GetPlayerData

        /// <summary>
        /// The id is sent as a ushort, so ids above 65535 wrap around.
        /// </summary>
        public void RequestPlayerData(int id)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write((ushort) id);
                using (Message message = Message.Create(Tags.RequestPlayerInfo, writer))
                {
                    client.SendMessage(message, SendMode.Reliable);
                }
            }
        }

        #endregion

        #region Couroutines

        /// <summary>
        /// Waits 0.75 real seconds first, then checks once per frame until connected before running
        /// the callback. It never finishes if no connection is made.
        /// </summary>
        IEnumerator waitForClientConnected(Action callback)
        {
            yield return new WaitForSecondsRealtime(0.75f);
            while (client.ConnectionState != ConnectionState.Connected)
            {
                yield return new WaitForEndOfFrame();
            }
            
            callback();
        }

        #endregion

        /// <summary>
        /// Static, so it can be used without the instance but relies on client having been set in
        /// Awake. It sends the int score, then the level text, under the caller's tag.
        /// </summary>
        public static void SubmitScore(int score, ushort tag, string level)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(score);
                writer.Write(level);
                using (Message message = Message.Create(tag, writer))
                {
                    client.SendMessage(message, SendMode.Reliable);
                }
            }
        }
    }
}
