/*
 * Tests the memory card game, the platform strategy game and the side-scrolling shooter by
 * building their objects inside Engine.Build. Each test then advances time with Engine.Step and
 * Engine.Run, feeds input through Input.Press, Input.SetAxis and the Physics.Hits list, and
 * asserts on the resulting state. Shared helpers build each game: Memory makes the card grid and
 * timer; Platform, Troop and Base make the strategy pieces, filling fields by reflection; Shooter
 * makes the ship, laser and enemy templates. Static values such as GFStats.energy and
 * GFStats.faction are set by the tests themselves before building.
 */
using System;
using System.IO;
using System.Linq;
using FenneFen;
using FenneFen.Minigames;
using FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts;
using FenneFen.Minigames.HoloScramble;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The memory card game, the platform strategy game and the side-scrolling shooter at the top of the minigames.
public class RootGamesTests
{
    // ---- memory game ----
    static GameManager Memory(int difficulty = 1)
    {
        // Stays null until the build closure assigns it.
        GameManager gm = null;
        Engine.Build(() =>
        {
            gm = Game.Make<GameManager>("GameManager");
            // Difficulty is set before the first step, so the first round and the timer both use
            // it.
            gm.difficulty = difficulty;
            gm.canvas = Game.Make<Canvas>("Canvas");
            gm.cardContainer = Game.Make<Image>("Cards", gm.canvas.transform);
            // This is the only card made here, the reference card; every other card the tests see
            // comes from the game.
            var card = Game.Make<Image>("Card", gm.cardContainer.transform).gameObject.AddComponent<Card>();
            card.Back = new GameObject("Back");
            card.Back.transform.SetParent(card.transform);
            card.manager = gm;
            gm.referenceCard = card;
            // Creates fifteen distinct sprites, c0 to c14. Pairs groups cards by sprite object, so
            // each sprite forms one pair; the last round reached in the first test uses all
            // fifteen.
            gm.sprites = Enumerable.Range(0, 15).Select(i => new GameManager.Sprites { id = "c" + i, sprite = Sprite.Create(null, new Rect(0, 0, 10, 10), Vector2.zero) }).ToArray();
            gm.hologram1 = Game.Make<Image>("Hologram1", gm.canvas.transform);
            gm.hologram2 = Game.Make<Image>("Hologram2", gm.canvas.transform);
            gm.hologramLight1 = new GameObject("Light1");
            gm.hologramLight2 = new GameObject("Light2");
            gm.TimerObject = Game.Make<Text>("Timer", gm.canvas.transform).gameObject.AddComponent<HSTimer>();
            gm.TimerObject.manager = gm;
        });
        // One step after the build, so the first grid and the timer text are in place when Memory
        // returns.
        Engine.Step();
        return gm;
    }

