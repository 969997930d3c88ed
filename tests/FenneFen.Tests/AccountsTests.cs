/*
 * Drives the start screen's AccountsManager against an in-process server through the Game harness.
 * Each test fills the form fields, calls the manager's button handler and reads what the server
 * received. It then plays server replies back with game.Send and checks which tabs and pop-ups are
 * shown. Tests that send credentials call ExchangeKeys first, since without a key the manager
 * refuses to log in; the others only wait for the connection. The later tests cover the connection
 * itself: reconnecting from the start screen, dropping in Town, logging out and idling.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkRift;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountsTests
{
    /// <summary>
    /// Opens the start screen and waits until the client is connected, with no key exchange, so
    /// only messages sent in plain text are read after it.
    /// </summary>
    static AccountsManager Ready(Game game)
    {
        var a = game.StartScreen();
        Assert.True(game.Until(() => game.Client.ConnectionState == ConnectionState.Connected));
        return a;
    }

    /// <summary>
    /// A stand-alone field for the handlers that take the typed value as an InputField argument
    /// instead of reading a form field.
    /// </summary>
    static InputField Typed(string text)
    {
        var field = Game.Make<InputField>("Typed");
        field.text = text;
        return field;
    }

    /// <summary>
    /// The pop-up's text while it is shown and null while it is hidden, so asserting null proves
    /// that no error came up.
    /// </summary>
    static string Popup(AccountsManager a) =>
        a.IncorectCredentialsPopUp.gameObject.activeSelf ? a.IncorectCredentialsPopUp.GetComponentInChildren<Text>(true).text : null;

    /// <summary>
    /// The server side of a successful login. It waits until the Login message arrives, then
    /// answers LoginSuccess with "Success" and the given reason: an empty reason is a plain login,
    /// "Player Missing" is a login without a character.
    /// </summary>
    static void LogIn(Game game, AccountsManager a, string reason)
    {
        a.Login();
        Assert.NotNull(game.Server.WaitFor(Tags.Login));
        game.Send(Tags.LoginSuccess, w => { w.Write("Success"); w.Write(reason); });
    }

    [Fact]
    public void CreateAccountSendsEncryptedCredentialsOnlyForMatchingPasswords()
    {
        using var game = new Game();
        var a = game.StartScreen();
        var key = game.ExchangeKeys();
        a.ConfirmEmailTab.SetActive(false);
        a.Email.text = "new@example.com";
        a.Password.text = "pw1";
        a.Password2.text = "pw2";
        // Password and Password2 differ, so only the pop-up changes; the Assert.Single below
        // proves this attempt sent nothing.
        a.CreateAccount();
        Assert.Equal("Password Invalid!", a.CreateAccountFailedPopUp.text);

        a.Password2.text = "pw1";
        a.CreateAccount();
        // The request is encrypted with the exchanged key; decrypting it gives a map with email
        // and password entries.
        var sent = Game.Decrypt(game.Expect(Tags.CreateAccount), key);
        Assert.Equal(("new@example.com", "pw1"), (sent["email"], sent["password"]));
        Assert.Single(game.Server.Received, r => r.Tag == Tags.CreateAccount);

        // A failure reply's text is shown as sent in the create-account pop-up.
        game.Send(Tags.CreateAccountFailed, w => w.Write("Email already in use"));
        Assert.Equal("Email already in use", a.CreateAccountFailedPopUp.text);
        Assert.True(a.CreateAccountFailedPopUp.gameObject.activeSelf);
        game.Send(Tags.CreateAccountSuccess, w => w.Write("Created"));
        Assert.True(a.ConfirmEmailTab.activeSelf);
        Assert.False(a.CreateAccountTab.activeSelf);
    }

    [Fact]
    public void ConfirmEmailSendsEmailAndCodeResendsCodeAndSuccessOpensLogin()
    {
        using var game = new Game();
        var a = Ready(game);
        a.Email.text = "new@example.com";
        // Both handlers send plain strings: ConfirmEmail sends the e-mail and then the code, and
        // the resend request sends only the e-mail from its argument.
        a.ConfirmEmail(Typed("123456"));
        a.RequestNewEmailConfirmationCode(Typed("new@example.com"));
        var r = game.Server.WaitFor(Tags.ConfirmEmail).GetReader();
        Assert.Equal(("new@example.com", "123456"), (r.ReadString(), r.ReadString()));
        Assert.Equal("new@example.com", game.Server.WaitFor(Tags.RequestNewEmailConfirmationCode).GetReader().ReadString());

        // Sent here by a login failure: the create-account e-mail is empty, the login one is used.
        a.Email.text = "";
        a.Email1.text = "login@example.com";
        a.ConfirmEmail(Typed("654321"));
        Assert.Equal("login@example.com", game.Server.WaitFor(Tags.ConfirmEmail).GetReader().ReadString());

        // Hidden first, so the assert shows that the success reply reopened it.
        a.LoginScreen.SetActive(false);
        game.Send(Tags.ConfirmEmailSuccess, w => w.Write("Confirmed"));
        Assert.True(a.LoginScreen.activeSelf);
        Assert.False(a.ConfirmEmailTab.activeSelf);
    }

    [Fact]
    public void LoginRepliesShowTheirScreens()
    {
        using var game = new Game();
        var a = game.StartScreen();
        game.ExchangeKeys();
        a.Email1.text = "p@example.com";
        a.Password1.text = "secret";
        // One failed login round: the reply's reason decides the pop-up text, which Popup reads
        // back. "Invalid Credentials" is rewritten, and other reasons show as sent.
        string Failed(string reason)
        {
            a.Login();
            Assert.NotNull(game.Server.WaitFor(Tags.Login));
            game.Send(Tags.LoginFailed, w => w.Write(reason));
            return Popup(a);
        }
        Assert.Equal("Incorrect Email or Password!", Failed("Invalid Credentials"));
        Assert.Equal("Account banned", Failed("Account banned"));
        a.ConfirmEmailTab.SetActive(false);
        // An unconfirmed e-mail leaves the login screen for the confirmation tab.
        Failed("Email not confirmed");
        Assert.True(a.ConfirmEmailTab.activeSelf);
        Assert.False(a.LoginScreen.activeSelf);

        a.LoginScreen.SetActive(true);
        a.ServerSelector.SetActive(false);
        // An empty reason is an ordinary success: the server selector shows, the login screen
        // hides and the earlier error pop-up is closed.
        LogIn(game, a, "");
        Assert.False(a.LoginScreen.activeSelf);
        Assert.True(a.ServerSelector.activeSelf);
        Assert.Null(Popup(a));

        // No character yet: character creation and the rig (child 1 of "Network") open instead.
        var rig = new GameObject("Rig");
        rig.transform.SetParent(a.transform);
        rig.transform.SetSiblingIndex(1);
        rig.SetActive(false);
        a.ServerSelector.SetActive(false);
        a.CreateCharacterTab.SetActive(false);
        LogIn(game, a, "Player Missing");
        Assert.True(a.CreateCharacterTab.activeSelf && rig.activeSelf);
        Assert.False(a.ServerSelector.activeSelf);
    }

    [Fact]
    public void LoginWithoutKeyShowsInternalErrorAndAsksForKey()
    {
        using var game = new Game();
        var a = Ready(game); // connected before the automatic key request (0.75 s)
        a.Login();
        // With no AES key yet, Login only shows the internal-error pop-up and asks for a key; the
        // DoesNotContain below checks that the credentials were never sent.
        Assert.Equal("Internal Error. Try Again.", Popup(a));
        Assert.NotNull(game.Server.WaitFor(Tags.AESKeyRequest, 1000));
        Assert.DoesNotContain(game.Server.Received, r => r.Tag == Tags.Login);
    }

    /// <summary>
    /// Starts a new Game, then points PlayerPrefs at the earlier run's file through
    /// FENNEFEN_PLAYERPREFS and reloads them, so StartScreen sees what the last session stored.
    /// </summary>
    static Game Restart(string prefs)
    {
        var game = new Game();
        Environment.SetEnvironmentVariable("FENNEFEN_PLAYERPREFS", prefs);
        PlayerPrefs.Reload();
        return game;
    }

    [Fact]
    public void RememberMeRestoresTheEmailAtTheNextStartAndOffForgetsIt()
    {
        string prefs;
        using (var game = new Game())
        {
            prefs = PlayerPrefs.FilePath;
            var a = game.StartScreen();
            game.ExchangeKeys();
            a.Email1.text = "p@example.com";
            a.Password1.text = "secret";
            // Logging in with Remember Me on leaves the e-mail and the toggle for the next start.
            a.RememberMe.isOn = true;
            LogIn(game, a, "");
        }
        using (var game = Restart(prefs))
        {
            var a = game.StartScreen();
            Assert.Equal("p@example.com", a.Email1.text);
            Assert.True(a.RememberMe.isOn);
            game.ExchangeKeys();
            a.Password1.text = "secret";
            // Turning it off before this login clears what was stored, as the third start shows.
            a.RememberMe.isOn = false;
            LogIn(game, a, "");
        }
        using (var game = Restart(prefs))
        {
            var a = game.StartScreen();
            Assert.Equal("", a.Email1.text);
            Assert.False(a.RememberMe.isOn);
        }
    }

    [Fact]
    public void PasswordResetRequestsCodeAndSendsOnlyMatchingPasswords()
    {
        using var game = new Game();
        var a = Ready(game);
        // The code request carries only the e-mail, in plain text.
        a.RequestPasswordResetCode(Typed("p@example.com"));
        Assert.Equal("p@example.com", game.Server.WaitFor(Tags.RequestPasswordResetCode).GetReader().ReadString());

        a.Email2.text = "p@example.com";
        a.Newpass.text = "new1";
        a.Newpass2.text = "new2";
        a.PasswordNotMatchPopup2.SetActive(false);
        var code = Typed("777");
        // The new passwords differ, so only the mismatch pop-up shows; the Assert.Single below
        // proves nothing was sent.
        a.RequestPasswordReset(code);
        Assert.True(a.PasswordNotMatchPopup2.activeSelf);
        a.Newpass2.text = "new1";
        a.RequestPasswordReset(code);
        // The reset message holds the e-mail, the code and the new password, in that order.
        var r = game.Server.WaitFor(Tags.PasswordReset).GetReader();
        Assert.Equal(("p@example.com", "777", "new1"), (r.ReadString(), r.ReadString(), r.ReadString()));
        Assert.Single(game.Server.Received, m => m.Tag == Tags.PasswordReset);
        Assert.False(a.PasswordNotMatchPopup2.activeSelf);

        game.Send(Tags.PasswordResetFailed, w => w.Write("Code invalid"));
        Assert.Equal("Code invalid", a.CodeInvalidPopUp.text);
        // Hidden first, so the assert shows that the success reply reopened the login screen.
        a.LoginScreen.SetActive(false);
        game.Send(Tags.PasswordResetSuccess);
        Assert.False(a.ResetPasswordTab.activeSelf);
        Assert.True(a.LoginScreen.activeSelf);
    }

    [Fact]
    public void StartScreenReconnectsFiveTimesThenShowsFailScreen()
    {
        using var game = new Game();
        var a = Ready(game);
        // After each drop the client comes back under the next client ID, 1 to 5, and the fail
        // screen stays hidden.
        for (int i = 1; i <= 5; i++)
        {
            game.Server.Drop(game.Client.ID);
            Assert.True(game.Until(() => game.Server.Clients.Contains((ushort)i)));
            game.Frames(1);
            Assert.False(a.FailToConnectScreen.activeSelf);
        }
        // The sixth drop goes past the five retries, so the fail screen shows. After a further
        // Until that can only time out, the server still has no client, so no later attempt was
        // made.
        game.Server.Drop(game.Client.ID);
        Assert.True(game.Until(() => a.FailToConnectScreen.activeSelf));
        game.Until(() => false, 30);
        Assert.Empty(game.Server.Clients);
    }

    /// <summary>
    /// Connects on the start screen, loads Town and runs one frame. The disconnect screen is hidden
    /// so that a later activeSelf shows the drop opened it.
    /// </summary>
    static AccountsManager InTown(Game game)
    {
        var a = Ready(game);
        SceneManager.LoadScene("Town");
        game.Frames(1);
        a.DisconnectScreen.SetActive(false);
        return a;
    }

    [Fact]
    public void InGameDropShowsDisconnectScreenWithoutReconnecting()
    {
        using var game = new Game("StartScreen", "Town");
        var a = InTown(game);
        game.Server.Drop(game.Client.ID);
        Assert.True(game.Until(() => a.DisconnectScreen.activeSelf));
        game.Until(() => false, 30);
        Assert.Empty(game.Server.Clients);
    }

    [Fact]
    public void LogOutDisconnects()
    {
        using var game = new Game("StartScreen", "Town");
        var a = InTown(game);
        // LogOut ends the connection on both sides: the server loses its only client and the
        // client reports Disconnected.
        a.LogOut();
        Assert.True(game.Until(() => game.Server.Clients.Length == 0));
        Assert.Equal(ConnectionState.Disconnected, game.Client.ConnectionState);
    }

    [Fact]
    public void IdleDisconnectsAfterTenMinutesInTotal()
    {
        using var game = new Game("StartScreen", "Town");
        var a = InTown(game);
        // LastInput is private, so the test backdates it through reflection instead of waiting.
        var lastInput = typeof(AccountsManager).GetField("LastInput", BindingFlags.NonPublic | BindingFlags.Instance);
        // Nine minutes without input: two frames later the client is still connected.
        lastInput.SetValue(a, DateTime.Now.AddMinutes(-9));
        game.Frames(2);
        Assert.Equal(ConnectionState.Connected, game.Client.ConnectionState);
        // Sixty-five minutes without input: one frame is enough to disconnect and show the
        // disconnect screen.
        lastInput.SetValue(a, DateTime.Now.AddMinutes(-65));
        game.Frames(1);
        Assert.Equal(ConnectionState.Disconnected, game.Client.ConnectionState);
        Assert.True(a.DisconnectScreen.activeSelf);
    }
}
