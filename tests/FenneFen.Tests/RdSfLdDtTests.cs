// Republic Defender, Starfighter, Lightsaber Duels and Daily Trivia played from their start to the score report.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using FenneFen.Core;
using FenneFen.Minigames.DailyTrivia;
using FenneFen.Minigames.LightsaberDuels;
using FenneFen.Minigames.RepublicDefender;
using FenneFen.Minigames.Shared;
using FenneFen.Minigames.Starfighter;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.KeyCode;
using static Xunit.Assert;
using static UnityEngine.Engine;
using static FenneFen.Minigames.Starfighter.SFPowerUp.SFPowerUpType;
using Object = UnityEngine.Object;
using Enemies = FenneFen.Minigames.RepublicDefender.RDManager.Enemies;

public class RdSfLdDtTests
{
    /// <summary>
    /// Starts a game at its start screen and consumes the AESKeyRequest message, so each online
    /// test begins with that handshake already taken off the queue.
    /// </summary>
    static Game Online() { var g = new Game(); g.StartScreen(); g.Expect(Tags.AESKeyRequest); return g; }
    /// <summary>
    /// `if (p)` uses Unity's object truth test, so a null parent leaves the object at the root.
    /// SetParent with false keeps the local transform values under the new parent. The active state
    /// is applied last.
    /// </summary>
    static GameObject Go(string n, Transform p = null, bool on = true) { var g = new GameObject(n); if (p) g.transform.SetParent(p, false); g.SetActive(on); return g; }
    static GameObject Obj(string n, Transform p, params Type[] cs) => Obj(Go(n, p), cs);
    /// <summary>
    /// Adds each component type in the order given and returns the same object, so a caller can
    /// chain on it.
    /// </summary>
    static GameObject Obj(GameObject g, params Type[] cs) { foreach (var c in cs) g.AddComponent(c); return g; }
    static T Add<T>(string n, Transform p = null) where T : Component => Game.Make<T>(n, p);
    /// <summary>
    /// Disables the behaviour and returns it, so it can be created and switched off in one
    /// expression.
    /// </summary>
    static T Off<T>(T b) where T : Behaviour { b.enabled = false; return b; }
    static void Hide(params GameObject[] gs) { foreach (var g in gs) g.SetActive(false); }
    /// <summary>
    /// Writes the field as the current time minus s seconds. For example, Ago(site, "LastPurchase",
    /// 4) makes the site read its last purchase as four seconds ago, which gets past any cooldown
    /// shorter than that.
    /// </summary>
    static void Ago(object o, string f, double s) => Rooms.Set(o, f, DateTime.Now.AddSeconds(-s)); // wall-clock time passing
    /// <summary>
    /// Steps a frame after the press and again after the release, so the key-down and the key-up
    /// are each seen in a frame of their own.
    /// </summary>
    static void Key(KeyCode k) { Input.Press(k); Step(); Input.Release(k); Step(); }
    /// <summary>
    /// Goes through the Button's own pointer-click handler with a fresh event on the current
    /// EventSystem, rather than invoking onClick directly.
    /// </summary>
    static void Click(Component b) => b.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
    static Button Btn(string n, Transform p, UnityAction a) { var b = Add<Button>(n, p); b.onClick.AddListener(a); return b; }
    /// <summary>
    /// Checks the condition before every frame and stops at the frame limit without failing. The
    /// caller must assert the outcome afterwards.
    /// </summary>
    static void StepUntil(Func<bool> done, int frames = 2000) { for (int i = 0; i < frames && !done(); i++) Step(); }
    /// <summary>
    /// The score display gets an empty Digit array, so it has no digit objects to drive.
    /// </summary>
    static ScoreDisplay Score(Transform p) { var s = Add<ScoreDisplay>("Score", p); s.digits = new Digit[0]; return s; }
    /// <summary>
    /// Takes the next expected message with this tag and reads a single Int32 from it.
    /// </summary>
    static int Int(Game g, ushort tag) => g.Expect(tag).GetReader().ReadInt32();
    /// <summary>
    /// Reads the score as an Int32 and then the level name as a string, and compares both at once
    /// as a tuple.
    /// </summary>
    static void Sent(Game g, ushort tag, int score, string level) { var r = g.Expect(tag).GetReader(); Equal((score, level), (r.ReadInt32(), r.ReadString())); }