    /// <summary>
    /// Cards showing the same sprite form one group; the tests expect every group to have exactly
    /// two.
    /// </summary>
    static Card[][] Pairs(GameManager gm) => gm.cardContainer.GetComponentsInChildren<Card>()
        .GroupBy(c => c.GetComponent<Image>().sprite).Select(g => g.ToArray()).ToArray();
    /// <summary>
    /// A card is face up when its Back child is inactive.
    /// </summary>
    static bool FaceUp(Card c) => !c.Back.activeSelf;
    static void Click(Card c) => c.OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void MemoryGame_MatchesScoreMismatchesCostAndFlipBackAndAClearedGridDealsTheNextRound()
    {
        using var game = new Game();
        var gm = Memory();
        var timer = gm.TimerObject.GetComponent<Text>();
        var pairs = Pairs(gm);
        // Difficulty 1 deals 6 pairs and starts the timer at 0:54.
        Assert.Equal(6, pairs.Length);
        Assert.All(pairs, p => Assert.Equal(2, p.Length));
        Assert.All(pairs.SelectMany(p => p), c => Assert.False(FaceUp(c)));
        Assert.Equal("0:54", timer.text);

        // Clicking two cards from different pairs turns both up and switches hologram light 2 on.
        // After 0.6 s both are face down again and the score is -100.
        Click(pairs[0][0]);
        Click(pairs[1][0]);
        Assert.True(FaceUp(pairs[0][0]) && FaceUp(pairs[1][0]));
        Assert.True(gm.hologramLight2.activeSelf);
        Engine.Run(0.6f);
        Assert.False(FaceUp(pairs[0][0]) || FaceUp(pairs[1][0]));
        Assert.Equal(-100, gm.score);

        // Matching all six pairs adds 650 each: -100 + 3900 = 3800.
        foreach (var p in pairs) { Click(p[0]); Click(p[1]); }
        Assert.Equal(-100 + 6 * 650, gm.score);
        // One step on a cleared grid deals round two, with 7 pairs and the timer at 0:59.
        Engine.Step();
        var round2 = Pairs(gm);
        Assert.Equal(7, round2.Length);
        Assert.All(round2.SelectMany(p => p), c => Assert.False(FaceUp(c)));
        Assert.Equal("0:59", timer.text);
        Click(round2[0][0]);
        // A match in round two stays face up and adds another 650 to the running score.
        Click(round2[0][1]);
        Assert.True(FaceUp(round2[0][0]) && FaceUp(round2[0][1]));
        Assert.Equal(-100 + 7 * 650, gm.score);

        foreach (var p in round2.Skip(1)) { Click(p[0]); Click(p[1]); }
        Engine.Step();
        // Each pass clears the whole grid and steps once. Afterwards roundNb is 9 and the grid
        // holds 15 pairs, one per sprite.
        for (int round = 3; round <= 9; round++) { foreach (var p in Pairs(gm)) { Click(p[0]); Click(p[1]); } Engine.Step(); }
        Assert.Equal(9, gm.roundNb);
        Assert.Equal(15, Pairs(gm).Length);
    }

    [Fact]
    public void MemoryGame_ACardClickedDuringTheMismatchPauseDoesNotStayFaceUp()
    {
        using var game = new Game();
        var gm = Memory();
        var pairs = Pairs(gm);
        Click(pairs[0][0]);
        Click(pairs[1][0]);
        // The third click comes while the mismatched two are still shown. After the 0.6 s pause
        // none of the three is face up, and the grid can still be cleared into round two.
        Click(pairs[2][0]);
        Engine.Run(0.6f);
        Assert.All(pairs.SelectMany(p => p), c => Assert.False(FaceUp(c)));
        foreach (var p in pairs) { Click(p[0]); Click(p[1]); }
        Engine.Step();
        Assert.Equal(7, Pairs(gm).Length);
    }

    [Fact]
    public void MemoryTimer_StartsByDifficultyShowsPaddedSecondsTurnsRedAndLosesTheRoundAtZero()
    {
        using var game = new Game();
        var gm = Memory(difficulty: 2);
        var timer = gm.TimerObject.GetComponent<Text>();
        // Difficulty 2 starts the timer at 0:44.
        Assert.Equal("0:44", timer.text);
        // 65.5 s shows as "1:05" in white: one minute and five whole seconds, padded to two
        // digits.
        gm.TimerObject.init(65.5f);
        Engine.Step();
        Assert.Equal("1:05", timer.text);
        Assert.Equal(Color.white, timer.color);
        // 58 s later 7.5 s remain, shown as "0:07" in red.
        Engine.Run(58f);
        Assert.Equal("0:07", timer.text);
        Assert.Equal(Color.red, timer.color);
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured to check for the "ROUND LOSE" line, and the finally block
        // puts it back even when the run throws.
        Console.SetOut(log);
        try { Engine.Run(8f); } finally { Console.SetOut(console); }
        Assert.Equal("0:00", timer.text);
        Assert.Contains("ROUND LOSE", log.ToString());
    }

