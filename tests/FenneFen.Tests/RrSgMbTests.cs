/*
 * Integration tests that play three minigames (Rocket Rescue, Stunt Gungan and Mine Buster) in a
 * simulated engine and check the scores they report. A Game harness records what is sent to its
 * server. The helpers Rocket, Gungan and Buster each wire a scene's real components by hand, then
 * let Fill give every remaining serialized field a placeholder. Tests then press keys through
 * Input, deliver collision and trigger messages by name with Engine.Call, advance time with
 * Engine.Step or Run, and assert on UI text, component state and the sent score messages. Tests
 * that read server messages start through Online; the others use a bare Game.
 */
using System.Linq;
using System.Reflection;
using FenneFen.Minigames;
using FenneFen.Minigames.MineBuster;
using FenneFen.Minigames.RocketRescue;
using FenneFen.Minigames.Shared;
using FenneFen.Minigames.StuntGungan;
using FenneFen.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Rocket Rescue, Stunt Gungan and Mine Buster played from their start to the score report.
public class RrSgMbTests : System.IDisposable
{
    /// <summary>
    /// xunit builds a new instance of this class for every test and disposes it afterwards, so the
    /// step length is restored after each test.
    /// </summary>
    public void Dispose() => Time.fixedDeltaTime = 0.02f; // Rocket Rescue sets 60 Hz; Engine.Reset keeps it

    /// <summary>
    /// Runs the start screen first and consumes its key request message, so a later Sent call on
    /// the same game finds the minigame's score message.
    /// </summary>
    static Game Online(params string[] scenes) { var g = new Game(scenes.Prepend("StartScreen").ToArray()); g.StartScreen(); g.Expect(Tags.AESKeyRequest); return g; }

