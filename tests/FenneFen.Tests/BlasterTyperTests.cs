/*
 * Builds each minigame's scene by hand inside Engine.Build. Fill gives every unset field a plain
 * object, and the helpers add the targets, ships and text fields that the scripts look up by child
 * position, tag or name. Input is simulated frame by frame: Key presses and releases a key, and
 * Click also sets what lies under the pointer in the stub EventSystem. The tests then step the
 * engine until a screen shows, check the HUD and end-screen texts, and read the score message the
 * game sent to the server under its tag and game code.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using DarkRift;
using FenneFen;
using FenneFen.Minigames;
using FenneFen.Minigames.BlasterTraining;
using FenneFen.Minigames.StarTyper;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StarTyperGame = FenneFen.Minigames.StarTyper.StarTyper;

// Blaster Training and both Star Typer games, played from the "door" difficulty the hub's Teleport leaves to the score report.
public class BlasterTyperTests
{
    /// <summary>
    /// Connects first so that the end-of-game score report reaches the server; in the tests below
    /// door 0, 1 and 2 select easy, medium and hard.
    /// </summary>
    static Game Connected(int door)
    {
        var game = new Game();
        game.StartScreen();
        game.Until(() => game.Client.ConnectionState == ConnectionState.Connected);
        PlayerPrefs.SetInt("door", door);
        return game;
    }

    /// <summary>
    /// Adds a named child with the given components; worldPositionStays false leaves it at its
    /// parent's origin.
    /// </summary>
    static Transform Kid(Transform parent, string name, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    /// <summary>Gives every unset object/component field (and array, 10 long) of a scene script a plain object, as the scene would; project scripts get filled in turn.</summary>
    static void Fill(object o, Transform root)
    {
        foreach (var f in o.GetType().GetFields())
        {
            // e is the element type for an array and the field's own type otherwise.
            var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Skips static fields, fields the builder already set before calling Fill, and fields
            // of any type other than GameObject or a Component.
            if (f.IsStatic || f.GetValue(o) != null || (e != typeof(GameObject) && !e.IsSubclassOf(typeof(Component)))) continue;
            object Part(int i)
            {
                var t = Kid(root, f.Name + i);
                // A GameObject field gets one that carries a Text, so code calling
                // GetComponent<Text> on it finds one, as the RoundEnv loop in Blaster does.
                if (e == typeof(GameObject)) return t.gameObject.AddComponent<Text>().gameObject;
                // A Transform field takes the new child's own Transform instead of an added
                // component.
                if (e == typeof(Transform)) return t;
                var c = t.gameObject.AddComponent(e);
                // Project components also get an Animator and an AudioSource, and their own fields
                // are filled, with their object as the root for further children.
                if (e.Namespace.StartsWith("FenneFen")) { t.gameObject.AddComponent<Animator>(); t.gameObject.AddComponent<AudioSource>(); Fill(c, t); }
                return c;
            }
            if (!f.FieldType.IsArray) { f.SetValue(o, Part(0)); continue; }
            // Arrays always get 10 elements, named with the field name and an index from 0 to 9.
            var a = Array.CreateInstance(e, 10);
            for (int i = 0; i < 10; i++) a.SetValue(Part(i), i);
            f.SetValue(o, a);
        }
    }

    /// <summary>
    /// Press, one frame, release, one frame: key-down and key-up land in different frames, so a
    /// script polling for either one sees it.
    /// </summary>
    static void Key(string letter)
    {
        var k = Enum.Parse<KeyCode>(letter);
        Input.Press(k);
        Engine.Step();
        Input.Release(k);
        Engine.Step();
    }

    // ---- Blaster Training ----
    static BTManager Blaster()
    {
        BTManager bt = null;
        // All wiring happens inside Build; the Step after it runs the first frame.
        Engine.Build(() =>
        {
            Game.Make<EventSystem>("EventSystem");
            bt = Game.Make<BTManager>("BlasterTraining");
            var root = bt.transform;
            bt.gameObject.AddComponent<AudioSource>();
            // BTAudio's clip arrays get five and three null slots; the second test puts in real
            // clips where a sound is checked.
            var audio = bt.gameObject.AddComponent<BTAudio>();
            (audio.blasterSound, audio.bodyShots) = (new AudioClip[5], new AudioClip[3]);
            var bonus = bt.gameObject.AddComponent<BTBonusManager>();
            // Fill runs after the hand-set components and before the overrides below, which
            // replace what it gave some of the fields.
            Fill(bt, root);
            // The mask objects get canvases at sorting order 10; the cover in the second test sits
            // above them at 20.
            foreach (var f in typeof(BTManager).GetFields().Where(f => f.Name.StartsWith("mask")))
                ((GameObject)f.GetValue(bt)).AddComponent<Canvas>().sortingOrder = 10;
            // These score-text fields get Floaters in place of Fill's plain objects.
            foreach (var n in new[] { "HitScoreText", "CriticalScoreText", "HitAllyText", "GoalScoreText", "HitBodyText" })
                typeof(BTManager).GetField(n).SetValue(bt, Floater(root));
            bonus.bonusScoreText = Floater(root);
            bonus.bonusTarget = Kid(root, "BonusTarget", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BTBonusTarget)).gameObject;
            bonus.bonusTarget.SetActive(false);
            bonus.spawnPoint = Kid(root, "BonusSpawn");
            // The bonus spawn point sits 100 above the origin. The four targets that follow get
            // health 1 for B1, Clone and Jedi and 2 for B2.
            bonus.spawnPoint.position = new Vector3(0, 100);
            (bt.b1, bt.b2, bt.clone, bt.jedi) = (Target(bt, "B1", 1), Target(bt, "B2", 2), Target(bt, "Clone", 1), Target(bt, "Jedi", 1));
            // The end, round-complete and bonus screens start hidden, so when activeSelf turns
            // true the game has shown them.
            bt.EndScreen.SetActive(false);
            bt.RoundCompleteUI.SetActive(false);
            bt.BonusRoundText.SetActive(false);
            foreach (var env in bt.RoundEnv) env.GetComponent<Text>().text = "0,2";
        });
        Engine.Step();
        return bt;
    }

    static GameObject Floater(Transform root)
    {
        // One Text serves as every text field of its BTText, with the manager's root as parent; it
        // starts hidden.
        var t = Game.Make<Text>("Floater", root);
        t.gameObject.AddComponent<Outline>();
        var b = t.gameObject.AddComponent<BTText>();
        (b.hitScoreText, b.criticalText, b.hitAllyText, b.goalReachedText, b.hitBodyText, b.parent) = (t, t, t, t, t, root.gameObject);
        t.gameObject.SetActive(false);
        return t.gameObject;
    }

    /// <summary>A target: root (BTTarget, BTMovement) / frame / body image (B2 sprites) / hit / boxes / head + chest colliders.</summary>
    static GameObject Target(BTManager bt, string tag, float health)
    {
        var go = new GameObject(tag, typeof(RectTransform)) { tag = tag };
        var t = go.AddComponent<BTTarget>();
        t.Health = health;
        var m = go.AddComponent<BTMovement>();
        // BTMovement's mask fields take the manager's mask objects of the same names, so the
        // targets and the manager share them.
        foreach (var f in typeof(BTMovement).GetFields().Where(f => f.Name.StartsWith("mask")))
            f.SetValue(m, typeof(BTManager).GetField(f.Name).GetValue(bt));
        var body = Kid(Kid(go.transform, "Frame"), "Body", typeof(Image), typeof(BT_B2Script), typeof(Animator));
        body.GetComponent<BT_B2Script>().animationSprites = new Sprite[3];
        (t.enemy, t.hologram) = (body.gameObject, body.GetComponent<Animator>());
        var boxes = Kid(Kid(body, "Hit"), "Boxes");
        // Head comes before Chest in child order, which is why Head and Chest below take colliders
        // 0 and 1.
        Kid(boxes, "Head", typeof(BoxCollider2D)).tag = "Head";
        Kid(boxes, "Chest", typeof(BoxCollider2D));
        // Targets start inactive, and Live counts only the active ones.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// stats is private, so the score is read through reflection.
    /// </summary>
    static BTStats Stats(BTManager bt) => (BTStats)typeof(BTManager).GetField("stats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bt);
    /// <summary>
    /// The targets that are active, carry one of the given tags and still have health.
    /// </summary>
    static GameObject[] Live(BTManager bt, params string[] tags) =>
        bt.enemies.Where(e => e && e.activeSelf && tags.Contains(e.tag) && e.GetComponent<BTTarget>().Health > 0).ToArray();
    static GameObject Head(GameObject t) => t.GetComponentsInChildren<BoxCollider2D>(true)[0].gameObject;
    static GameObject Chest(GameObject t) => t.GetComponentsInChildren<BoxCollider2D>(true)[1].gameObject;

    /// <summary>A click with these UI objects under the pointer; returns the score change.</summary>
    static int Click(BTManager bt, params GameObject[] under)
    {
        int before = Stats(bt).score;
        EventSystem.current.pointerHits.Clear();
        // The hits are listed topmost first, so a cover passed before a head is the object that
        // counts as under the pointer.
        EventSystem.current.pointerHits.AddRange(under.Select(g => new RaycastResult { gameObject = g }));
        // A mouse press and a release, one frame each; the method returns the score difference
        // over both frames.
        Input.Press(KeyCode.Mouse0);
        Engine.Step();
        Input.Release(KeyCode.Mouse0);
        Engine.Step();
        return Stats(bt).score - before;
    }

    /// <summary>Shoots heads (or, in a bonus round, the thrown bonus target) until the HUD's goal is met, then waits out the clock.</summary>
    static void PlayRound(BTManager bt)
    {
        // One frame first, so that the HUD shows this round's goal.
        Engine.Step();
        // The goal carries a thousands comma, so "2,500" parses to 2500.
        int goal = int.Parse(bt.ScoreGoalText.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        if (bt.BonusRoundText.activeSelf)
        {
            // Waits up to 400 frames, 20 ms apart (about 8 s), for the bonus target to appear,
            // then queues a 2D hit on its collider.
            for (int i = 0; i < 400 && Object.FindObjectOfType<BTBonusTarget>() == null; i++) { Thread.Sleep(20); Engine.Step(); }
            Physics2D.Hits.Add(new RaycastHit2D { collider = Object.FindObjectOfType<BTBonusTarget>().GetComponent<BoxCollider2D>() });
        }
        // Puts every live B1 and B2 head under the pointer and clicks, up to 500 times, until the
        // goal is met.
        for (int i = 0; i < 500 && Stats(bt).score < goal; i++) Click(bt, Live(bt, "B1", "B2").Select(Head).ToArray());
        // Then waits in quarter-second steps, up to 75 s, for the round-complete or end screen.
        for (int i = 0; i < 300 && !bt.RoundCompleteUI.activeSelf && !bt.EndScreen.activeSelf; i++) Engine.Step(0.25f);
    }

    [Fact]
    public void BlasterTraining_NineRoundsAndThreeBonusRoundsReachTheWinScreenAndReportTheScore()
    {
        using var game = Connected(0);
        var bt = Blaster();
        Thread.Sleep(800);  // targets come out on the wall clock (DateTime.Now)
        Engine.Step();
        // On the easy door exactly one target is out after the wait, and the goal is 2,500.
        Assert.Single(bt.enemies, e => e.activeSelf);
        Assert.Equal("2,500", bt.ScoreGoalText.text);
        for (int round = 1; round <= 9; round++)
        {
            bt.SpawnTime = 0;  // each round sets its own; from here one comes out every frame
            Engine.Step();
            Assert.Equal($"{round} / 10", bt.RoundText.text);
            Assert.Contains(bt.enemies, e => e.activeSelf);
            // In round 2 the test waits for an allied Clone; a hit on its head costs 500 points
            // and shows a " - 500" floater.
            if (round == 2)
            {
                for (int i = 0; i < 300 && Live(bt, "Clone").Length == 0; i++) Engine.Step();
                var ally = Live(bt, "Clone")[0];
                Assert.Equal(-500, Click(bt, Head(ally)));
                Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == " - 500");
            }
            PlayRound(bt);
            Assert.True(bt.RoundCompleteUI.activeSelf);
            // The round-complete screen shows the round's own score from stats.
            Assert.Equal(Stats(bt).roundScore.ToString(), bt.roundScoreText.GetComponent<Text>().text);
            bt.SetupNextRound();
            // Rounds 3, 6 and 9 are followed by a bonus round, which BonusRoundText marks.
            if (round is 3 or 6 or 9)
            {
                Assert.True(bt.BonusRoundText.activeSelf);
                Engine.Step();
                Assert.Equal(round < 9 ? $"{round} / 10" : "10 / 10", bt.RoundText.text);  // after round 9 the final bonus round
                PlayRound(bt);
                // After the last bonus round the end screen comes without another SetupNextRound.
                if (round < 9) bt.SetupNextRound();
            }
        }
        // A win shows Next instead of Done, along with the easy title.
        Assert.True(bt.EndScreen.activeSelf && bt.NextButton.activeSelf && !bt.DoneButton.activeSelf && bt.GameTitleEasy.activeSelf);
        Assert.Equal("You Win!", bt.WinLoseText.text);
        int score = Stats(bt).score;
        // n0 with the invariant culture adds thousands commas: 12345 becomes "12,345".
        Assert.Equal(score.ToString("n0", CultureInfo.InvariantCulture), bt.ScoreTextEndScreen.text);
        // Credits are score / 180 in integer division, so 36000 gives 200; the win puts them in
        // the tenth credit text.
        Assert.Equal((score / 180).ToString(), bt.CreditText[9].text);
        Assert.True(int.Parse(bt.KillsText.text) > 10 && int.Parse(bt.LongestKillsStreakText.text) > 1 && bt.AccuracyEndScreenText.text.EndsWith("%"));
        // The report carries the score as an Int32, then the code "BT".
        var sent = game.Expect(Tags.BlasterTraining).GetReader();
        Assert.Equal(score, sent.ReadInt32());
        Assert.Equal("BT", sent.ReadString());
    }

    [Fact]
    public void BlasterTraining_HeadsCountDoubleCoverBlocksARightSliderComesBackRightAndAMissedGoalLoses()
    {
        using var game = Connected(0);
        var bt = Blaster();
        // A cover canvas at order 20 lies above the masks at order 10.
        var cover = Kid(bt.transform, "Fog", typeof(Canvas)).gameObject;
        (cover.tag, cover.GetComponent<Canvas>().sortingOrder) = ("Cover", 20);
        // The B1 that starts at local x 400, on the right-hand side.
        var right = bt.enemies.First(e => e.tag == "B1" && e.transform.localPosition.x == 400);
        bt.SpawnTime = 0;
        // Waits until it and at least two other B1s are out.
        for (int i = 0; i < 600 && !(right.activeSelf && Live(bt, "B1").Length >= 3); i++) Engine.Step();
        var others = Live(bt, "B1").Where(e => e != right).ToArray();
        // A 60-second critical clip keeps the source playing, so isPlaying tells which clip a hit
        // chose.
        var audio = bt.GetComponent<BTAudio>();
        (audio.critical, audio.bodyShots) = (new AudioClip { length = 60 }, new[] { new AudioClip(), new AudioClip(), new AudioClip() });

        // A chest hit scores 55 to 63 and a head hit 110 to 118, about twice as much.
        Assert.InRange(Click(bt, Chest(others[0])), 55, 63);
        Assert.False(bt.GetComponent<AudioSource>().isPlaying);  // a body clip (placeholder), not the minute-long critical one
        Assert.InRange(Click(bt, Head(others[1])), 110, 118);
        Assert.True(bt.GetComponent<AudioSource>().isPlaying);  // the critical clip
        // With the cover listed first the shot is blocked and scores nothing; the same head
        // uncovered scores.
        Assert.Equal(0, Click(bt, cover, Head(right)));
        Assert.True(Click(bt, Head(right)) > 100);
        for (int i = 0; i < 60 && right.activeSelf; i++) Engine.Step();
        Assert.Equal(400, right.transform.localPosition.x);  // reset to its own side

        // The goal is never reached, so the clock runs out into a loss.
        for (int i = 0; i < 300 && !bt.EndScreen.activeSelf; i++) Engine.Step(0.25f);
        int score = Stats(bt).score;
        Assert.Equal("You Lose!", bt.WinLoseText.text);
        Assert.True(bt.DoneButton.activeSelf && !bt.NextButton.activeSelf && !bt.HUDParent.activeSelf);
        // Three hits from four clicks give 75%, with three kills and a longest streak of 1.
        Assert.Equal(new[] { score.ToString(), "3", "1", "75%", (score / 180).ToString() },
            new[] { bt.ScoreTextEndScreen.text, bt.KillsText.text, bt.LongestKillsStreakText.text, bt.AccuracyEndScreenText.text, bt.CreditText[0].text });
        var sent = game.Expect(Tags.BlasterTraining).GetReader();
        Assert.Equal(score, sent.ReadInt32());
        Assert.Equal("BT", sent.ReadString());
    }

    [Fact]
    public void BlasterTraining_MediumDoorSetsGoalAndCollidersAndQuitReportsTheScore()
    {
        using var game = Connected(1);
        var bt = Blaster();
        Engine.Step();
        // Door 1 doubles the goal to 5,000 and enables only the medium colliders.
        Assert.Equal("5,000", bt.ScoreGoalText.text);
        Assert.True(bt.MediumCollider[0].activeSelf && !bt.EasyCollider[0].activeSelf && !bt.HardCollider[0].activeSelf);
        // Quitting at once shows zeros and still reports a score of 0 under "BT".
        bt.ShowQuitScreen();
        Assert.Equal(new[] { "You Quit!", "0", "0", "0%" }, new[] { bt.WinLoseText.text, bt.ScoreTextEndScreen.text, bt.CreditText[0].text, bt.AccuracyEndScreenText.text });
        Assert.True(bt.GameTitleMedium.activeSelf && !bt.GameTitleEasy.activeSelf && bt.DoneButton.activeSelf);
        var sent = game.Expect(Tags.BlasterTraining).GetReader();
        Assert.Equal(0, sent.ReadInt32());
        Assert.Equal("BT", sent.ReadString());
    }

    // ---- Star Typer, the single-class game ----
    static StarTyperGame Typer()
    {
        StarTyperGame st = null;
        Engine.Build(() =>
        {
            st = Game.Make<StarTyperGame>("StarTyper");
            var root = st.transform;
            // Bank builds one difficulty with spawn rate 1, speed multiplier 1 and the words JEDI,
            // YODA and MACE.
            StarTyperGame.DifficultyDict Bank(StarTyperGame.Difficulty d, int ships, int lives, int bossLives, int laps) =>
                new StarTyperGame.DifficultyDict { difficultyTag = d, enemySpawnRate = 1, enemiesInRound = ships, lives = lives, bossLives = bossLives, words = new[] { "JEDI", "YODA", "MACE" }, bossLaps = laps, enemySpeedMult = 1 };
            // Easy and medium: three ships, three lives and a one-life boss with 100 laps. Hard:
            // no ships, two lives and a five-life boss with one lap.
            st.difficultyBank = new[] { Bank(StarTyperGame.Difficulty.Easy, 3, 3, 1, 100), Bank(StarTyperGame.Difficulty.Medium, 3, 3, 1, 100), Bank(StarTyperGame.Difficulty.Hard, 0, 2, 5, 1) };
            // The player has the children Ship, Shield and a hidden Laser; the tests read child 0
            // being active as the ship being alive.
            st.Player = Kid(root, "Player").gameObject;
            st.Player.transform.position = new Vector3(0, -100);
            Kid(st.Player.transform, "Ship", typeof(Animator));
            Kid(st.Player.transform, "Shield");
            Kid(st.Player.transform, "Laser").gameObject.SetActive(false);
            var box = Kid(root, "Enemies");
            // Enemy is the ship template and the first child of Enemies, with DelayedDisable off
            // and DeleteObject set. Boss is the second child, so spawned ships start at index 2.
            st.Enemy = Kid(box, "Enemy", typeof(DelayedDisable)).gameObject;
            st.Enemy.transform.position = new Vector3(0, 300);
            (st.Enemy.GetComponent<DelayedDisable>().enabled, st.Enemy.GetComponent<DelayedDisable>().DeleteObject) = (false, true);
            Kid(Kid(st.Enemy.transform, "Live"), "Letter", typeof(Text));
            Kid(st.Enemy.transform, "Wreck").gameObject.SetActive(false);
            st.Boss = Kid(box, "Boss").gameObject;
            st.Boss.transform.position = new Vector3(0, 195);
            Kid(Kid(st.Boss.transform, "Body", typeof(Animator)), "Word", typeof(Text));
            Kid(st.Boss.transform, "Wreck").gameObject.SetActive(false);
            Kid(Kid(st.Boss.transform, "Sparks"), "Spark").gameObject.SetActive(false);
            // Four screen end points at y 190, with x at -200, 200, 0 and 0.
            st.ScreenEndPoints = new[] { -200, 200, 0, 0 }.Select(x => { var t = Kid(root, "End"); t.position = new Vector3(x, 190); return t.gameObject; }).ToArray();
            st.MutliplierPopup = Kid(root, "Popup").gameObject;
            Kid(st.MutliplierPopup.transform, "Icon");
            Kid(st.MutliplierPopup.transform, "Label", typeof(Text));
            Fill(st, root);
            // The round, win, loss and boss screens start hidden.
            foreach (var ui in new[] { st.NextRoundUI, st.GameWonUI, st.GameLostUI, st.BossRoundUI }) ui.SetActive(false);
        });
        Engine.Step();
        return st;
    }

    /// <summary>Types what is on screen: the first live ship's letter, else the boss's next letter.</summary>
    static void TypeWhatIsShown(StarTyperGame st)
    {
        var box = st.Enemy.transform.parent;
        // Spawned ships follow the Enemy and Boss templates; a ship's first child is active while
        // the ship is alive.
        var ship = Enumerable.Range(2, box.childCount - 2).Select(box.GetChild).FirstOrDefault(s => s.GetChild(0).gameObject.activeSelf);
        var word = st.Boss.transform.GetChild(0).GetComponentInChildren<Text>(true).text;
        // The next boss letter is the one after the last '>', or index 0 when there is none; for
        // "<b>JE</b>DI" next is 9, the D.
        int next = word.LastIndexOf('>') + 1;
        // A live ship's letter comes before the boss's. The boss is typed only during its round,
        // while its body shows and letters remain.
        if (ship) Key(ship.GetComponentInChildren<Text>().text);
        else if (st.BossRoundUI.activeSelf && st.Boss.transform.GetChild(0).gameObject.activeSelf && next < word.Length) Key(word[next].ToString());
        Engine.Step();
    }

    [Fact]
    public void StarTyper_LettersShootShipsBossWordsEndRoundsAndRoundThreeWinsCreditsAndReportsTheScore()
    {
        using var game = Connected(0);
        var st = Typer();
        st.PlayGame();
        // Round, streak, score and multiplier as shown after rounds 1 and 2.
        var summaries = new[] { "1 7 140 1", "2 30 1060 4" };
        for (int round = 1; round <= 3; round++)
        {
            // Up to 3000 keys per round, until the round or win screen shows; round 3 ends the
            // game.
            for (int i = 0; i < 3000 && !st.NextRoundUI.activeSelf && !st.GameWonUI.activeSelf; i++) TypeWhatIsShown(st);
            if (round == 3) break;
            Assert.Equal(summaries[round - 1], string.Join(" ", st.NextRoundRound.text, st.NextroundStreak.text, st.NextRoundScore.text, st.NextRoundMutiplier.text));
            st.NextRound();
        }
        Assert.True(st.GameWonUI.activeSelf);
        // The final score is 3360, with 13 credits and a multiplier of x6, and no life is lost.
        Assert.Equal(new[] { "3360", "13", "MULTIPLIER: x6" }, new[] { st.FinalScore.text, st.CreditsEarned[0].text, st.MutliplierPopup.GetComponentInChildren<Text>().text });
        Assert.All(st.LifeIcons.Take(3), l => Assert.True(l.activeSelf));
        var sent = game.Expect(Tags.StarTyper).GetReader();
        Assert.Equal(3360, sent.ReadInt32());
        Assert.Equal("ST", sent.ReadString());
        Engine.Run(2f);
        Assert.False(st.NextRoundUI.activeSelf);  // no round 4 after the win
    }

    [Fact]
    public void StarTyper_BossHeadsForTheLeftEndAWrongLetterCostsALifeAndUsedUpLapsDiveFromTheCentreToTheLoss()
    {
        // Hard: no ships, the boss round at once, two lives and one lap.
        using var game = Connected(2);
        var st = Typer();
        st.PlayGame();
        Engine.Run(1.5f);
        Assert.True(st.BossRoundUI.activeSelf);
        Assert.True(st.Boss.transform.position.x < -30);  // on its way to the left end
        // Q is in none of the words, so it is a wrong letter and takes a life.
        Key("Q");
        Assert.Equal(new[] { true, false }, st.LifeIcons.Take(2).Select(l => l.activeSelf));
        // Up to 1500 frames until the player's ship child goes inactive; by then the boss is near
        // x 0.
        for (int i = 0; i < 1500 && st.Player.transform.GetChild(0).gameObject.activeSelf; i++) Engine.Step();
        Assert.InRange(st.Boss.transform.position.x, -10f, 10f);
        Assert.False(st.GameLostUI.activeSelf);
        // The loss screen comes about 3 s after the ship is lost, and the score is 0.
        Engine.Run(3.1f);
        Assert.True(st.GameLostUI.activeSelf);
        Assert.Equal("0", st.LScore.text);

        // The last life mistyped away while the boss still has laps to patrol: the loss screen comes 3 s later too.
        PlayerPrefs.SetInt("door", 1);
        st = Typer();
        st.PlayGame();
        for (int i = 0; i < 3000 && !st.BossRoundUI.activeSelf; i++) TypeWhatIsShown(st);
        for (int i = 0; i < 3; i++) Key("Q");
        Assert.False(st.Player.transform.GetChild(0).gameObject.activeSelf || st.GameLostUI.activeSelf);
        Engine.Run(3.1f);
        Assert.True(st.GameLostUI.activeSelf);
    }

    // ---- Star Typer stages ----
    static STGame Stages()
    {
        STGame g = null;
        Engine.Build(() =>
        {
            // Templates sit under an inactive Prefabs object, so only their copies are active.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            g = Game.Make<STGame>("STGame");
            var root = g.transform;
            g.player = Kid(root, "Player", typeof(Image), typeof(Animator), typeof(BoxCollider2D), typeof(STPlayerShip)).GetComponent<STPlayerShip>();
            // The player sits at y -250 with a 40x40 collider.
            g.player.transform.localPosition = new Vector3(0, -250);
            g.player.GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
            (g.player.lifePrefab, g.player.laserPrefab) = (Kid(prefabs.transform, "Life", typeof(Image)).gameObject, Kid(prefabs.transform, "Laser", typeof(Image)).gameObject);
            g.player.livesContainer = (RectTransform)Kid(root, "Lives", typeof(Image));
            g.stageScreen = Kid(root, "StageScreen", typeof(Canvas), typeof(EndStageScreen)).GetComponent<EndStageScreen>();
            Kid(g.stageScreen.transform, "FieldContainer", typeof(Image));
            var field = Kid(prefabs.transform, "Field", typeof(Image), typeof(Animator), typeof(EndStageScreenField)).GetComponent<EndStageScreenField>();
            (field.labelTF, field.valueTF, field.anim) = (Kid(field.transform, "Label", typeof(Text)).GetComponent<Text>(), Kid(field.transform, "Value", typeof(Text)).GetComponent<Text>(), field.GetComponent<Animator>());
            g.stageScreen.fieldPrefab = field.gameObject;
            // Fill supplies the remaining fields; then the notification gets its Message text and
            // the end screen's hideEvertying starts hidden.
            Fill(g, root);
            Kid(g.notif.transform, "Message", typeof(Text));
            g.endScreen.hideEvertying.SetActive(false);
            var spawner = Game.Make<STEnemySpawner>("Spawner", root);
            // Builds a ship template of the given type with an Image, a 40x40 collider and a Key
            // text for its letter.
            GameObject Ship(Type type)
            {
                var s = (STEnemyShip)Kid(prefabs.transform, type.Name, typeof(Image), typeof(Animator), typeof(BoxCollider2D), type).GetComponent(type);
                (s.image, s.textField, s.GetComponent<BoxCollider2D>().size) = (s.GetComponent<Image>(), Kid(s.transform, "Key", typeof(Text)).GetComponent<Text>(), new Vector2(40, 40));
                return s.gameObject;
            }
            (spawner.enemyPrefab, spawner.bossPrefab) = (Ship(typeof(STEnemyShip)), Ship(typeof(STEnemyBoss)));
            Fill(spawner, root);
        });
        Engine.Step();
        return g;
    }

    [Fact]
    public void StarTyperStages_ShipsMultiplierBossAfterStageTimeResultsNextStageAndLosingEveryLifeLosesAndReports()
    {
        using var game = Connected(0);
        var g = Stages();
        var spawner = STEnemySpawner.Instance;
        int kills = 0;
        for (int i = 0; i < 5000; i++)  // every ship's letter, until the boss has come and no ship is left
        {
            // The first live ship that is neither marked nor the boss; once none is left and the
            // boss is out, the stage phase is over.
            var ship = spawner.enemies.FirstOrDefault(e => e.Alive && !e.isMarked() && !e.IsBoss);
            if (ship == null && spawner.enemies.Any(e => e.IsBoss)) break;
            if (ship == null) { Engine.Step(); continue; }
            // Letters come from the home row: the ship's text must be part of "ASDFGHJKL".
            Assert.Contains(ship.textField.text, "ASDFGHJKL");
            Key(ship.textField.text);
            // 0.2 s lets the laser land before the next letter.
            Engine.Run(0.2f);
            kills++;
        }
        // The boss comes after the stage time, 45 to 48 s in.
        Assert.InRange(Time.time, 45f, 48f);
        // The multiplier grows by one for every ten hits, so 23 kills give 3x; the notification
        // begins "Multiplier: ", which is 12 characters.
        Assert.Equal(new[] { kills.ToString(), $"{1 + kills / 10}x", "Multiplier: " }, new[] { g.tfHits.text, g.tfMultiplier.text, g.notif.GetComponentInChildren<Text>(true).text[..12] });
        var boss = (STEnemyBoss)spawner.enemies.Single(e => e.IsBoss);
        for (int word = 1; word <= 5; word++)
        {
            var w = boss.word;
            for (int letter = 0; letter < w.Length; letter++)
            {
                Key(w[letter].ToString());
                // 0.4 s per letter lets each laser land, except before the repeated last key.
                if (word < 5 || letter < w.Length - 1) Engine.Run(0.4f);
            }
            if (word == 5) Key(w[^1].ToString());  // a fast typist's next key, before the last laser lands
        }
        Engine.Run(0.5f);
        // Kill k, counted from 0, scores 20 times its multiplier; four boss words score 200 times
        // the final multiplier and the fifth scores 200. For 23 kills: 200 + 400 + 180 + 2400 +
        // 200 = 3380.
        int score = Enumerable.Range(0, kills).Sum(k => 20 * (1 + k / 10)) + 4 * 200 * (1 + kills / 10) + 200;  // the stray key reset the multiplier
        var rows = g.stageScreen.GetComponentsInChildren<EndStageScreenField>().Select(f => f.labelTF.text + " " + f.valueTF.text);
        Assert.Equal(new[] { "ROUND 1", $"Stage Score: {score}", $"Biggest Multiplier: {1 + kills / 10}", $"Highest Streak: {kills}" }, rows);

        // The stage screen's button starts round 2 with hits and multiplier reset.
        g.stageScreen.onButtonPressed();
        Assert.Equal(new[] { "2", "0", "1x" }, new[] { g.tfRound.text, g.tfHits.text, g.tfMultiplier.text });
        Engine.Run(3f);

        // A double-tapped letter, then a second ship's letter, all before the ship reaches the first one:
        // it fires from under each ship in turn, and flies on to the second after the spent repeat.
        STEnemyShip[] two = null;
        // Waits for two live ships with different letters.
        for (int i = 0; i < 1000 && !((two = spawner.enemies.Where(e => e.Alive && !e.IsBoss).ToArray()).Length >= 2 && two[0].textField.text != two[1].textField.text); i++) Engine.Step();
        var fired = new System.Collections.Generic.Dictionary<GameObject, float>();
        Key(two[0].textField.text);
        Key(two[0].textField.text);
        Key(two[1].textField.text);
        for (int i = 0; i < 60; i++)
        {
            // Records each laser's x the first time it is seen, since TryAdd keeps that first
            // value; the player's own tween is left out.
            foreach (var laser in Object.FindObjectsOfType<STTweendTranslation>().Where(t => t.gameObject != g.player.gameObject)) fired.TryAdd(laser.gameObject, laser.transform.localPosition.x);
            Engine.Step();
        }
        // Each laser starts under its ship's target x, compared to two decimals.
        Assert.Equal(two.Take(2).Select(e => Math.Round(e.getTargetX(), 2)), fired.Values.Select(x => Math.Round(x, 2)));
        Assert.False(two[1].Alive);
        score += 2 * 20;  // both at 1x: the repeat is a miss

        // The last life goes to a ship that slips out at the bottom just after its letter is typed.
        STEnemyShip late = null;
        // A ship already below y -280, near the bottom.
        for (int i = 0; i < 2000 && (late = spawner.enemies.FirstOrDefault(e => e.Alive && !e.IsBoss && e.transform.localPosition.y < -280)) == null; i++) Engine.Step();
        // The bottom edge is -275 less half the ship's height.
        float bottom = -275 - ((RectTransform)late.transform).rect.height / 2;
        // Z is no ship's letter, so each press costs a life, down to one.
        for (int i = 0; i < 10 && g.player.lives > 1; i++) Key("Z");
        // Waits until the ship is within 2 of that edge, then types its letter.
        for (int i = 0; i < 100 && late.transform.localPosition.y > bottom + 2; i++) Engine.Step();
        Key(late.textField.text);
        Engine.Run(0.5f);
        Assert.True(g.isGameOver);
        for (int i = 0; i < 10 && !g.isGameOver && !g.endScreen.hideEvertying.activeSelf; i++) Key("Z");
        // Credits are ceil(ln(score) x 0.0025 x score); 3380 gives about 68.66, so 69.
        Assert.Equal(new[] { "YOU LOSE!", score.ToString(), Math.Ceiling(Math.Log(score) * 0.0025 * score).ToString(), " EASY" },
            new[] { g.endScreen.winLooseText.text, g.endScreen.scoreText.text, g.endScreen.creditsText.text, g.endScreen.level.text });
        Assert.True(g.endScreen.looseBG.activeSelf && !g.endScreen.winBG.activeSelf && !g.mainUI.activeSelf);
        // The report carries the score and "STEasy".
        var sent = game.Expect(Tags.StarTyper).GetReader();
        Assert.Equal(score, sent.ReadInt32());
        Assert.Equal("STEasy", sent.ReadString());
    }
}