    [Fact]
    public void MemoryScene_FadesInScramblesTheTwelvePiecesAndSoundsOnHover()
    {
        using var game = new Game();
        Fade fade = null;
        RandomMatch scramble = null;
        HSMouse hover = null;
        Engine.Build(() =>
        {
            fade = Game.Make<Fade>("Title");
            fade.image = fade.gameObject.AddComponent<Image>();
            // The title starts fully transparent; with FadeRate 2, five seconds bring alpha above
            // 0.99.
            fade.image.color = new Color(1, 1, 1, 0);
            fade.FadeRate = 2;
            scramble = Game.Make<RandomMatch>("Pieces");
            scramble.HSImages = Enumerable.Range(0, 12).Select(i => new GameObject("Piece" + i)).ToArray();
            hover = Game.Make<AudioSource>("Button").gameObject.AddComponent<HSMouse>();
            hover.mySound = new AudioClip { length = 1 };
        });
        Engine.Run(5f);
        Assert.True(fade.image.color.a > 0.99f);
        // All twelve pieces end at different local positions.
        Assert.Equal(12, scramble.HSImages.Select(p => p.transform.localPosition).Distinct().Count());
        // Hovering plays the sound through the button's AudioSource.
        Engine.Call(hover, "OnMouseEnter");
        Assert.True(hover.GetComponent<AudioSource>().isPlaying);
    }

    // ---- platform strategy game ----
    static T Platform<T>(string tag, GFEnergy energy, float x = 0) where T : MonoBehaviour
    {
        // The object is named and tagged with the given tag; its BoxCollider is what ClickOn
        // registers as the hit.
        var go = new GameObject(tag) { tag = tag };
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider>();
        var ui = go.AddComponent<T>();
        // The inactive Menu child becomes selectionUI; the strategy test expects it shown on click
        // and moved under the canvas.
        var menu = new GameObject("Menu");
        menu.transform.SetParent(go.transform);
        menu.SetActive(false);
        // Public fields are filled by name and type. selectionUI gets the menu; each buttonObjectN
        // gets a new Button in the menu plus its matching buttonN field; Text fields get new texts
        // in the menu; GFEnergy fields get the given manager; GameObject arrays get four inactive
        // Animator children, tiers 0 to 3, such as infantry.
        foreach (var f in typeof(T).GetFields())
        {
            var n = f.Name;
            if (n == "selectionUI") f.SetValue(ui, menu);
            else if (n.StartsWith("buttonObject"))
            {
                var b = Game.Make<Button>(n, menu.transform);
                f.SetValue(ui, b.gameObject);
                // The button field is found from the name's last character, so buttonObject2 pairs
                // with button2. A missing buttonN makes GetField return null and SetValue throw.
                typeof(T).GetField("button" + n[^1]).SetValue(ui, b);
            }
            else if (f.FieldType == typeof(Text)) f.SetValue(ui, Game.Make<Text>(n, menu.transform));
            else if (f.FieldType == typeof(GFEnergy)) f.SetValue(ui, energy);
            else if (f.FieldType == typeof(GameObject[]))
                f.SetValue(ui, Enumerable.Range(0, 4).Select(i => { var m = Game.Make<Animator>(n + i, go.transform).gameObject; m.SetActive(false); return m; }).ToArray());
        }
        return ui;
    }

    static GFTroop Troop(string tag, Transform parent, float x, float speed, int damage, float health = 20)
    {
        var t = Game.Make<GFTroop>(tag, parent);
        t.tag = tag;
        t.transform.position = new Vector3(x, 0, 0);
        // Health and maxHealth both start at the given value, 20 unless passed.
        t.maxHealth = t.health = health;
        t.gameObject.AddComponent<BoxCollider>();
        t.gameObject.AddComponent<NavMeshAgent>().speed = speed;
        var b = t.gameObject.AddComponent<BasicTroop>();
        b.animator = t.gameObject.AddComponent<Animator>();
        b.slider = Game.Make<Slider>("Health", t.transform);
        // Troops look for targets within 1.5 units and strike once a second for the given damage.
        b.searchRadius = 1.5f;
        b.damage = damage;
        b.secondsBetweenAttacks = 1f;
        return t;
    }

