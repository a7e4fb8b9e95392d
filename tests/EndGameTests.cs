/*
 * Plays games to their end and checks the end page's texts, the music and the page shown
 * afterwards, the quit that follows a refused licence, and the reading of an RSA public key. Text
 * reads the UI text on a named object, and Line reads the string at a table index, so expected
 * texts follow the current language. Der builds DER tag-length-value blocks, which the last test
 * nests into a Base64 key for the game's RSA.SimpleParseASN1, read back through reflection.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndGameTests
{
    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    static string Line(int index) { return CPLocalization.Locale.GetText(index); }

    [Fact]
    public void ADefeatedPlayerSeesTheEndPageAndGoesBackToTheMenu()
    {
        Play.NewGame("", 3);
        Game.Manager.planets[0].SendMessage("ChangeOwner", 1);
        // After planet 0 goes to faction 1, Finish is still false at 4.9 s and true by 5.4 s.
        Play.Do("wait 4.9");
        Assert.False(Game.Manager.Finish);
        Play.Do("wait 0.5");
        Assert.True(Game.Manager.Finish);
        Assert.False(Game.Manager.InProgress);
        Assert.Equal(Line(97), Text("Result"));
        Assert.Equal(Line(57), Text("FactionName"));
        // The expected time is built as 00:00:0 followed by whole seconds, so it only matches
        // while timePlayed is under 10; 7.8 seconds, for example, gives 00:00:07.
        Assert.Equal("00:00:0" + (int)Game.Manager.timePlayed, Text("TimePlayed"));
        Assert.Equal("Corvettes: 0", Text("Corvettes"));
        Assert.Equal("defeat", Game.Manager.GetComponent<AudioControl>().paused.audioMixer.current.name);
        Play.Do("wait 0.5");
        // Half a second later page 5 is fully shown; CloseEnd then shows page 0 and leaves the
        // game paused.
        Assert.Equal(1, Game.Manager.pageControl.pages[5].alpha);
        Play.Do("CloseEnd onClick\nwait 0.5");
        Assert.Equal(1, Game.Manager.pageControl.pages[0].alpha);
        Assert.True(Game.Manager.Pause);
    }

    [Fact]
    public void TakingEveryOtherWorldWinsWithTheScoreAndShipsBuilt()
    {
        Play.NewGame("FactionSlider value 2", 12);
        // Every planet goes to faction 2 and every other faction's ships are destroyed.
        foreach (Planet p in Game.Manager.planets.Where(p => p.factionId != 2)) p.SendMessage("ChangeOwner", 2);
        foreach (Faction f in Game.Manager.factions.Where(f => f.factionId != 2))
            foreach (Ship s in f.ships.ToArray()) UnityEngine.Object.Destroy(s.gameObject);
        Play.Do("wait 11");
        Assert.True(Game.Manager.Finish);
        Assert.Equal(Line(96), Text("Result"));
        Assert.Equal(Line(59), Text("FactionName"));
        FactionValue h = Game.Manager.factions[2].history;
        // The format gives thousands separators and no decimals; 12345 becomes 12,345 under an
        // English culture.
        Assert.Equal(h.scores.ToString("#,##0"), Text("Score"));
        Assert.Equal("Corvettes: " + h.builtShipsCount[0], Text("Corvettes"));
        Assert.Equal("victory", Game.Manager.GetComponent<AudioControl>().paused.audioMixer.current.name);
    }

    [Fact]
    public void TheRefusedLicenceQuitsThreeSecondsAfterTheEndPage()
    {
        Play.NewGame("", 3);
        Assert.False(Engine.QuitRequested);
        Game.Manager.planets[0].SendMessage("ChangeOwner", 1);
        Play.Do("wait 5.1");
        Assert.True(Game.Manager.Finish);
        // The licensing stub answers every check with NotLicensed. After 7.9 s of waiting in total
        // no quit has been requested yet, but by 8.2 s one has.
        Play.Do("wait 2.8");
        Assert.False(Engine.QuitRequested);
        Play.Do("wait 0.3");
        Assert.True(Engine.QuitRequested);
    }

    static byte[] Der(byte tag, params byte[][] parts)
    {
        byte[] body = parts.SelectMany(p => p).ToArray();
        // Bodies under 128 bytes get the short length form, longer ones the two-byte long form,
        // which covers up to 65535 bytes; a 129-byte body gets 0x82 0x00 0x81.
        byte[] length = body.Length < 128 ? new[] { (byte)body.Length } : new byte[] { 0x82, (byte)(body.Length >> 8), (byte)body.Length };
        return new[] { tag }.Concat(length).Concat(body).ToArray();
    }

    [Fact]
    public void TheAppsPublicKeyIsReadIntoModulusAndExponent()
    {
        RSAParameters key = new RSACryptoServiceProvider(1024).ExportParameters(false);
        // The leading zero byte keeps the INTEGER positive, because the top bit of a 1024-bit
        // modulus is set. The parser is expected to return the modulus with that byte, 129 bytes
        // in all.
        byte[] modulus = new byte[] { 0 }.Concat(key.Modulus).ToArray();
        byte[] rsaKey = Der(0x30, Der(0x02, modulus), Der(0x02, key.Exponent));
        byte[] algorithm = Der(0x30, Der(0x06, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01 }), Der(0x05));
        // The nesting is sequence { sequence { algorithm id, null }, bit string { zero unused
        // bits, sequence { modulus, exponent } } }.
        string publicKey = Convert.ToBase64String(Der(0x30, algorithm, Der(0x03, new byte[] { 0 }, rsaKey)));
        // Invoke writes the method's out values back into args, so slots 1 and 2 hold the parsed
        // modulus and exponent afterwards.
        object[] args = { publicKey, null, null };
        typeof(Game).Assembly.GetType("RSA").GetMethod("SimpleParseASN1").Invoke(null, args);
        Assert.Equal(modulus, (byte[])args[1]);
        Assert.Equal(key.Exponent, (byte[])args[2]);
    }
}
