/*
 * Checks that logging in from the start screen sends a Login message carrying the typed email and
 * password, plus MAJOR set to 1.
 */
using FenneFen.Shared;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartConnectsExchangesKeysAndLogsInWithThatKey()
    {
        using var game = new Game();
        var accounts = game.StartScreen();
        var key = game.ExchangeKeys("key-from-server");

        accounts.Email1.text = "player@example.com";
        accounts.Password1.text = "secret";
        accounts.Login();

        // Decrypting with the key returned by ExchangeKeys ties the sent message to that key.
        var login = Game.Decrypt(game.Expect(Tags.Login), key);
        Assert.Equal("player@example.com", login["Email"]);
        Assert.Equal("secret", login["Password"]);
        Assert.Equal("1", login["MAJOR"]);
    }
}