    static GFPlatform Base(GameObject on, GameObject enemyHQ, params GameObject[] cisPlatforms)
    {
        // Each call creates its own GFNetwork object named "Network" holding the given CIS
        // platforms; the platform points at it and at the enemy HQ.
        var network = Game.Make<GFNetwork>("Network");
        network.CISPlatforms = cisPlatforms;
        var p = on.AddComponent<GFPlatform>();
        p.enemyHQ = enemyHQ;
        p.network = network.gameObject;
        return p;
    }

    static void ClickOn(Component target)
    {
        // The ray hit exists only for the single step in which the left button is held. The list
        // is then emptied so later frames hit nothing.
        Physics.Hits.Add(new RaycastHit { collider = target.GetComponent<Collider>(), distance = 10 });
        Input.Press(KeyCode.Mouse0);
        Engine.Step();
        Input.Release(KeyCode.Mouse0);
        Physics.Hits.Clear();
    }

    static void Press(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void StrategyGame_CameraMovesPlatformMenusBuyAndSellAndTheBarracksSendsTroopsAtTheEnemy()
    {
        using var game = new Game();
        // GFStats are static, so each test sets energy and faction itself; 1000 energy is the
        // starting point for the arithmetic below.
        GFStats.energy = 1000;
        GFStats.faction = 2;
        CISSelectionUI cis = null;
        RepublicSelectionUI rep = null;
        AddOnUI addOn = null;
        Text energy = null;
        GameObject canvas = null, hq = null;
        GFNetwork network = null;
        Engine.Build(() =>
        {
            var cam = Game.Make<Camera>("Camera");
            cam.tag = "MainCamera";
            // Starting from (600,100,700), one second of W and six scroll steps must bring the
            // camera within 0.01 of (680,180,700).
            cam.transform.position = new Vector3(600, 100, 700);
            cam.gameObject.AddComponent<GFCamera>();
            Game.Make<EventSystem>("EventSystem");
            canvas = new GameObject("Canvas");
            Game.Make<GFSelectPlatform>("Selector").Canvas = canvas;
            energy = Game.Make<Text>("Energy", canvas.transform);
            var energyManager = energy.gameObject.AddComponent<GFEnergy>();
            energyManager.energyText = energy;
            cis = Platform<CISSelectionUI>("CIS", energyManager);
            addOn = Platform<AddOnUI>("CISAddOn", energyManager, 5);
            rep = Platform<RepublicSelectionUI>("Republic", energyManager, 10);
            hq = new GameObject("RepublicHQ");
            hq.transform.position = new Vector3(30, 0, 0);
            var platform = Base(cis.gameObject, hq, cis.gameObject);
            network = platform.network.GetComponent<GFNetwork>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var spawner = Game.Make<GFTroopSpawner>("Spawner", new GameObject("Door").transform);
            // The spawner's door sits under infantry tier 0, which starts inactive, so the spawner
            // stays inactive until button 1 shows that tier.
            spawner.transform.parent.SetParent(cis.infantry[0].transform);
            spawner.troopPrefab = Troop("CISTroop", prefabs.transform, 0, 2, 5).gameObject;
            spawner.spawntime = 1;
        });
        Engine.Step();
        var camera = Camera.main.transform;
        Input.Press(KeyCode.W);
        Engine.Run(1f);
        Input.Release(KeyCode.W);
        for (int i = 0; i < 6; i++) { Input.SetAxis("Mouse ScrollWheel", 1); Engine.Step(); }
        Assert.True(Vector3.Distance(new Vector3(680, 180, 700), camera.position) < 0.01f);

        ClickOn(cis);
        Assert.True(cis.selectionUI.activeSelf);
        Assert.Equal(canvas.transform, cis.selectionUI.transform.parent);
        // Button 1 buys tier 0 for 40 (1000 → 960) and closes the menu.
        Press(cis.button1);
        Assert.Equal("960", energy.text);
        Assert.True(cis.infantry[0].activeSelf && !cis.selectionUI.activeSelf);

        ClickOn(cis);
        Assert.Equal("Sell [20]", cis.buildingText1.text);
        Assert.Equal("B2 Factory [65]", cis.buildingText2.text);
        // The second button upgrades for 65 (960 → 895) and shows tier 1.
        Press(cis.button2);
        Assert.Equal("895", energy.text);
        Assert.True(cis.infantry[1].activeSelf);

        // Two seconds on the spawner's one-second timer produce troops that head for the HQ at x
        // 30 and have moved past x 1.
        Engine.Run(2f);
        var troops = network.troops.Cast<GameObject>().ToArray();
        Assert.NotEmpty(troops);
        Assert.All(troops, t => Assert.Equal(hq.transform.position, t.GetComponent<NavMeshAgent>().destination));
        Assert.True(troops[0].transform.position.x > 1);

        ClickOn(cis);
        Assert.Equal("Sell [40]", cis.buildingText1.text);
        // Selling from tier 1 refunds 40 (895 → 935).
        Press(cis.button1);
        Assert.Equal("935", energy.text);

        ClickOn(addOn);
        Assert.True(addOn.selectionUI.activeSelf);
        // The add-on costs 135 (935 → 800) and shows power station 0.
        Press(addOn.button1);
        Assert.Equal("800", energy.text);
        Assert.True(addOn.powerStations[0].activeSelf);

        // The sold platform offers the base paths again; selling the alternate tier 3 closes that model.
        ClickOn(cis);
        Assert.Equal("B1 Factory [40]", cis.buildingText1.text);
        Assert.Equal("Dwarf Spider Droid Factory [100]", cis.buildingText2.text);
        // After the sale the base choices return; buying B1 Factory again costs 40 (800 → 760).
        Press(cis.button1);
        Assert.Equal("760", energy.text);
        ClickOn(cis);
        Press(cis.button2);
        ClickOn(cis);
        Press(cis.button3);
        // The next two upgrades cost 145 together (760 → 615) and reach upgradeLevel 3.
        Assert.Equal("615", energy.text);
        Assert.Equal(3, cis.platformInfo.upgradeLevel);
        ClickOn(cis);
        Press(cis.button1);
        // Selling level 3 refunds 50 (615 → 665), sets Close on tier 3's animator and leaves tier
        // 2 open; button 2 is then offered again.
        Assert.Equal("665", energy.text);
        Assert.True(cis.infantry[3].GetComponent<Animator>().GetBool("Close"));
        Assert.False(cis.infantry[2].GetComponent<Animator>().GetBool("Close"));
        ClickOn(cis);
        Assert.True(cis.buttonObject2.activeSelf);

        // A Republic hero at level 3 offers no alternate tier again.
        ClickOn(rep);
        Press(rep.button4);
        ClickOn(rep);
        Press(rep.button2);
        ClickOn(rep);
        Press(rep.button2);
        // Three Republic purchases cost 450 in total (665 → 215).
        Assert.Equal("215", energy.text);
        ClickOn(rep);
        // At level 3 the third button is hidden, and pressing it anyway changes neither the energy
        // nor the level.
        Assert.False(rep.buttonObject3.activeSelf);
        Press(rep.button3);
        Assert.Equal("215", energy.text);
        Assert.Equal(3, rep.upgradeLevel);
    }

    class PhysicsWorld : MonoBehaviour
    {
        void Update()
        {
            // Every frame, Physics.Hits is rebuilt with one hit per BoxCollider in the scene, so
            // any physics query in that frame sees every troop.
            Physics.Hits.Clear();
            foreach (var c in FindObjectsOfType<BoxCollider>()) Physics.Hits.Add(new RaycastHit { collider = c });
        }
    }

    [Fact]
    public void Troops_StrikeOncePerIntervalThenWalkOnAndFightPastTheirDead()
    {
        using var game = new Game();
        GFTroop droid = null, clone1 = null, clone2 = null;
        GFNetwork network = null;
        Engine.Build(() =>
        {
            Game.Make<PhysicsWorld>("Physics");
            var hq = new GameObject("HQ");
            hq.transform.position = new Vector3(20, 0, 0);
            var platform = Base(new GameObject("Platform"), hq);
            network = platform.network.GetComponent<GFNetwork>();
            var spot = new GameObject("c");
            spot.transform.SetParent(new GameObject("b").transform);
            spot.transform.parent.SetParent(new GameObject("a").transform);
            // The troops sit three levels below the platform object: a, b, c.
            spot.transform.parent.parent.SetParent(platform.transform);
            // The droid starts at x 0 with speed 1, damage 10 and health 100. The clones at x 3
            // and x 7 stand still and deal no damage.
            droid = Troop("CISTroop", spot.transform, 0, 1, 10, 100);
            clone1 = Troop("RepublicTroop", spot.transform, 3, 0, 0);
            clone2 = Troop("RepublicTroop", spot.transform, 7, 0, 0);
        });
        var agent = droid.GetComponent<NavMeshAgent>();
        // The first strike on clone 1 takes it from 20 to 10, and the droid's agent stops.
        Assert.True(game.Until(() => droid.attackingID == clone1.ID));
        Assert.True(agent.isStopped);
        Assert.Equal(10, clone1.health);
        // 0.9 s is still inside the one-second interval, so there is no second strike. Another 0.3
        // s passes the interval, and clone 1 reaches zero.
        Engine.Run(0.9f);
        Assert.Equal(10, clone1.health);
        Engine.Run(0.3f);
        Assert.True(clone1.health <= 0);

        Engine.Run(1f);
        // A destroyed object converts to false, and the network then counts the two troops left.
        Assert.False(clone1);
        Assert.Equal(2, network.troops.Count);
        Assert.False(agent.isStopped);
        // Walking on, the droid reaches clone 2 and strikes it within five seconds. Three more
        // seconds finish it, and by then the droid has passed x 5.5.
        Engine.Run(5f);
        Assert.Equal(clone2.ID, droid.attackingID);
        Assert.True(clone2.health < 20);
        Engine.Run(3f);
        Assert.False(clone2);
        Assert.True(droid.transform.position.x > 5.5f);

        // A target that leaves the network in the frame its attacker looks again is not picked.
        GFTroop dying = null, striker = null;
        Engine.Build(() =>
        {
            dying = Troop("RepublicTroop", droid.transform.parent, 100, 0, 0);
            striker = Troop("CISTroop", droid.transform.parent, 101, 0, 10);
            // The striker hits every 0.1 s for 10, so the 20-health target dies within the second.
            // The striker then targets nothing (-1) and walks on.
            striker.GetComponent<BasicTroop>().secondsBetweenAttacks = 0.1f;
        });
        Engine.Run(1f);
        Assert.False(dying);
        Assert.Equal(-1, striker.attackingID);
        Assert.False(striker.GetComponent<NavMeshAgent>().isStopped);
    }

    [Fact]
    public void PlatformRebuild_OpensTheTierTheServerInfoNamesFromTheFirstLevel()
    {
        using var game = new Game();
        // The faction is static state, set for this test.
        GFStats.faction = GFConstants.REPUBLIC;
        GFPlatformReconstruction rebuild = null;
        RepublicSelectionUI[] platforms = null;
        Engine.Build(() =>
        {
            var network = Game.Make<GFPlatformReconstruction>("Network");
            rebuild = network;
            // The network is master and has no CIS platforms.
            network.gameObject.AddComponent<GFNetwork>().isMaster = true;
            network.GetComponent<GFNetwork>().CISPlatforms = new GameObject[0];
            platforms = Enumerable.Range(0, 3).Select(i => Platform<RepublicSelectionUI>("Republic", null, i * 10)).ToArray();
            rebuild.republicPlatforms = platforms.Select(p => p.gameObject).ToArray();
        });
        Engine.Step();
        // After one step, platforms 0 and 1 already show infantry tier 1, and platform 2 shows
        // nothing.
        Assert.True(platforms[0].infantry[1].activeSelf && platforms[1].infantry[1].activeSelf);
        Assert.False(platforms[2].infantry[0].activeSelf);

        var info = Enumerable.Range(0, 12).Select(i => new GFPlatformInfo()).ToArray();
        // Info entries 0 and 1 are the same object (infantry, level 2). Entry 2 asks for light
        // armour at level 1, which opens lightVehicles tier 0 on platform 2.
        info[0] = info[1] = new GFPlatformInfo { upgradePath = GFConstants.INFANTRY, upgradeLevel = 2 };
        info[2] = new GFPlatformInfo { upgradePath = GFConstants.LIGHT_ARMOR, upgradeLevel = 1 };
        rebuild.ReconstructRepublicPlatforms(info);
        Assert.True(platforms[2].lightVehicles[0].activeSelf);

        // GFNetwork's Start may come before GFPlatformReconstruction's.
        RepublicSelectionUI late = null;
        Engine.Build(() =>
        {
            var network = Game.Make<GFNetwork>("Network2");
            network.isMaster = true;
            network.CISPlatforms = new GameObject[0];
            late = Platform<RepublicSelectionUI>("Republic", null, 40);
            // Here GFNetwork is added first, and the late platform still shows infantry tier 1
            // after one step.
            network.gameObject.AddComponent<GFPlatformReconstruction>().republicPlatforms = new[] { late.gameObject };
        });
        Engine.Step();
        Assert.True(late.infantry[1].activeSelf);
    }

    // ---- side-scrolling shooter ----
    static RGPlayer Shooter()
    {
        RGPlayer ship = null;
        Engine.Build(() =>
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            ship = Game.Make<RGPlayer>("Ship");
            ship.tag = "Player";
            ship.transform.position = new Vector3(500, 500, 0);
            ship.health = 100;
            ship.slider = Game.Make<Slider>("Health", ship.transform);
            ship.slider.maxValue = ship.slider.value = 100;
            ship.gameObject.AddComponent<BoxCollider2D>();
            ship.gameObject.AddComponent<RGPlayerController>().animator = ship.gameObject.AddComponent<Animator>();
            var guns = ship.gameObject.AddComponent<RGProjectileSpawner>();
            guns.forwardCannon = new GameObject("Cannon");
            guns.forwardCannon.transform.SetParent(ship.transform);
            // The cannon sits 60 units ahead of the ship.
            guns.forwardCannon.transform.localPosition = new Vector3(60, 0, 0);
            guns.laser = new GameObject("Laser");
            // The laser and enemy templates sit under the inactive Prefabs object, so their
            // components do not run.
            guns.laser.transform.SetParent(prefabs.transform);
            var bolt = Game.Make<RGProjectile>("Bolt", guns.laser.transform);
            // Bolts fly at 1000 units a second and deal 1 damage.
            bolt.speed = 1000;
            bolt.damage = 1;
            bolt.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            bolt.gameObject.AddComponent<BoxCollider2D>();
            var enemy = new GameObject("Enemy") { tag = "Enemy" };
            enemy.transform.SetParent(prefabs.transform);
            enemy.transform.position = new Vector3(1500, 500, 0);
            var hull = Game.Make<RGEnemy>("Hull", enemy.transform);
            // Two laser hits destroy an enemy, and contact with the ship costs 25 health.
            hull.health = 2;
            hull.collisionDamage = 25;
            hull.gameObject.AddComponent<BoxCollider2D>();
            Game.Make<RGEnemySpawner>("Spawner").enemies = new[] { enemy };
        });
        return ship;
    }

