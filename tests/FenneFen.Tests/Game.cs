// Test helper: does the engine's part for a test (a fresh engine, scenes the test builds, the server stand-in on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml.Serialization;
using DarkRift;
using DarkRift.Client.Unity;
using DarkRift.Server;
using FenneFen;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Engine, input, scenes and PlayerPrefs are static, so each Game resets them when created and
/// again on Dispose; two Games alive at once would share that state.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly TestServer Server = new TestServer();
    public UnityClient Client;

    public Game(params string[] scenes)
    {
        // Invariant culture on this thread and on new ones, so numbers format and parse the same
        // on every machine (1.5, never "1,5").
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Each Game gets its own prefs file under a new GUID. Reload must follow, because
        // PlayerPrefs keeps its path and values in memory and only re-reads the variable there.
        Environment.SetEnvironmentVariable("FENNEFEN_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "FenneFenTests", Guid.NewGuid() + ".json"));
        PlayerPrefs.Reload();
        Engine.Reset();
        Engine.RethrowExceptions = true;
        SceneManager.BuildScenes.Clear();
        SceneManager.Builders.Clear();
        // With no scene names given, the build list holds just "StartScreen".
        SceneManager.BuildScenes.AddRange(scenes.Length > 0 ? scenes : new[] { "StartScreen" });
    }

    /// <summary>Runs frames until the condition holds; network replies arrive on other threads, so it waits a little per frame.</summary>
    public bool Until(Func<bool> condition, int frames = 600)
    {
        // The condition is checked before each frame, so one already true runs no frame. After all
        // frames pass, one last check gives the result; the default 600 frames with 2 ms sleeps
        // wait at least about 1.2 s.
        for (int i = 0; i < frames; i++)
        {
            if (condition()) return true;
            Engine.Step();
            Thread.Sleep(2);
        }
        return condition();
    }

    public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

    /// <summary>
    /// The parent is set with worldPositionStays false, so the child keeps its local position
    /// instead of its world one.
    /// </summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>The start screen's "Network" object with the client and AccountsManager and the UI it reads.</summary>
    public AccountsManager StartScreen()
    {
        AccountsManager accounts = null;
        // Client and accounts are only assigned when this builder runs, so the returned value
        // depends on Start building the scene before it returns.
        SceneManager.Builders["StartScreen"] = () =>
        {
            var network = new GameObject("Network") { tag = "Network" };
            Client = network.AddComponent<UnityClient>();
            Client.Port = Server.Port;
            accounts = network.AddComponent<AccountsManager>();
            accounts.Email = Make<InputField>("Email", network.transform);
            accounts.Password = Make<InputField>("Password", network.transform);
            accounts.Password2 = Make<InputField>("Password2", network.transform);
            accounts.CreateAccountFailedPopUp = Make<Text>("CreateAccountFailed", network.transform);
            accounts.Email1 = Make<InputField>("Email1", network.transform);
            accounts.Password1 = Make<InputField>("Password1", network.transform);
            accounts.RememberMe = Make<Toggle>("RememberMe", network.transform);
            accounts.IncorectCredentialsPopUp = Make<TEMPDualTextSetter>("IncorrectCredentials", network.transform);
            Make<Text>("Label", accounts.IncorectCredentialsPopUp.transform);
            accounts.Email2 = Make<InputField>("Email2", network.transform);
            accounts.Newpass = Make<InputField>("Newpass", network.transform);
            accounts.Newpass2 = Make<InputField>("Newpass2", network.transform);
            accounts.CodeInvalidPopUp = Make<Text>("CodeInvalid", network.transform);
            // Each name must be a public field of AccountsManager. Otherwise GetField returns null
            // and the SetValue call throws.
            foreach (var f in new[] { "CreateAccountTab", "LoginScreen", "ResetPasswordTab", "PasswordNotMatchPopup2", "ConfirmEmailTab",
                         "CreateCharacterTab", "NameTakenPopUp", "ServerSelector", "FailToConnectScreen", "DisconnectScreen", "StartscreenCharacter" })
            {
                var go = new GameObject(f);
                go.transform.SetParent(network.transform);
                typeof(AccountsManager).GetField(f).SetValue(accounts, go);
            }
            accounts.IPAddresses = new[] { "127.0.0.1" };
            accounts.Ports = new int[] { Server.Port };
        };
        SceneManager.Start("StartScreen");
        return accounts;
    }

    public ushort ClientId => Client.ID;

    /// <summary>Plays the server: sends a message to the test's client.</summary>
    public void Send(ushort tag, Action<DarkRiftWriter> write = null)
    {
        using var writer = DarkRiftWriter.Create();
        write?.Invoke(writer);
        Server.Send(Client.ID, Message.Create(tag, writer));
        // An always-false condition just runs 30 frames, giving the client time to receive and
        // handle the message.
        Until(() => false, 30);
    }

    /// <summary>Waits (running frames) for what the client sent with this tag.</summary>
    public ReceivedMessage Expect(ushort tag)
    {
        ReceivedMessage m = null;
        // Received is searched, not emptied, so a second Expect for the same tag returns the same
        // message. The result is null if nothing with that tag arrives within 600 frames.
        Until(() => (m = Server.Received.FirstOrDefault(r => r.Tag == tag)) != null);
        return m;
    }

    /// <summary>Plays the server's side of the key exchange: an AES key encrypted with the client's RSA public key (PKCS#1 v1.5).</summary>
    public string ExchangeKeys(string aesKey = "test-aes-key")
    {
        var request = Expect(Tags.AESKeyRequest);
        var xml = request.GetReader().ReadString();
        // The request's string holds the client's RSAParameters as XML; only the public part is
        // needed to encrypt.
        var parameters = (RSAParameters)new XmlSerializer(typeof(RSAParameters)).Deserialize(new StringReader(xml));
        using var rsa = RSA.Create();
        rsa.ImportParameters(parameters);
        // The key goes out as UTF-16 bytes (Encoding.Unicode), while Decrypt hashes its UTF-8
        // bytes; each side must keep its own encoding.
        var encrypted = rsa.Encrypt(Encoding.Unicode.GetBytes(aesKey), RSAEncryptionPadding.Pkcs1);
        Send(Tags.AESKeyRequest, w => w.Write(encrypted));
        return aesKey;
    }

    /// <summary>Reads an encrypted request as the server would: IV, then AES-256-CBC with the SHA-256 of the key.</summary>
    public static Dictionary<string, string> Decrypt(ReceivedMessage message, string aesKey)
    {
        // The first 16 bytes are the IV and the rest is ciphertext; data under 16 bytes throws on
        // the range. The 32-byte SHA-256 hash makes the key AES-256.
        var data = message.GetReader().ReadBytes();
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(aesKey));
        var plain = aes.DecryptCbc(data[16..], data[..16], PaddingMode.PKCS7);
        // The plaintext must be a JSON object whose values are all strings.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(plain);
    }

    public void Dispose()
    {
        Engine.Reset();
        Server.Dispose();
    }
}