    /// <summary>
    /// Reads one expected message as an int and then a string, the score and the level code, e.g.
    /// (830, "RR2").
    /// </summary>
    static (int, string) Sent(Game game, ushort tag) { var r = game.Expect(tag).GetReader(); return (r.ReadInt32(), r.ReadString()); }
    /// <summary>
    /// Writes a non-public instance field by reflection; a name the runtime type does not expose
    /// makes GetField return null and SetValue throw.
    /// </summary>
    static void Set(object o, string field, object v) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, v);
    /// <summary>
    /// Parents without keeping world position, so the child's local transform stays at its
    /// defaults; inactive objects serve as prefab templates.
    /// </summary>
    static GameObject Go(Transform parent = null, bool active = true, string name = "o") { var g = new GameObject(name); g.transform.SetParent(parent, false); g.SetActive(active); return g; }
    static T Add<T>(Transform parent = null, string name = "o") where T : Component => Game.Make<T>(name, parent);
    /// <summary>
    /// Calls make once per element, so every element is a separate object.
    /// </summary>
    static T[] N<T>(int n, System.Func<T> make) => Enumerable.Range(0, n).Select(i => make()).ToArray();
    static Sprite Spr() => Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
    /// <summary>
    /// A score display with all of its serialized fields given placeholders.
    /// </summary>
    static ScoreDisplay Score() => Fill(Add<ScoreDisplay>());

    // Gives each unset serialized field of an engine type a placeholder (inactive object, component on one, blank clip or
    // sprite); arrays of these get 15, other arrays none.
    static T Fill<T>(T c) where T : Component
    {
        // Returns null for anything it cannot build, including Transform, non-engine types and the
        // game's own FenneFen components, so those fields stay null and the tests must wire them.
        object Make(System.Type e) => e == typeof(GameObject) ? Go(null, false) : e == typeof(AudioClip) ? new AudioClip() : e == typeof(Sprite) ? Spr()
            : typeof(Component).IsAssignableFrom(e) && e != typeof(Transform) && !e.Namespace.StartsWith("FenneFen") ? Go(null, false).AddComponent(e) : null;
        // Walks from the concrete type up to, but not including, MonoBehaviour, so private fields
        // of game base classes are reached; DeclaredOnly keeps each field from being visited
        // twice.
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Fields already wired before Fill are kept. NonSerialized fields and private
                // fields without SerializeField are skipped, and value-type fields are never null,
                // so they are never touched.
                if (f.GetValue(c) != null || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                // Non-null only for arrays; a List field gets Make(List) and so stays null.
                var e = f.FieldType.GetElementType();
                if (e == null) { f.SetValue(c, Make(f.FieldType)); continue; }
                // Make(e) probes whether the element type can be built: a GameObject[] field gets
                // 15 inactive objects, while an int[] field gets an empty array.
                var a = System.Array.CreateInstance(e, Make(e) == null ? 0 : 15);
                for (int i = 0; i < a.Length; i++) a.SetValue(Make(e), i);
                f.SetValue(c, a);
            }
        return c;
    }
    /// <summary>
    /// Keeps the key down for the given span of simulated time.
    /// </summary>
    static void Hold(KeyCode key, float seconds) { Input.Press(key); Engine.Run(seconds); Input.Release(key); }
    /// <summary>
    /// Stops early once done is true, but does not fail when the frame budget runs out; the
    /// assertion that follows catches that.
    /// </summary>
    static void StepUntil(System.Func<bool> done, int frames = 3000) { for (int i = 0; i < frames && !done(); i++) Engine.Step(); }
    /// <summary>
    /// A collision from the given collider with a single contact at point, the origin by default.
    /// </summary>
    static Collision2D Hit(Collider2D c, Vector2 point = default) => new Collision2D { collider = c, contacts = new[] { new ContactPoint2D { point = point } } };

    /// <summary>
    /// References into a built Rocket Rescue scene; every collision and trigger message it sends
    /// comes from the craft's collider Col.
    /// </summary>
    sealed class RR
    {
        public RRPlayer P; public RRGravityControl G; public Collider2D Col; public RREndScreen End; public RRCollectableManager Items; public RRCollectable Coin;
        public RRLevelEnd Finish; public RRRefuelPlatform Pad; public RRBouncePad Spring; public RRObstacle Rock;
        /// <summary>
        /// A hit on the obstacle with its contact at the origin; the tests use it to cost fuel.
        /// </summary>
        public void Bump() => Engine.Call(Rock, "OnCollisionEnter2D", Hit(Col));
        public void Touch(Component c, string message = "OnTriggerEnter2D") => Engine.Call(c, message, Col);
        public void Land(Component c, Vector3 point) => Engine.Call(c, "OnCollisionEnter2D", Hit(Col, point));
    }

    /// <summary>
    /// Builds the whole scene inside Engine.Build, wiring every reference by hand before Fill, so
    /// that Fill only supplies the leftovers.
    /// </summary>
    static RR Rocket()
    {
        var r = new RR();
        Engine.Build(() =>
        {
            var craft = Go();
            (craft.tag, craft.AddComponent<Rigidbody2D>().isKinematic) = ("Player", true);
            craft.AddComponent<SpriteRenderer>();
            (r.P, r.G) = (craft.AddComponent<RRPlayer>(), craft.AddComponent<RRGravityControl>());
            var m = craft.AddComponent<RRMovement>();
            // Fifteen Player-tagged polygon colliders are the movement's frames; frame 7 becomes
            // Col for all contacts.
            m.colliderFrames = N(15, () => { var f = Add<PolygonCollider2D>(craft.transform).gameObject; f.tag = "Player"; return f; });
            r.Col = m.colliderFrames[7].GetComponent<Collider2D>();
            var effects = craft.AddComponent<RREffects>();
            // An inactive template named Smoke; the death test looks for its "Smoke(Clone)"
            // instance.
            Set(effects, "smokePrefab", Add<SpriteRenderer>(Go(null, false).transform, "Smoke").gameObject);
            // The end screen starts inactive; the win and lose tests assert that it becomes
            // active.
            var end = Go(null, false);
            (r.P.lowFuelText, r.P.scoreDisplay, r.P.endScreen, r.End) = (Add<TextMeshPro>().gameObject, Score(), end, end.AddComponent<RREndScreen>());
            r.Items = r.End.collectableManager = Add<RRCollectableManager>();
            (r.End.stageName, r.End.stageNumber, r.End.player, r.End.disableOnEnd) = ("Tatooine", 2, r.P, new[] { craft });
            Set(r.Items, "player", craft);
            foreach (var f in new[] { "ptsText", "completionText" }) Set(r.Items, f, Add<TextMeshPro>().gameObject);
            // A single small collectable under the manager, so collecting it shows "1/1".
            r.Coin = Add<RRCollectable>(Go(r.Items.transform).transform);
            (r.Coin.isSmallCollectable, r.Coin.gameObject.AddComponent<PolygonCollider2D>().enabled) = (true, true);
            r.Finish = Add<RRLevelEnd>();
            (r.Finish.transform.position, r.Finish.player, r.Finish.endScreen, r.Finish.musicAudioSource) = (new Vector3(200, -400), craft, end, Go());
            r.Spring = Add<RRBouncePad>(Go().transform);
            // The bounce pad stretches its parent, which starts 60 high; a test checks that it
            // returns to this height.
            r.Spring.transform.parent.localScale = new Vector3(1, 60, 1);
            (r.Pad, r.Rock) = (Add<RRRefuelPlatform>(), Add<RRObstacle>());
            foreach (var c in new Component[] { r.P, m, effects, r.End, r.Items, r.Coin, r.Finish, r.Pad, r.Spring }) Fill(c);
        });
        return r;
    }

    [Fact]
    public void RocketRescue_FlyCollectAndLandOnTheFinishToWinAndSendOnce()
    {
        using var game = Online();
        var r = Rocket();
        Engine.Run(1.1f); // controls unlock after a second
        r.G.SetDisableBoosters(20);
        // At the 60 Hz step set by Rocket Rescue, 20 steps last 20/60 s, so about one second of
        // real thrust remains.
        Hold(KeyCode.W, 1f + 20f / 60); // thrust returns after the boosters' 20 steps
        // Thrust has lifted the craft and burned fuel, and the gauge fill is fuel over 100.
        Assert.True(r.G.velocityY > 0 && r.P.fuelQuantity < 90 && r.P.fuelFill.fillAmount < 0.9f);

        // The coin gives 10 points; the hit in the same step costs fuel, not score, and the fuel
        // is read only after it.
        r.Touch(r.Coin);
        r.Bump();
        Engine.Step();
        Assert.Equal(("1/1", 10), (r.Items.smallCollectableText.text, r.P.score));
        float fuel = r.P.fuelQuantity;

        r.Land(r.Finish, r.Finish.transform.position);
        Engine.Run(0.3f);
        r.Land(r.Finish, r.Finish.transform.position); // touches again while it slides in
        // The score message is read right after the second touch, then 120 more frames pass so a
        // repeat send would show up.
        var sent = Sent(game, Tags.RocketRescue);
        game.Until(() => false, 120);
        // E.g. with 41.3 fuel left: Ceiling(20.65) is 21, 20 × 21 is 420, plus 10, 300 and 100,
        // giving 830.
        int expected = 10 + 20 * (int)System.Math.Ceiling(fuel / 2) + 3 * 100 + 100; // drained fuel, lives, all collected
        Assert.Equal((expected, "RR2"), sent);
        Assert.Equal(("YOU WIN!", "Tatooine", expected.ToString()), (r.End.winLoseText.text, r.End.stageNameObject.text, r.End.scoreText.text));
        Assert.True(r.End.gameObject.activeSelf && r.End.winBackground.activeSelf && !r.Finish.musicAudioSource.activeSelf);
        Assert.Single(game.Server.Received, m => m.Tag == Tags.RocketRescue);
    }

    [Fact]
    public void RocketRescue_HitsCostFuelRefuelPadFillsToFiftyBouncePadsPushAway()
    {
        // No server, so this test only checks in-game state.
        using var game = new Game();
        var r = Rocket();
        r.P.transform.position = new Vector3(0, 2000);
        Engine.Run(1.1f);
        // Eight counted hits at 10 fuel each take the tank from 100 to 20, with a 0.4 s gap
        // between rounds.
        for (int i = 0; i < 8; i++) { r.Bump(); r.Bump(); Engine.Run(0.4f); } // a second contact in the same step is free
        Assert.Equal(20f, r.P.fuelQuantity);

        var p = r.P.transform.position;
        // Lands with the contact 40 below the craft.
        r.Land(r.Pad, p - new Vector3(0, 40));
        Input.Press(KeyCode.A); // side thrust does nothing on the pad
        // 150 stay messages refuel from 20 to the pad's cap of 50, while holding A must not slide
        // the craft.
        for (int i = 0; i < 150; i++) { r.Touch(r.Pad, "OnTriggerStay2D"); Engine.Step(); }
        Input.Release(KeyCode.A);
        Assert.Equal((50f, 0.5f), (r.P.fuelQuantity, r.P.fuelFill.fillAmount));
        // The pad has set the craft 10 above where it landed.
        Assert.True((p + new Vector3(0, 10) - r.P.transform.position).magnitude < 0.01f);
        // Two steps of thrust lift off; after the trigger exit the craft is no longer landed and
        // is more than 35 above p.
        Hold(KeyCode.W, 2f / 60);
        r.Touch(r.Pad, "OnTriggerExit2D");
        Assert.True(!r.G.isLanded && r.P.transform.position.y > p.y + 35);

        r.Spring.transform.position = r.P.transform.position + new Vector3(0, 60); // craft under a pad, above the origin
        r.Touch(r.Spring);
        // Pushed straight down at 25, and at 25 upwards in the opposite case.
        Assert.Equal(-25f, r.G.velocityY);
        Engine.Run(0.2f);
        r.Spring.transform.position = r.P.transform.position - new Vector3(0, 60); // craft on top of a pad
        r.Touch(r.Spring);
        Assert.Equal(25f, r.G.velocityY);
        Engine.Run(1f);
        Assert.Equal(60f, r.Spring.transform.parent.localScale.y); // back to its height after a hit mid-stretch
        foreach (var dy in new[] { 50, -50 }) // rubs an obstacle overhead, then one underneath
        {
            var q = r.P.transform.position;
            Engine.Call(r.Rock, "OnCollisionStay2D", Hit(r.Col, q + new Vector3(0, dy)));
            // The craft is pushed away from the contact by 0.4 of the offset: 20 down from an
            // obstacle 50 above, 20 up from one below.
            Assert.True((q - new Vector3(0, dy * 0.4f) - r.P.transform.position).magnitude < 0.01f);
        }
    }

    [Fact]
    public void RocketRescue_DeathsCostLivesAndTheLastShowsAndSendsTheLoseScreen()
    {
        using var game = Online();
        var r = Rocket();
        // The craft starts at y 1000 with no keys pressed.
        r.P.transform.position = new Vector3(0, 1000);
        Engine.Run(0.5f);
        // Eleven hits at 10 fuel each are more than the full tank of 100 allows; the craft dies,
        // one of three life images hides and the smoke is cloned.
        for (int i = 0; i < 11; i++) { r.Bump(); Engine.Run(0.4f); }
        Assert.True(r.P.isDead && r.P.lifeCount == 2 && !r.P.lifeCountImages[2].activeSelf && GameObject.Find("Smoke(Clone)"));
        StepUntil(() => !r.P.isDead);
        // The craft respawns at its safe position with a full tank.
        Assert.Equal((100f, r.P.safePos), (r.P.fuelQuantity, r.P.transform.position));

        StepUntil(() => r.End.gameObject.activeSelf, 5000); // then falls off the level thrice
        Assert.Equal((0, "RR2"), Sent(game, Tags.RocketRescue));
        // A life count of -1 means all three spare lives and the current one are used, which sends
        // a zero score.
        Assert.True(r.P.lifeCount == -1 && r.End.winLoseText.text == "YOU LOSE!" && r.End.loseBackground.activeSelf && !r.P.gameObject.activeSelf);
    }

    /// <summary>
    /// Registers a builder for the scene and then loads it; RestartGame loads it again, so a fresh
    /// script is built from the same setup.
    /// </summary>
    static StuntGunganMasterScript Gungan()
    {
        SceneManager.Builders["Stunt Gungan"] = () =>
        {
            var body = Go();
            body.AddComponent<Rigidbody2D>().gravityScale = 30;
            body.AddComponent<AudioSource>();
            Fill(body.AddComponent<SGAudioManagerScript>());
            var sg = body.AddComponent<StuntGunganMasterScript>();
            (sg.thrust, sg.DistanceBetweenSpawn, sg.arrow, sg.UltimateBinksLauncher, sg.GameUI) = (60000, 1e6f, Add<RotateMouse>().gameObject, Go(), Go());
            (sg.ScoreDisplay, sg.Cam) = (Score(), Add<Camera>());
            sg.Cam.gameObject.AddComponent<Animator>();
            Fill(sg);
        };
        SceneManager.LoadScene("Stunt Gungan");
        // One step lets the loaded scene come up before its script is looked up.
        Engine.Step();
        return Object.FindObjectOfType<StuntGunganMasterScript>();
    }

    static void Launch(StuntGunganMasterScript sg)
    {
        Input.mousePosition = new Vector3(300, 300); // aim 45 degrees up
        sg.power.fillAmount = 0.8f; // the scene's power meter
        // One step with the mouse in place lets the aim settle before the click.
        Engine.Step();
        Hold(KeyCode.Mouse0, 1f / 60);
    }

    /// <summary>
    /// A collider whose object is named and tagged with the tag, with an Animator so effects such
    /// as Explode can be read back.
    /// </summary>
    static Collider2D Thing(string tag) { var c = Add<BoxCollider2D>(null, tag); c.tag = tag; c.gameObject.AddComponent<Animator>(); return c; }

    [Fact]
    public void StuntGungan_AimLaunchPushAndHitThingsThenAtRestTheEndScreenSends()
    {
        using var game = Online("Stunt Gungan");
        var sg = Gungan();
        var rb = sg.GetComponent<Rigidbody2D>();
        Launch(sg);
        // The arrow points at 45 degrees and the launcher hides once launched.
        Assert.True(Mathf.Abs(sg.arrow.transform.eulerAngles.z - 45) < 0.01f && !sg.UltimateBinksLauncher.activeSelf);
        Engine.Run(0.6f);
        sg.ForcePushUpButton.onClick.Invoke();
        Engine.Step();
        // A push uses one of the three charges and shows its image.
        Assert.True(sg.NumOfPushesUpText.text == "2" && sg.forcePushImage.activeSelf);
        var pickup = Thing("ForcePushUpPowerUp");
        Engine.Call(sg, "OnTriggerEnter2D", pickup);
        Engine.Step();
        // The pickup gives the charge back and is destroyed, so the Unity null check holds.
        Assert.True(sg.NumOfPushesUpText.text == "3" && pickup == null);
        var stap = Thing("STAP");
        Engine.Call(sg, "OnTriggerEnter2D", stap);
        // The STAP explodes and throws the body up faster than 50.
        Assert.True(stap.GetComponent<Animator>().GetBool("Explode") && rb.velocity.y > 50);
        Engine.Run(0.5f);
        Engine.Call(sg, "OnTriggerEnter2D", Thing("PooDoo"));
        // Hitting PooDoo stops the body dead, which ends the run and sends the score.
        Assert.Equal(Vector2.zero, rb.velocity);

        var sent = Sent(game, Tags.StuntGungan);
        // The score is distance over 9.6, truncated, and the credits are the score divided by 29
        // as an integer, e.g. distance 960 gives 100 points and 3 credits.
        Assert.Equal(((int)(sg.DistanceTravelled / 9.6f), "SG"), sent);
        Assert.True(sent.Item1 > 50 && sg.FinalScore.text == sent.Item1 + "" && sg.CreditsText[0].text == sent.Item1 / 29 + "");
        Assert.True(sg.EndScreen.activeSelf && !sg.GameUI.activeSelf && !OpenMenu.Activity);
    }

    [Fact]
    public void StuntGungan_QuitSendsTheStuntGunganScoreAndRestartLoadsAFreshRun()
    {
        using var game = Online("Stunt Gungan");
        var sg = Gungan();
        Launch(sg);
        Engine.Run(1f);
        sg.ShowQuitScreen();
        // The expected score is taken when the screen opens, before the message is read.
        var expected = ((int)(sg.DistanceTravelled / 9.6f), "SG");
        var sent = Sent(game, Tags.StuntGungan);
        Assert.Equal(expected, sent);
        Assert.True(sg.QuitScreen.activeSelf && sg.FinalScore.text == sent.Item1 + "");

        sg.RestartGame();
        Engine.Step();
        var again = Object.FindObjectOfType<StuntGunganMasterScript>();
        Engine.Step();
        // The old script is destroyed; the new one shows the launcher again and is back to three
        // pushes.
        Assert.True(sg == null && again.UltimateBinksLauncher.activeSelf && !again.QuitScreen.activeSelf && again.NumOfPushesUpText.text == "3");
        Launch(again);
        Assert.False(again.UltimateBinksLauncher.activeSelf);
    }

    /// <summary>
    /// The door saved in PlayerPrefs picks the difficulty: door 1 sends "MBMedium" and shows the
    /// medium text.
    /// </summary>
    static MB_MineBuster Buster(int door)
    {
        PlayerPrefs.SetInt("door", door);
        MB_MineBuster mb = null;
        Engine.Build(() =>
        {
            var cam = Add<Camera>();
            (cam.tag, cam.orthographic, cam.orthographicSize, cam.transform.position) = ("MainCamera", true, 2.5f, new Vector3(0, 0, -10));
            // The prefab root is inactive, so its templates stay inactive until they are spawned.
            var prefabs = Go(null, false).transform;
            var ring = Add<SpriteRenderer>(prefabs).gameObject;
            var blast = Go(prefabs);
            var start = Add<MB_StartingExplosion>(blast.transform, "Initial Explosion");
            (start.gameObject.AddComponent<CircleCollider2D>().enabled, start.afterShock) = (false, ring);
            GameObject PopUp(Component c) { var t = Add<TextMeshPro>(c.transform).gameObject; t.AddComponent<MB_Text>(); t.SetActive(false); return t; }
            T Piece<T>() where T : Component
            {
                var g = Go(prefabs);
                (g.layer, g.AddComponent<Rigidbody2D>().gravityScale) = (7, 0);
                g.AddComponent<MB_ObjectInfo>();
                return g.AddComponent<T>();
            }
            GameObject Mine(int kind)
            {
                var m = Piece<MB_Mine>();
                (m.isGreenMine, m.isBlueMine, m.isRedMine, m.explosion, m.afterShock, m.text) = (kind == 0, kind == 1, kind == 2, Go(m.transform, true, "Explosion"), ring, PopUp(m));
                (m.explosion.AddComponent<CircleCollider2D>().enabled, m.explosionSprite) = (true, m.explosion.AddComponent<SpriteRenderer>());
                return Fill(m).gameObject;
            }
            var rock = Piece<MB_Asteroid>();
            (rock.sprite, rock.text) = (Add<SpriteRenderer>(rock.transform).gameObject, PopUp(rock));
            var droid = Piece<MB_VultureDroid>();
            (droid.text, droid.gameObject.AddComponent<Animator>().enabled) = (PopUp(droid), true);
            var life = Piece<MB_ExtraLife>();
            life.text = PopUp(life).GetComponent<MB_Text>();

            mb = Add<MB_MineBuster>();
            var info = mb.gameObject.AddComponent<MB_RoundInfo>();
            (info.greenMine, info.blueMine, info.redMine, info.astroid, info.vulture, info.liveCollectable) = (Mine(0), Mine(1), Mine(2), rock.gameObject, droid.gameObject, life.gameObject);
            var panel = Go(null, false).AddComponent<RoundEnd>();
            panel.fieldValueReferences = N(4, () => Add<Text>(panel.transform).gameObject);
            (mb.scoreDisplay, mb.roundEndScreen, mb.endScreen) = (Score(), panel.gameObject, Go(null, false).AddComponent<MB_EndScreen>());
            mb.endScreen.manager = mb;
            var mouse = Add<MB_SpawnMouse>();
            (mouse.managerScript, mouse.mouseExplosion) = (mb, blast);
            foreach (var c in new Component[] { start, rock, droid, life, mb, panel, mb.endScreen }) Fill(c);
            // The first background starts fully transparent.
            mb.lightupBackground[0].color = new Color(1, 1, 1, 0);
        });
        // One step lets the manager set up round 1.
        Engine.Step();
        return mb;
    }

    /// <summary>
    /// A click at a fixed screen point, which MB_SpawnMouse answers with the opening explosion.
    /// </summary>
    static void Click() { Input.mousePosition = new Vector3(960, 540); Hold(KeyCode.Mouse0, 1f / 60); }

    /// <summary>
    /// A mine's blast is its explosion child; any other component blasts with its own collider.
    /// </summary>
    static Collider2D Blast(Component c) => c is MB_Mine m ? m.explosion.GetComponent<Collider2D>() : c.GetComponent<Collider2D>();
    static void Touch(Component c, Component blast) => Engine.Call(c, "OnTriggerEnter2D", Blast(blast));
    /// <summary>
    /// The opening explosion currently in the scene, found again after each click.
    /// </summary>
    static MB_StartingExplosion Opening => Object.FindObjectOfType<MB_StartingExplosion>();

    [Fact]
    public void MineBuster_AClickChainsMinesToWinARoundFailedRoundsCostLivesToTheEndScreen()
    {
        using var game = Online();
        var mb = Buster(1);
        // Round 1 of 15 needs 2 of its 10 mines.
        Assert.Equal(("1/15", "0/2", "10"), (mb.roundText.text, mb.goalText.text, mb.totalMinesText.text));
        var mines = Object.FindObjectsOfType<MB_Mine>();
        Click();
        Engine.Run(0.8f);
        // The opening blast sets off mine 0, whose blast then sets off mine 1.
        Touch(mines[0], Opening);
        Engine.Run(0.6f);
        Touch(mines[1], mines[0]);
        Engine.Run(2.3f);
        Assert.False(mines[0].explosion.activeSelf); // faded out
        Touch(mines[0], mines[1]); // the later blast reaches it again
        StepUntil(() => mb.roundEndScreen.activeSelf);
        // Chaining two mines meets the goal of 2 and scores 400.
        Assert.Equal((400, "2/2"), (mb.score, mb.goalText.text));
        Assert.Equal(new[] { "2", "0", "0", "0" }, mb.roundEndScreen.GetComponentsInChildren<Text>().Select(x => x.text));

        mb.roundEndScreen.GetComponent<RoundEnd>().DisableRoundEnd(); // the next-round button
        mb.GenerateNewRound();
        Assert.Equal(("2/15", "0/3"), (mb.roundText.text, mb.goalText.text));
        // Clicks that chain nothing fail the round, each costing a life from 6 down to 0; the next
        // click waits until hasClicked resets.
        for (int lives = 5; lives >= 0; lives--)
        {
            Click();
            StepUntil(() => mb.lives == lives);
            Assert.True(mb.tryAgainText.activeSelf);
            if (lives > 0) StepUntil(() => !mb.hasClicked);
        }
        // Losing the last life sends the score kept from round 1.
        Assert.Equal((400, "MBMedium"), Sent(game, Tags.MineBuster));
        var end = mb.endScreen;
        Assert.Equal(("400", "2", "2"), (end.scoreNum.text, end.creditsNum.text, end.blueMineNum.text));
        Assert.True(end.gameObject.activeSelf && end.loseDisplay.activeSelf && end.mediumText.activeSelf);
    }

    [Fact]
    public void MineBuster_AsteroidsVulturesAndAnExtraLifeScoreAndLeaveWithTheirRound()
    {
        using var game = new Game();
        var mb = Buster(1);
        // Seeds the round's private rand with the first seed whose first Next(0, 10) is 5, so the
        // round's random choices are fixed.
        Set(mb.GetComponent<MB_RoundInfo>(), "rand", new System.Random(Enumerable.Range(0, 99).First(s => new System.Random(s).Next(0, 10) == 5)));
        mb.currentRound = 13;
        mb.GenerateNewRound(); // round 14: 4 vultures fly in a second apart, and an extra life
        // 3.5 s lets the four droids, a second apart, arrive.
        Engine.Run(3.5f);
        var droids = Object.FindObjectsOfType<MB_VultureDroid>();
        var life = Object.FindObjectOfType<MB_ExtraLife>();
        Assert.Equal(4, droids.Length);
        Click();
        Engine.Run(0.8f);
        foreach (var c in new Component[] { Object.FindObjectOfType<MB_Asteroid>(), droids[0], droids[0], life }) Touch(c, Opening); // a second blast while the droid explodes
        // Scores 50 for the asteroid and 750 for the droid, counted once despite the second blast;
        // the extra life raises the lives from 6 to 7.
        Assert.Equal((50 + 750, 1, 1, 7), (mb.score, mb.destroyedAsteroids, mb.destroyedVultureDroids, mb.lives));
        // The seventh life sprite, at index 6, is shown.
        Assert.True(mb.livesSprites[6].activeSelf);
        mb.GenerateNewRound();
        Engine.Step();
        Assert.True(life == null); // cleared with its round
    }

    [Fact]
    public void MineBuster_AnOpeningBlastRelitByChainedMinesStillFinishesAndTheRoundEnds()
    {
        using var game = new Game();
        // Door 0 selects the other difficulty.
        var mb = Buster(0);
        var mines = Object.FindObjectsOfType<MB_Mine>();
        Click();
        Engine.Run(2f);
        var start = Opening;
        Touch(mines[0], start);
        Engine.Run(0.3f);
        Touch(start, mines[0]); // the growing mine blast relights the opening one
        Engine.Run(0.8f);
        Touch(mines[1], mines[0]);
        Engine.Run(0.1f);
        Assert.True(Blast(start).enabled); // lit again after its first run
        Touch(start, mines[1]);
        // Bounded at 900 steps; the assertion after it fails if the round never ends.
        StepUntil(() => mb.roundEndScreen.activeSelf, 900);
        Assert.True(mb.roundEndScreen.activeSelf);
    }
}