    static RGProjectile[] Fire()
    {
        // Projectiles present before the shot are excluded; the new ones are returned sorted from
        // the lowest y.
        var before = UnityEngine.Object.FindObjectsOfType<RGProjectile>();
        Input.Press(KeyCode.Mouse0);
        Engine.Step();
        Input.Release(KeyCode.Mouse0);
        return UnityEngine.Object.FindObjectsOfType<RGProjectile>().Except(before).OrderBy(p => p.transform.position.y).ToArray();
    }

    static void Hold(KeyCode key, float seconds) { Input.Press(key); Engine.Run(seconds); Input.Release(key); }

    [Fact]
    public void Shooter_ShipFliesFiresTwoLasersMeetsAnEnemyEachSecondAndAContactCostsHealth()
    {
        using var game = new Game();
        var ship = Shooter();
        // D for 0.5 s and A for 0.1 s give a net 0.4 s to the right; W for 0.2 s and S for 0.1 s
        // give a net 0.1 s up. Moving from (500, 500) to (700, 550) works out to 500 units a
        // second on both axes.
        Hold(KeyCode.D, 0.5f);
        Hold(KeyCode.W, 0.2f);
        Hold(KeyCode.A, 0.1f);
        Hold(KeyCode.S, 0.1f);
        Assert.Equal(700, ship.transform.position.x, 0);
        Assert.Equal(550, ship.transform.position.y, 0);

        var lasers = Fire();
        Assert.Equal(2, lasers.Length);
        // Fire produces two lasers, 13 units below and 13 above the ship's y of 550.
        Assert.Equal(new[] { 537f, 563f }, lasers.Select(l => (float)Math.Round(l.transform.position.y)));
        Engine.Run(0.1f);
        // After 0.1 s at 1000 units a second, both lasers are beyond x 800.
        Assert.All(lasers, l => Assert.True(l.transform.position.x > 800));

        int enemies = UnityEngine.Object.FindObjectsOfType<RGEnemy>().Length;
        // Waiting 1.05 s adds exactly one enemy, at the template's position (1500, 500).
        Engine.Run(1.05f);
        var enemy = UnityEngine.Object.FindObjectsOfType<RGEnemy>();
        Assert.Equal(enemies + 1, enemy.Length);
        Assert.Equal(new Vector3(1500, 500, 0), enemy[0].transform.position);

        // Contact takes the ship to 100 - 25 = 75, the slider follows, and the enemy is destroyed.
        Engine.Call(enemy[0], "OnTriggerEnter2D", ship.GetComponent<Collider2D>());
        Engine.Step();
        Assert.Equal(75, ship.health);
        Assert.Equal(75, ship.slider.value);
        Assert.False(enemy[0]);
    }

    [Fact]
    public void Shooter_LaserHitsWearAnEnemyDownAndLasersLeavingTheScreenAreRemoved()
    {
        using var game = new Game();
        Shooter();
        Engine.Run(1.05f);
        var enemy = UnityEngine.Object.FindObjectOfType<RGEnemy>();
        var lasers = Fire();
        // One hit takes the enemy's health from 2 to 1 and removes the laser; the second hit
        // destroys the enemy.
        Engine.Call(lasers[0], "OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        Engine.Step();
        Assert.Equal(1, enemy.health);
        Assert.True(enemy);
        Assert.False(lasers[0]);
        Engine.Call(lasers[1], "OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        Engine.Step();
        Assert.False(enemy);

        lasers = Fire();
        // Two seconds carry the new lasers far past the screen, and they are removed so none
        // remain.
        Engine.Run(2f);
        Assert.All(lasers, l => Assert.False(l));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RGProjectile>());
    }
}