    // As the editor leaves a component: each unset engine reference (or array) gets a child holding it.
    static void Wire(Component c, params string[] skip)
    {
        // Only public instance fields declared on the component's own type are considered, so
        // inherited fields are never filled here.
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            // For an array field, e is its element type; otherwise e is the field type itself.
            Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
            var v = f.GetValue(c);
            // A field is skipped when it already holds a value, when its type is not a
            // UnityEngine.Object, or when it is named in skip. A non-null empty array still counts
            // as unset and gets filled.
            if ((v != null && !(v is Array a && a.Length == 0)) || !typeof(Object).IsAssignableFrom(e) || skip.Contains(f.Name)) continue;
            // Creates a child named after the field and hands back the GameObject, its Transform,
            // or a newly added component of type e. Other Object types, such as sprites or
            // materials, give null.
            object one = e == typeof(GameObject) ? Go(f.Name, c.transform) : e == typeof(Transform) ? Go(f.Name, c.transform).transform
                : typeof(Component).IsAssignableFrom(e) ? Go(f.Name, c.transform).AddComponent(e) : null;
            // A plain field is assigned only when something was created, so an uncreatable
            // reference stays null.
            if (!t.IsArray) { if (one != null) f.SetValue(c, one); continue; }
            // An array field always becomes a one-element array. For element types that cannot be
            // created, that single element is null.
            var arr = Array.CreateInstance(e, 1);
            arr.SetValue(one, 0); f.SetValue(c, arr);
        }
    }


    /// <summary>
    /// Plays five trivia rounds using the shipped question file. The first round adds a wrong
    /// click, and the test checks the credits shown and the score sent.
    /// </summary>
    [Fact]
    public void DailyTrivia_FiveQuestionsFromTheShippedFile_ScoreCreditsAndReport()
    {
        using var game = Online();
        // questions.json is read from the test output directory, and the same text is given to the
        // manager, so the answer key and the game use identical data.
        var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "questions.json"));
        // Maps each question's text to its correct answer. Two questions with the same text would
        // make ToDictionary throw.
        var key = JsonDocument.Parse(json).RootElement.GetProperty("questions").EnumerateArray()
            .ToDictionary(q => q.GetProperty("question").GetString(), q => q.GetProperty("correctAnswer").GetString());
        DailyTriviaManager m = null;
        Build(() =>
        {
            m = Add<DailyTriviaManager>("Trivia");
            (m.questionsAsJson, m.answers) = (new TextAsset(json), Enumerable.Range(0, 4).Select(i => Add<DTAnswer>("Answer" + i, m.transform)).ToArray());
            foreach (var a in m.answers)
            {
                (a.gameManager, a.onFadedIn, a.fadeInAnimator) = (m, new UnityEvent(), a.gameObject.AddComponent<Animator>());
                a.gameObject.AddComponent<Button>().onClick.AddListener(a.OnAnswer);
                Wire(a);
            }
            // Chains the fades: answer i's onFadedIn starts the fade of answer i+1, and the fourth
            // calls questionsFadedIn. The question therefore goes live only after all four have
            // faded in.
            for (int i = 0; i < 4; i++) m.answers[i].onFadedIn.AddListener(i < 3 ? m.answers[i + 1].fadeIn : m.questionsFadedIn);
            Wire(m);
            Hide(m.endScreenUI);
        });
        for (int round = 1; round <= 5; round++)
        {
            Step();
            // Each round opens showing its number out of five and a timer of 30.
            Equal((round + "/5", "30"), (m.roundText.text, m.timerText.text));
            foreach (var a in m.answers) // each fade's end event starts the next fade; the last opens the question
            { True(a.fadeInAnimator.GetCurrentAnimatorStateInfo(0).IsName("FadeIn")); Call(a, "onFadeinAnimationComplete"); }
            // The correct answer is found by matching the button text against the file's answer
            // for the question currently displayed.
            var right = m.answers.First(a => a.answerText.text == key[m.questionText.text]);
            if (round == 1)
            {
                var wrong = m.answers.First(a => a != right);
                Click(wrong); Click(wrong); // a second click on the same wrong answer costs nothing more
                // After the wrong click and two seconds of play, the preview score reads 75 and
                // the timer 28.
                Run(2f, 0.25f);
                Equal(("75", "28", true), (m.previewScoreText.text, m.timerText.text, wrong.incorrect.activeSelf));
            }
            Click(right);
            True(right.correct.activeSelf);
            // Steps for at most 400 frames until the manager stops ticking, so the round's
            // remaining time has been added before the next round starts.
            StepUntil(() => !m.isTicking, 400); // the remaining seconds count into the score
        }
        True(m.endScreenUI.activeSelf);
        // Round one gives 75 + 28 = 103 and the other four give 4 × 130 = 520, so the total is 103
        // + 520 = 623.
        Equal(("623", "623"), (m.endScreenCredits.text, m.notificationCredits.text)); // 75 + 28, then 4 x (100 + 30)
        // The same 623 goes to the server under the DailyTrivia tag.
        Equal(623, Int(game, Tags.DailyTrivia));
    }

    // The duel scene, entered from the world (the Network object with its UI and start-screen character).
    static LDMaster Duel(Game game, bool online)
    {
        // Sets up the world, then fills AccountsManager's appearance strings as a logged-in player
        // would have them.
        Rooms.World(game);
        (AccountsManager.PlayerSpecies, AccountsManager.PlayerHair, AccountsManager.PlayerFacialHair) = ("0[0]", "0[#FF0000FF]", "null"); // logged in
        // Registers weapon IDs 30 and 2, keyed by ID. Each material is named after its weapon,
        // which is what Dressed reads back.
        foreach (var (id, n) in new[] { (30, "Lightsaber Blue"), (2, "Training Saber") })
            AssetManager.WeaponItems[id] = new AssetManager.WeaponDictionary { ID = id, Weapon = new Mesh(), WeaponMaterial = new Material(default(Shader)) { name = n } };
        LDMaster.GamePaused = true; // as a fresh start has it
        LDMaster m = null;
        Build(() =>
        {
            // Each sequence is three keys long and EnemyWaitTime is 5000. The lose test relies on
            // the 5000 by backdating LastAttack six seconds.
            m = Add<LDMaster>("LD");
            (m.tag, m.OnlineMode, m.EnemyWaitTime, m.SequenceLength) = ("LDScript", online, 5000, 3);
            (m.Player1, m.Player2) = (Rooms.Character("Player", null).gameObject, Rooms.Character("Network Player", null).gameObject);
            // Only offline mode gets an AI duellist animator here. Online, EnemyAnimator is left
            // unset by this builder because Wire skips it.
            if (!online) m.EnemyAnimator = Add<Animator>("AI Duellist");
            var prefabs = Go("Prefabs", null, false).transform;
            // Each arrow is a root named after its KeyCode, holding a Box image that holds an Icon
            // image. parent.parent climbs from the Icon back to that root.
            GameObject[] Arrows() => new[] { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" }
                .Select(n => Add<Image>("Icon", Add<Image>("Box", Go(n, prefabs).transform).transform).transform.parent.parent.gameObject).ToArray();
            (m.SequencePrefabs, m.ComboUIElements) = (Arrows(), Arrows());
            // Three enemy progress images are created under the duel object.
            m.EnemyProgressUI = Enumerable.Range(0, 3).Select(i => Add<Image>("Progress", m.transform).gameObject).ToArray();
            (m.RoundWonImage, m.GameWonImage) = (Sprite.Create(null, default, default), Sprite.Create(null, default, default));
            Wire(m, "PlayerAnimator", "EnemyAnimator");
            Hide(m.GameWonScreen, m.GameLostScreen, m.EndGameUI);
        });
        // One frame is stepped before the duel is handed back to the test.
        Step();
        return m;
    }

    /// <summary>
    /// The id chooses whose character the reply dresses: ClientId dresses the player, and any other
    /// id, such as 77, dresses the opponent. The gear list is comma-separated slot IDs.
    /// </summary>
    static void Dress(Game game, ushort id, string name, string gear = "10,null,null,null,30,null") => // armour, a lightsaber in slot 4
        game.Send(Tags.RequestPlayerInfo, w => { w.Write(id); w.Write(Rooms.Look); w.Write(gear); w.Write(name); });

    // The attack animation ends in the state carrying LDAnimInterface.
    static void Ready() { ScriptableObject.CreateInstance<LDAnimInterface>().OnStateEnter(null, default, 0); Step(); }
    /// <summary>
    /// Takes the name of the i-th sequence icon up to any '(', so "UpArrow(Clone)" parses as
    /// KeyCode.UpArrow.
    /// </summary>
    static KeyCode Shown(LDMaster m, int i) => Enum.Parse<KeyCode>(m.SequenceUI.transform.GetChild(i).name.Split('(')[0]);
    /// <summary>
    /// Returns the MaleGear animator and the weapon material's name, so one comparison checks both
    /// the animation and the weapon.
    /// </summary>
    static (Animator, string) Dressed(GameObject p) { var c = p.GetComponent<CharacterManager>(); return (c.MaleGear.GetComponent<Animator>(), c.WeaponScript.GetComponent<Weapons>().WeaponRenderer.sharedMaterial.name); }
    /// <summary>
    /// Lists every message the server received with the given tag, in order of arrival.
    /// </summary>
    static DarkRift.Server.ReceivedMessage[] Got(Game g, ushort tag) => g.Server.Received.Where(r => r.Tag == tag).ToArray();

    /// <summary>
    /// Wins an offline duel against the AI, with one deliberate miss, and checks the end screen
    /// figures and the score sent.
    /// </summary>
    [Fact]
    public void LightsaberDuels_OfflineWinTwoRoundsAgainstTheAI_EndScreenAndScoreSent()
    {
        using var game = new Game(Rooms.Scenes);
        var m = Duel(game, false);
        // The first RequestPlayerInfo message sent carries a leading boolean of false.
        False(game.Expect(Tags.RequestPlayerInfo).GetReader().ReadBoolean());
        Dress(game, game.ClientId, "Rex");
        // Dressing the client id gives Player1 the player animator and the Lightsaber Blue
        // material, and puts the name on both the HUD and the intro.
        Equal(((m.PlayerAnimator, "Lightsaber Blue"), "Rex", "Rex"), (Dressed(m.Player1), m.PlayerName.text, m.IntroPlayerNames[0].text));
        m.AllowGameToStart(); // end of the intro timeline
        Key(KeyCode.Space);
        False(m.StartingText.activeSelf);
        // Presses an arrow different from the first one shown, so exactly one key is wrong.
        Key(Shown(m, 0) == UpArrow ? DownArrow : UpArrow); // one miss
        // Twenty full sequences of three correct keys each are enough to win two rounds of ten.
        for (int exchange = 1; exchange <= 20; exchange++)
        {
            for (int i = 0; i < 3; i++) Key(Shown(m, i));
            // A completed sequence pauses the game and sets the player animator's Win flag until
            // Ready finishes the attack.
            True(LDMaster.GamePaused && m.PlayerAnimator.GetBool("Win"));
            Run(3f); // the attack plays; after a combo of five the combo round's arrow shows
            if (exchange == 5) Equal(1, m.ComboUI.childCount);
            Ready();
            // After the tenth exchange the round counter reads ROUND 2.
            if (exchange == 10) Equal("ROUND 2", m.RoundsText.text);
        }
        True(m.GameWonScreen.activeSelf && m.PlayerRoundsWonUI.sprite == m.GameWonImage);
        int score = int.Parse(m.totalScoreText[0].text);
        // 61 / 62 = 0.98387, shown as 98.39. The streak of 60 is every sequence key pressed after
        // the miss. The credits shown equal the total score divided by 82 in integer division.
        Equal(("98.39", "60", (score / 82).ToString()), (m.accuracyValueText[0].text, m.longestWinStreakText[0].text, m.CreditEndScreenText[0].text)); // 61 of 62 keys right
        // The score sent equals the one shown, together with the level name LD1.
        Sent(game, Tags.LDScore, score, "LD1");
    }

    [Fact]
    public void LightsaberDuels_OfflineLoseTwoRoundsToTheAI_CreditsShownAreThoseSent()
    {
        using var game = new Game(Rooms.Scenes);
        var m = Duel(game, false);
        Dress(game, game.ClientId, "Rex");
        m.AllowGameToStart();
        Key(KeyCode.Space);
        // Backdates startTime so that the game's elapsed time counts a hundred seconds.
        Ago(m, "startTime", 100); // a hundred seconds in
        // Loops at most 400 times until the lose screen shows.
        for (int i = 0; i < 400 && !m.GameLostScreen.activeSelf; i++)
        {
            // Resetting LastAttack every frame keeps it six seconds in the past, beyond the 5000
            // of EnemyWaitTime, so the AI attacks each time.
            LDMaster.LastAttack = DateTime.Now.AddSeconds(-6); // the AI's five seconds pass with no key pressed
            // While paused, an attack animation is waiting, and Ready ends it. Otherwise a plain
            // frame lets the next AI attack happen.
            if (LDMaster.GamePaused) Ready(); else Step();
        }
        True(m.GameLostScreen.activeSelf);
        // The credits in the LDScore message are positive and match the end screen text exactly.
        int credits = Int(game, Tags.LDScore);
        True(credits > 0);
        Equal(credits.ToString(), m.CreditEndScreenText[0].text);
    }

    [Fact]
    public void LightsaberDuels_OnlineDuelThroughTheServer()
    {
        using var game = new Game(Rooms.Scenes);
        using var lobby = new System.Net.Sockets.TcpClient("127.0.0.1", game.Server.Port); // ID 0 is taken (LDScore reserves it)
        // Waits until the server lists the raw socket as its only client before the game joins.
        game.Until(() => game.Server.Clients.Length == 1);
        var m = Duel(game, true);
        // Online mode asks for duel info and sends UIManager.InstanceID as an Int32.
        Equal(UIManager.InstanceID, Int(game, Tags.RequestLDInfo));
        Dress(game, game.ClientId, "Rex");
        // The opponent's gear has no entry in the weapon slot, yet the assertion below shows it
        // ends up with the Training Saber.
        Dress(game, 77, "Vos", "11,null,null,null,null,null");
        Equal(((m.EnemyAnimator, "Training Saber"), "Vos"), (Dressed(m.Player2), m.OpponentName.text)); // the opponent is dressed and animated
        m.AllowGameToStart();
        Key(KeyCode.Space);
        // Pressing Space online sends an LDConfirm carrying the instance ID.
        Equal(UIManager.InstanceID, Int(game, Tags.LDConfirm));
        Ready();
        Key(UpArrow); // pressed before the server's first sequence arrives
        // A second LDConfirm reaches the server after Ready. Until returns whether the condition
        // held, so True can check it.
        True(game.Until(() => Got(game, Tags.LDConfirm).Length == 2));
        // The server's sequence is a string array of key names followed by a boolean.
        game.Send(Tags.LDSequence, w => { w.Write(new[] { "UpArrow", "LeftArrow" }); w.Write(false); });
        // The second arrow shown comes from the server's sequence, not from a locally generated
        // one.
        Equal(LeftArrow, Shown(m, 1));
        Key(UpArrow); Key(LeftArrow);
        game.Until(() => Got(game, Tags.LDSequence).Length == 2);
        // Each key pressed against the server's sequence is sent as its own LDSequence message,
        // holding an Int32 and then the key name. Only the names are compared here.
        Equal(new[] { "UpArrow", "LeftArrow" }, Got(game, Tags.LDSequence).Select(r => { var x = r.GetReader(); x.ReadInt32(); return x.ReadString(); }));
        // A score message is a ushort client id followed by five Int32 values. Id 77 makes it
        // apply to the opponent.
        game.Send(Tags.LDScore, w => { w.Write((ushort)77); foreach (int v in new[] { 4, 1, 1, 1, 0 }) w.Write(v); }); // the opponent took an exchange
        Ready();
        // After Ready, the opponent's animator shows Win and its score reads 1.
        Equal((true, "1"), (m.EnemyAnimator.GetBool("Win"), m.EnemyScoreUI.text));
        // The same message addressed to our own ClientId ends the match in our favour.
        game.Send(Tags.LDScore, w => { w.Write(game.ClientId); foreach (int v in new[] { 7, 0, 0, 3, 2 }) w.Write(v); }); // we won the match
        Ready();
        True(m.GameWonScreen.activeSelf && m.PlayerRoundsWonUI.sprite == m.GameWonImage);
        Sent(game, Tags.LDScore, int.Parse(m.totalScoreText[0].text), "LD1");
    }

    /// <summary>
    /// Holds the Starfighter scene pieces that the tests and helpers reach into.
    /// </summary>
    sealed class SF { public SFPlayer P; public SFManager M; public SFUIManager UI; public SFInventoryCheck Inv; public Transform Rig, Prefabs; public GameObject Bolt; public Button Next; }
    static SF Starfighter()
    {
        var s = new SF();
        (SFPlayer.MissileCount, SFPlayer.multiplier, SFPlayer.multiplierProgress) = (1, 1, 0); // as a fresh start has them
        Build(() =>
        {
            s.Prefabs = Go("Prefabs", null, false).transform;
            var cam = Add<Camera>("Main Camera");
            (cam.tag, s.Rig) = ("MainCamera", Add<SFFighterMovement>("Rig", cam.transform).transform);
            s.Rig.localPosition = new Vector3(0, 0, 30);
            s.P = Add<SFPlayer>("Player", s.Rig);
            Obj("Model", s.P.transform); Obj("Holder", s.P.transform); Obj(s.P.gameObject, typeof(Animator), typeof(BoxCollider));
            // The player has a single blaster bolt object, with an AudioSource and a
            // ParticleSystem.
            s.P.BlasterBolts = new[] { Obj("Bolt", s.P.transform, typeof(AudioSource), typeof(ParticleSystem)) };
            var missile = Obj("Missile", s.Prefabs, typeof(SFMissile), typeof(Rigidbody), typeof(Animator)).GetComponent<SFMissile>();
            (missile.GetComponent<Rigidbody>().useGravity, missile.movementSpeed, missile.damage, missile.angleChangingSpeed, s.P.Missile) = (false, 100, 15, 5, missile.gameObject);
            Wire(s.P);
            s.M = Add<SFManager>("Manager");
            // The start animator is created disabled, and the click-to-play test checks that it
            // becomes enabled.
            s.M.animatorsForStart = new[] { Off(Add<Animator>("Rail")).gameObject };
            Wire(s.M);
            Hide(s.M.settingsMenu, s.M.AnakinUI);
            s.UI = Add<SFUIManager>("HUD");
            // Each popup prefab has Back as child 0 and Text as child 1, with a Text component.
            // The multiplier check reads GetChild(1).GetChild(1) on that layout.
            GameObject Popup(string n) { var g = Go(n, s.Prefabs); Go("Back", g.transform); Add<Outline>("Text", g.transform).gameObject.AddComponent<Text>(); return g; }
            (s.UI.FloatingWordText, s.UI.FloatingScoreText, s.UI.HitText, s.UI.scoreDisplay) = (Popup("Word"), Popup("Points"), Score(s.UI.transform), Score(s.UI.transform));
            Wire(s.UI);
            Hide(s.UI.EndScreen);
            s.Inv = Add<SFInventoryCheck>("Hangar");
            var ships = new[] { Go("PlayerShips"), Go("Previews") };
            // Ship 0 starts active and ship 1501 starts hidden, both as a player ship and as a
            // preview.
            s.Inv.starfighters = new[] { 0, 1501 }.Select(id => new SFInventoryCheck.Starfighters
                { ID = id, PlayerShip = Go("Ship" + id, ships[0].transform, id == 0), PreviewShip = Go("Preview" + id, ships[1].transform, id == 0) }).ToArray();
            (s.Inv.StarfighterNameText, s.Next) = (Add<Text>("Name", s.Inv.transform), Btn("Next", s.Inv.transform, s.Inv.NextShip));
            var shooter = Add<SFEnemy>("Shooter");
            (shooter.DamageUponAttack, s.Bolt) = (50, Go("Bolt", shooter.transform));
        });
        // One frame is stepped before the scene is handed back.
        Step();
        return s;
    }

    /// <summary>
    /// Places a TIE at z on layer 12 and adds a RaycastHit at distance z for its new collider to
    /// Physics.Hits. Destroying it grants 500.
    /// </summary>
    static SFEnemy Foe(SF s, float z, int health)
    {
        var e = Add<SFEnemy>("TIE");
        (e.transform.position, e.gameObject.layer, e.Health, e.ScoreToGrant, e.DestroyedObject) = (new Vector3(0, 0, z), 12, health, 500, Go("Wreck", s.Prefabs));
        Physics.Hits.Add(new RaycastHit { collider = e.gameObject.AddComponent<BoxCollider>(), distance = z });
        return e;
    }

    /// <summary>
    /// Spawns a pickup of the given type and has the player's collider strike it. The pickup must
    /// then hide itself and show its text effect.
    /// </summary>
    static void Pickup(SF s, SFPowerUp.SFPowerUpType type)
    {
        var p = Add<SFPowerUp>(type.ToString());
        (p.powerUpType, p.PowerUpSound, p.PowerUpAS, p.TxtEffect) = (type, new AudioClip[1], p.gameObject.AddComponent<AudioSource>(), Go("Text", null, false));
        Call(p, "OnCollisionEnter", new Collision { collider = s.P.GetComponent<Collider>() }); // the ship flies into it
        True(!p.gameObject.activeSelf && p.TxtEffect.activeSelf);
    }

    /// <summary>
    /// Plays a Starfighter run in the owned X-Wing through to the win screen and checks the score
    /// sent.
    /// </summary>
    [Fact]
    public void Starfighter_RunInTheOwnedShipToTheWinScreen_ScoreSent()
    {
        using var game = Online();
        var s = Starfighter();
        Equal("Starfighters", game.Expect(Tags.OpenInv).GetReader().ReadString());
        // The server's reply lists owned ship IDs and their names as comma-terminated strings,
        // here only 1501 and X-Wing.
        game.Send(Tags.OpenInv, w => { w.Write("1501,"); w.Write("X-Wing,"); });
        // Next moves from ship 0 to the owned 1501 and shows its name.
        Click(s.Next);
        True(s.Inv.starfighters[1].PlayerShip.activeSelf && s.Inv.starfighters[1].PreviewShip.activeSelf && !s.Inv.starfighters[0].PlayerShip.activeSelf);
        Equal("X-Wing", s.Inv.StarfighterNameText.text);
        Run(1f);
        Input.mousePosition = new Vector3(960, 540);
        Key(Mouse0); // click to play (and a first blaster shot into space)
        True(!s.M.ClickToPlay.activeSelf && s.M.animatorsForStart[0].GetComponent<Animator>().enabled);
        Input.mousePosition = new Vector3(1500, 540);
        Run(1f);
        // Moving the pointer from x 960 to 1500 shifts the rig to the right.
        True(s.Rig.localPosition.x > 1); // the ship follows the pointer
        Input.mousePosition = new Vector3(960, 540);
        Key(A);
        True(s.P.transform.localPosition.x < 0); // barrel roll left, then back to the centre
        Run(1f);
        Equal(0f, s.P.transform.localPosition.x);
        var tie = Foe(s, 200, 30);
        Input.Press(Mouse0);
        // Holds fire for at most 120 frames until Unity reports the TIE destroyed.
        StepUntil(() => !tie, 120);
        Input.Release(Mouse0);
        // One kill grants the TIE's 500 at multiplier 1.
        Equal(500, SFPlayer.Score);
        Pickup(s, Boost);
        Step();
        // The Boost pickup doubles the multiplier and shows the word GOOD.
        Equal(("2 x", "GOOD"), (s.UI.MultiplierText.text, s.UI.textPopUps.transform.GetChild(1).GetChild(1).GetComponent<Text>().text));
        var tie2 = Foe(s, 100, 15);
        Physics.Hits.Add(new RaycastHit { collider = tie2.gameObject.AddComponent<BoxCollider>(), distance = 100 }); // its wings: the blast meets it twice in one frame
        Key(Mouse1);
        var missile = Object.FindObjectOfType<SFMissile>();
        // Steps for at most 120 frames until the missile is within 3 units of its target.
        StepUntil(() => Vector3.Distance(missile.transform.position, tie2.transform.position) < 3, 120); // homing in
        Call(missile, "OnCollisionEnter", new Collision { collider = tie2.GetComponent<Collider>() });
        Step();
        // The second kill is worth 500 × 2 = 1000, added to the earlier 500. The double hit from
        // the wings still credits the kill only once.
        True(!tie2 && SFPlayer.Score == 1500 && s.UI.MissileImageEmpty.activeSelf); // 500 x 2
        Pickup(s, Missiles);
        Run(5.2f); // the missile is back, and the pickup makes it a volley of five
        var tie3 = Foe(s, 100, 1000);
        // A health of 1000 means no single missile can destroy this TIE during the check.
        tie3.transform.position = new Vector3(60, 0, 100); // ahead, off to the side
        Key(Mouse1);
        var volley = Object.FindObjectsOfType<SFMissile>();
        Equal(5, volley.Length);
        // The missile that locked onto it strikes a rock on the way; another of the volley then takes it on.
        bool Homing(SFMissile x) => x && (Transform)typeof(SFMissile).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(x) == tie3.transform;
        var locked = volley.Single(Homing);
        var rock = Go("Rock").AddComponent<BoxCollider>();
        rock.transform.position = locked.transform.position;
        Physics.Hits.Add(new RaycastHit { collider = rock, distance = 0 });
        Call(locked, "OnCollisionEnter", new Collision { collider = rock });
        Step(); Step();
        // The missile that hit the rock is gone, and exactly one surviving missile of the volley
        // now targets the TIE.
        Equal((false, 1), ((bool)locked, volley.Count(Homing)));
        Call(Add<TriggerEndScreen>("RailEnd"), "EndGame"); // animation event at the end of the rail
        // Two kills are counted, and the score of 1500 is shown with a thousands separator.
        Equal((true, "YOU WIN!", "1,500", "2"), (s.UI.EndScreen.activeSelf, s.UI.WinLoseText.text, s.UI.ScoreUI.text, s.UI.KillsText.text));
        // 3 of 5 gives 60%, and the run earns 1 credit.
        Equal(("60%", "1"), (s.UI.AccuracyText.text, s.UI.CreditText[0].text)); // 3 hits of 5 shots
        // The score of 1500 is sent under the Starfighter tag with level name SF1.
        Sent(game, Tags.Starfighter, 1500, "SF1");
    }

    [Fact]
    public void Starfighter_ShieldsHealthPickupsAndTheLoseScreen()
    {
        using var game = Online();
        var s = Starfighter();
        // Each call delivers the shooter's bolt to the player as a particle collision.
        void Hit() => Call(s.P, "OnParticleCollision", s.Bolt);
        Run(5.1f); // past the opening five seconds of invulnerability
        Hit();
        // The first hit after invulnerability costs 50.
        Equal(50, SFPlayer.Health);
        Hit(); // the shields are gone
        True(s.UI.shieldsOff.activeSelf && s.UI.cornerFlash.activeSelf);
        Pickup(s, HealthRegen);
        // The HealthRegen pickup restores health to 100 and turns the shields back on.
        True(SFPlayer.Health == 100 && s.UI.shieldsOn.activeSelf);
        Hit(); Hit();
        // At 100 health, two hits take the shields but do not end the run.
        True(!s.UI.EndScreen.activeSelf && s.UI.shieldsOff.activeSelf); // the healed shields took it
        Hit();
        // A lost run shows GAME OVER and earns 0 credits.
        Equal((true, "GAME OVER!", "0"), (s.UI.EndScreen.activeSelf, s.UI.WinLoseText.text, s.UI.CreditText[0].text));
        Key(Escape); // the pause menu, and its restart button
        // The scene name is registered as a build scene, so the restart can load it.
        UnityEngine.SceneManagement.SceneManager.BuildScenes.Add("SF_Level1");
        Click(Btn("Restart", s.M.settingsMenu.transform, s.M.RestartGame));
        Step();
        Equal(("SF_Level1", 1f), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.timeScale)); // the new run is not frozen
    }

    /// <summary>
    /// Holds the Republic Defender scene pieces that the tests and helpers reach into.
    /// </summary>
    sealed class RD { public RDManager M; public RDTowerSelect Pick; public RDTowerManager Site; public Transform Prefabs; public GameObject Cannon, Sniper, Dialog; public Button Play, Slot, Mine, UseMine, Continue, Pack, Second, Upgrade, Sell; }

    // A level: the path (0,0,0)-(0,0,20), spawn points at the given places, a build site at (3,0,5), 300 energy.
    static RD Defender(params Vector3[] spawns)
    {
        var r = new RD();
        Build(() =>
        {
            r.Prefabs = Go("Prefabs", null, false).transform;
            Add<EventSystem>("EventSystem");
            var m = r.M = Add<RDManager>("Scripts");
            (m.EnemyParent, m.Energy, m.ScoreDisplay, m.powerUp, m.GroundWaypoints, m.AirWaypoints) = (Go("Enemies"), 300, Score(m.transform), new RDManager.PowerUp[1], Go("Ground"), Go("Air"));
            // i % 3 places three ground and three air waypoints at z 0, 10 and 20.
            for (int i = 0; i < 6; i++) Go("W", (i < 3 ? m.GroundWaypoints : m.AirWaypoints).transform).transform.position = new Vector3(0, 0, 10 * (i % 3));
            m.Spawns = spawns.Select(p => { var c = Go("Spawn"); c.transform.position = p; return new RDManager.SpawnPoint { cube = c }; }).ToArray();
            // The tank mine prefab deals 500 damage within a range of 3, which is enough for the
            // Tank's 100 health.
            var mine = Obj("Mine", null, typeof(TankMines), typeof(CharacterController), typeof(CompanionFollow), typeof(DelayedDisable)).GetComponent<TankMines>();
            (mine.Damage, mine.range) = (500, 3);
            Obj("Charge", mine.transform, typeof(DelayedDisable)); Go("Smoke", mine.transform); Obj("Boom", mine.transform, typeof(ParticleSystem));
            Wire(mine, "manager");
            Wire(m);
            foreach (var g in new[] { m.ThermalDetonatorAbility, m.ScatterMineAbility, m.EMPGrenadeAbility, m.SiesmicChargeAbility, m.TankMineAbility }) // 0 aim, 1 blast
            {
                Obj(g, typeof(DelayedDisable));
                Go("Aim", g.transform);
                Obj(g == m.TankMineAbility ? mine.gameObject : Go("Blast"), typeof(AudioSource), typeof(ParticleSystem)).transform.SetParent(g.transform, false);
            }
            // Every DelayedDisable starts switched off, so nothing hides or deletes itself until
            // the game enables it.
            foreach (var d in Object.FindObjectsOfType<DelayedDisable>()) d.enabled = false;
            (m.RoundScore.text, m.AbilityImage.fillAmount, m.dialogs, m.turretProgressions) = ("POINTS EARNED: ", 1, new RDManager.Dialogs[0], new RDManager.TurretProgression[0]);
            Hide(m.quitSettings, mine.gameObject, m.ThermalDetonatorAbility, m.ScatterMineAbility, m.EMPGrenadeAbility, m.SiesmicChargeAbility, m.TankMineAbility);
            (r.Play, r.Slot, r.Mine, r.UseMine) = (Btn("Play", m.transform, m.PlayGame), Btn("Slot0", m.transform, () => m.UsePowerUp(0)), Btn("TankMine", m.transform, () => m.SetAbility(0)), Btn("UseAbility", m.transform, m.UseAbility));
            // Continue sits inside the level-complete dialog, which starts hidden, and opens the
            // win screen.
            r.Continue = Btn("Continue", (r.Dialog = Go("LevelCompleteDialog", m.transform, false)).transform, m.ShowWinScreen);

            (r.Sniper, r.Cannon) = (Turret("Sniper", 120, null, r.Prefabs), Turret("Cannon", 100, Turret("Cannon II", 150, null, r.Prefabs), r.Prefabs));
            var site = r.Site = Obj("Site", null, typeof(RDTowerManager), typeof(HighlightPlus.HighlightEffect)).GetComponent<RDTowerManager>();
            site.transform.position = new Vector3(3, 0, 5);
            (site.Manager, site.Towers, site.TowerUI) = (m, new GameObject[0], Go("TowerUI", site.transform, false));
            var panel = Go("Panel", site.TowerUI.transform).transform;
            site.PurchaseButtons = Go("Purchase", panel);
            // i is the Select lambda's own parameter, so each Buy button keeps its own index 0, 1
            // or 2.
            site.Buttons = Enumerable.Range(0, 3).Select(i => Btn("Buy" + i, site.PurchaseButtons.transform, () => site.PurchaseTower(i)).gameObject).ToArray();
            (site.ButtonText, site.ButtonImage) = (site.Buttons.Select(b => Add<Text>("Label", b.transform)).ToArray(), site.Buttons.Select(b => Add<RawImage>("Icon", b.transform)).ToArray());
            (r.Upgrade, r.Sell) = (Btn("Upgrade", panel, site.UpgradeTurret), Btn("Sell", panel, site.SellTurret));
            (site.UpgradeButtons, site.SellButton, site.Projectorcont) = (r.Upgrade.gameObject, r.Sell.gameObject, Add<Projector>("Range", site.transform).gameObject);
            Wire(site);
            Hide(site.SellButton);
            r.Pick = Add<RDTowerSelect>("TowerSelect");
            // The Sniper button selects grid index 2, while AutoTurrets lists index 1.
            r.Second = Btn("Sniper", Go("Weapons Grid", r.Pick.transform).transform, () => r.Pick.SelectTurret(2));
            r.Pack = Btn("Pack", r.Pick.transform, r.Pick.PackTurrets);
            (r.Pick.Turretbank, r.Pick.TextureBank, r.Pick.AutoTurrets) = (new[] { r.Cannon, r.Sniper }, new Texture[3], new[] { 1 });
        });
        Step();
        return r;
    }

    /// <summary>
    /// Sell price is half the buy price, so Cannon sells for 50 and Cannon II for 75. A turret with
    /// an upgrade is level 1, otherwise level 2.
    /// </summary>
    static GameObject Turret(string name, int price, GameObject next, Transform prefabs)
    {
        var t = Add<RDTower>(name, prefabs);
        Go("Barrel", t.transform);
        // The DelayedDisable is off but set to delete, which ties in with the replaced or sold
        // turret being gone after 1.5 seconds.
        Off(t.gameObject.AddComponent<DelayedDisable>()).DeleteObject = true;
        (t.Name, t.BuyPrice, t.SellPrice, t.level, t.NextUpgrade, t.range, t.Damage, t.AttackRate) = (name, price, price / 2, next ? 1 : 2, next, 6, 10, 1);
        Wire(t, "EnemyParent", "DeadEnemyParent", "NextUpgrade");
        return t.gameObject;
    }

    /// <summary>
    /// Each droid grants 50 energy and 100 score. Its body collider sits on the Enemy layer with
    /// the Enemy tag, and it has an HP bar image.
    /// </summary>
    static GameObject Droid(RD r, string name, int health, int damage, float speed, bool air = false)
    {
        var e = Add<RDEnemy>(name, r.Prefabs);
        (e.Health, e.Damage, e.speed, e.Type, e.Energy, e.Score, e.DeathAnimCount) = (health, damage, speed, air ? RDTower.EnemyType.Air : RDTower.EnemyType.Ground, 50, 100, 3);
        var body = Add<BoxCollider>("Body", e.transform);
        (body.gameObject.layer, body.tag, e.HPBar) = (LayerMask.NameToLayer("Enemy"), "Enemy", Add<Image>("Bar", Go("HP", e.transform).transform));
        Off(e.gameObject.AddComponent<DelayedDisable>());
        Wire(e, "Waypoints", "PowerUps", "manager");
        return e.gameObject;
    }

    static GameObject PowerUp(RD r, RDPowerUps.PowerUp kind) { var p = Add<RDPowerUps>(kind.ToString(), r.Prefabs); p.powerUp = kind; return p.gameObject; }
    /// <summary>
    /// Instantiates a pickup, points it at the manager and clicks it, which puts it into the
    /// power-up slot.
    /// </summary>
    static void Take(RD r, RDPowerUps.PowerUp kind) { var p = Object.Instantiate(PowerUp(r, kind)).GetComponent<RDPowerUps>(); p.manager = r.M; Call(p, "OnMouseDown"); }
    static RDManager.Waves Wave(float delay, params Enemies[] e) => new RDManager.Waves { DelayInSeconds = delay, enemies = e };
    /// <summary>
    /// Only a prefab named Vulture is an air unit. A drop is given a spawn chance of 100, and no
    /// drop gives 0.
    /// </summary>
    static Enemies Unit(GameObject prefab, int spawn = 0, GameObject drop = null) => new Enemies
        { EnemyPrefab = prefab, spawnPoint = spawn, AirUnit = prefab.name == "Vulture", PowerUps = drop ? new[] { drop } : new GameObject[0], PowerUpSpawnPercentage = drop ? 100 : 0, WaypointDialogTriggers = new int[0] };
    /// <summary>
    /// Backdates the last purchase by four seconds before clicking the site, so the tower UI opens.
    /// </summary>
    static void OpenSite(RD r) { Ago(r.Site, "LastPurchase", 4); Call(r.Site, "OnMouseDown"); }

    /// <summary>
    /// Builds, defends with, upgrades and sells a cannon through one wave, then checks the win
    /// screen, the final score and the score sent.
    /// </summary>
    [Fact]
    public void RepublicDefender_PickBuildDefendUpgradeAndWin_ScoreSent()
    {
        using var game = Online();
        var r = Defender(new Vector3(0, 0, -2));
        var m = r.M;
        m.waves = new[] { Wave(0, Unit(Droid(r, "B1", 10, 1, 5), drop: PowerUp(r, RDPowerUps.PowerUp.ThermalDetonator)), Unit(Droid(r, "Vulture", 10, 3, 5, true))) };
        m.dialogs = new[] { new RDManager.Dialogs { trigger = RDManager.Dialogs.Trigger.LevelComplete, DialogBox = r.Dialog } };
        (m.MaxTurretLevel, r.Cannon.GetComponent<RDTower>().AttackRate) = (3, 0.5f);
        Click(r.Second); Click(r.Pack);
        Equal(new[] { r.Cannon, r.Sniper }, r.Site.Towers);
        OpenSite(r);
        // Each buy label is the name followed by the price in a colour tag.
        Equal((true, "Cannon [<color=#00F7FF>100</color>]"), (r.Site.TowerUI.activeSelf, r.Site.ButtonText[0].text));
        Click(r.Site.Buttons[0].transform);
        // Buying the cannon leaves 300 − 100 = 200 energy.
        Equal(200, m.Energy);
        Click(r.Play);
        Step();
        var cannon = r.Site.TowerParent.GetComponentInChildren<RDTower>();
        Ago(cannon, "LastAttack", 0.7); // it fires every half second
        // Steps for at most 600 frames until wave 1 has started and no enemy remains on the field.
        StepUntil(() => m.Wave == 1 && m.EnemyParent.transform.childCount == 0, 600);
        Step();
        var droid = m.DeadEnemyParent.GetComponentInChildren<RDEnemy>(true); // shot on its way, then cleared away
        Equal(("B1(Clone)", "+50", false), (droid.name, droid.EnergyText.text, droid.gameObject.activeSelf));
        // 200 + 50 for the B1 kill gives 250 energy.
        Equal(("x17", "250", "WAVE 1 OF 1"), (m.LivesText.text, m.EnergyText.text, m.WavesText.text)); // the flyer got through
        Call(Object.FindObjectOfType<RDPowerUps>(), "OnMouseDown"); // the dropped power-up
        True(m.powerUp[0] == RDManager.PowerUp.ThermalDetonator && m.PowerUpInv[0].enabled);
        Click(r.Upgrade);
        Run(1.5f);
        // The upgrade costs Cannon II's 150, so 250 − 150 = 100.
        Equal((100, false), (m.Energy, (bool)cannon)); // the old turret is taken down
        var upgraded = r.Site.TowerParent.GetComponentInChildren<RDTower>();
        OpenSite(r);
        Equal(("Cannon II(Clone)", "Sell [<color=#00F7FF>75</color>]"), (upgraded.name, r.Site.SellText.text));
        Click(r.Sell);
        Run(1.5f);
        // Selling for 75 gives 100 + 75 = 175 energy.
        Equal((175, 100, true, false), (m.Energy, m.TurretValue, r.Site.PurchaseButtons.activeSelf, (bool)upgraded));
        True(r.Dialog.activeSelf);
        Click(r.Continue);
        // The remaining-lives figure is 17 × 5000 = 85000.
        Equal((true, "TOWER VALUE: 100", "REMAINING LIVES: 85000"), (m.WinScreen.activeSelf, m.TowerValueScore.text, m.LivesRemainingScore.text));
        // 100 + 3675 + 85000 + 100 = 88875.
        Equal(("88875", "444"), (m.FinalScore.text, m.CreditsText.text)); // 100 + 175 x 21 + 17 x 5000 + 100
        // The final score of 88875 is sent under the RepublicDefender tag with level name RD1.
        Sent(game, Tags.RepublicDefender, 88875, "RD1");
    }

    [Fact]
    public void RepublicDefender_WavesPowerUpsTankMinesDropshipAndTheLoseScreen()
    {
        using var game = Online();
        // The four spawn points lie 1, 40, 20 and about 4.1 units from the origin.
        var r = Defender(new Vector3(0, 0, 1), new Vector3(0, 0, 40), new Vector3(20, 0, 0), new Vector3(4, 0, 1));
        var m = r.M;
        // Speed 0 keeps the first wave's units standing where they spawn.
        var (ship, tank) = (Droid(r, "Dropship", 10, 1, 0), Droid(r, "Tank", 100, 1, 0));
        (ship.GetComponent<RDEnemy>().isDropship, tank.GetComponent<RDEnemy>().isTank) = (true, true);
        // The dropship's private unitPrefabToSpawn field is set to a B1 prefab.
        Rooms.Set(ship.AddComponent<DropshipSpawnEnemies>(), "unitPrefabToSpawn", Droid(r, "B1", 10, 1, 0));
        // Wave 1 puts one unit on each spawn point. Wave 2, seventy seconds later, sends a fast
        // Raider with damage 20.
        m.waves = new[] { Wave(0, Unit(ship), Unit(Droid(r, "Far", 1000, 1, 1), 1), Unit(tank, 2), Unit(Droid(r, "Near", 500, 1, 0), 3)), Wave(70, Unit(Droid(r, "Raider", 10, 20, 4))) };
        var briefing = Go("Briefing", null, false);
        // The dialog is tied to a value of 1, so it appears after wave 1 has started.
        m.dialogs = new[] { new RDManager.Dialogs { TriggerAfterValue = 1, DialogBox = briefing } }; // after wave 1
        Click(r.Play);
        StepUntil(() => m.Wave == 1, 20);
        Step();
        Key(Escape); Key(H);
        // After Escape and H, the briefing and quit settings are showing and the main UI is
        // hidden.
        Equal((true, true, false), (briefing.activeSelf, m.quitSettings.activeSelf, m.mainUI.activeSelf)); // while the next wave waits
        var e = m.EnemyParent.GetComponentsInChildren<RDEnemy>();
        foreach (var x in e) // what a sphere swept along +Z from the origin meets, and how far along
            Physics.Hits.Add(new RaycastHit { collider = x.GetComponentInChildren<Collider>(), distance = x.transform.position.z });
        Click(r.Mine); Click(r.UseMine); Click(r.UseMine); // changed my mind
        False(m.TankMineAbility.activeSelf);
        Click(r.UseMine);
        m.TankMineAbility.transform.position = e[2].transform.position; // the marker follows the pointer to the tank
        Key(Mouse0);
        Step();
        var mine = Object.FindObjectsOfType<TankMines>(true).Single(t => t.transform.parent == null);
        // The mine's 500 damage takes the Tank's 100 health to zero, and the mine's animator is
        // set to Run.
        True(e[2].Health <= 0 && mine.animator.GetBool("Run"));
        // The mine's CompanionFollow character is the tank it was aimed at.
        Same(e[2].gameObject, mine.GetComponent<CompanionFollow>().Character);
        Take(r, RDPowerUps.PowerUp.ThermalDetonator);
        Click(r.Slot);
        Key(Mouse0);
        // Using the detonator empties slot 0, disables its icon and starts the blast's particles.
        True(m.powerUp[0] == RDManager.PowerUp.None && !m.PowerUpInv[0].enabled && m.ThermalDetonatorAbility.GetComponentInChildren<ParticleSystem>().isPlaying);
        Run(1.5f);
        False(m.ThermalDetonatorAbility.activeSelf || m.ThermalDetonatorAbility.GetComponent<DelayedDisable>().enabled); // put away, ready for the next one
        True(e[1].Health == 1000 && e[3].Health <= 0); // 40 away: out of reach; 4 away: hit
        var p = m.EnemyParent.GetComponentsInChildren<RDEnemy>().Single(x => x.name.StartsWith("B1")).transform.position;
        // The B1 dropped by the dropship lies more than 3 units from the Near droid's bounds.
        True(Vector3.Distance(e[3].GetComponentInChildren<Collider>(true).ClosestPointOnBounds(p), p) > 3); // dropped clear of the other droid
        Key(Tab); Key(Tab);
        // Two Tab presses leave the speed-up text at >>>.
        Equal(">>>", m.speedUpText.text);
        Take(r, RDPowerUps.PowerUp.EMPGrenade);
        Click(r.Slot);
        m.EMPGrenadeAbility.transform.position = e[1].transform.position;
        Key(Mouse0);
        var at = e[1].transform.position;
        Run(0.2f);
        Equal((0f, at), (e[1].speed, e[1].transform.position)); // stunned for 3 / 4 of a second
        Ago(m, "LastSpawn", 75); // the second wave comes 70 s after the first
        Step();
        // After the backdated spawn time, wave 2 of 2 is announced.
        Equal("WAVE 2 OF 2", m.WavesText.text);
        StepUntil(() => m.LoseScreen.activeSelf, 600); // the raider gets through
        // The lose screen comes with zero lives, and StartGame is cleared.
        Equal((0, false), (m.Lives, m.StartGame));
    }
}
