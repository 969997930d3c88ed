// Fleet Commander: a match against the AI from placement to the score on the server, and the rules it rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkRift;
using FenneFen.Minigames;
using FenneFen.Minigames.FleetCommander;
using FenneFen.Minigames.FleetCommander.VoiceOvers;
using FenneFen.Minigames.Shared;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Phase = FenneFen.Minigames.FleetCommander.EnumFCGamePhase;

/// <summary>
/// Each test builds the Fleet Commander scene in code, runs it in fixed 0.05 s frames, feeds
/// pointer and key input by hand, and checks the manager's phases, scores, end screen and the
/// message sent to the server.
/// </summary>
public class FleetTests
{
    /// <summary>
    /// Build sets all of these, so every test must call Build before it calls Frames, Fire, Drag or
    /// StartMatch.
    /// </summary>
    FCManager M; EventSystem Es; Button StartBtn, AutoBtn, Shoot; TEMPFCEndScreen End;
    /// <summary>
    /// Index 0 is the player's side and index 1 is the opponent's side, in the order Build creates
    /// them.
    /// </summary>
    readonly FCGrid[] Grids = new FCGrid[2];
    /// <summary>
    /// Each side's ships come in the order SS1, SS2, CS1, CS2, PMF1, PMF2, VAC, with lengths 2, 2,
    /// 3, 3, 4, 4, 5. So Ships[0][6] is the player's five-cell VAC.
    /// </summary>
    readonly FCShip[][] Ships = new FCShip[2][];

    /// <summary>
    /// Inactive objects are used for overlays and projectiles that must start hidden.
    /// </summary>
    static T Add<T>(Component parent, string name, bool active = true) where T : Component
    {
        // This uses Unity's bool test on the parent, so a null parent makes a root object.
        var c = Game.Make<T>(name, parent ? parent.transform : null);
        c.gameObject.SetActive(active);
        return c;
    }
    /// <summary>
    /// This writes a private instance field by reflection. GetField returns null for a misspelt
    /// name, so SetValue then throws.
    /// </summary>
    static void Set(object o, string field, object v) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, v);
    static Button Btn(Component p, string n, UnityAction a) { var b = Add<Button>(p, n); b.onClick.AddListener(a); return b; }
    /// <summary>
    /// FCAudioTrigger gets its own AudioSource on the same object.
    /// </summary>
    static FCAudioTrigger Sound(Component p) { var a = Add<FCAudioTrigger>(p, "Sound"); a.source = a.gameObject.AddComponent<AudioSource>(); return a; }
    /// <summary>
    /// The done callback runs when FCAnimationCompleteDelegate raises its event. Frames calls
    /// onAnimationComplete once the WinAnimation or LoseAnimation clip ends.
    /// </summary>
    static Animator Ending(string n, UnityAction done)
    {
        var a = Add<Animator>(null, n);
        var d = a.gameObject.AddComponent<FCAnimationCompleteDelegate>();
        (d.onAnimationCompleteEvent = new UnityEvent()).AddListener(done);
        return a;
    }

    /// <summary>
    /// The display has seven Digit objects. Each has glyph children named "0" to "9" plus ",", and
    /// Shown reads back the name of the active glyph.
    /// </summary>
    static ScoreDisplay Score(Component parent)
    {
        var sd = Add<ScoreDisplay>(parent, "Score");
        sd.autoIncrementValue = true;
        // Digit 0 is the least significant place, which is why Shown reverses the array.
        sd.digits = Enumerable.Range(0, 7).Select(i =>
        {
            var d = Add<Digit>(sd, "Digit" + i);
            d.digits = Enumerable.Range(0, 10).Select(n => Add<RectTransform>(d, n.ToString()).gameObject).ToArray();
            d.comma = Add<RectTransform>(d, ",").gameObject;
            d.popoutAnimator = d.gameObject.AddComponent<Animator>();
            d.canvas = d.gameObject.AddComponent<Canvas>();
            return d;
        }).ToArray();
        return sd;
    }
    /// <summary>What the digits show, most significant first ('_' for a shown place with no glyph).</summary>
    static string Shown(ScoreDisplay sd) => string.Concat(sd.digits.Reverse().Where(d => d.canvas.enabled)
        .Select(d => d.digits.Append(d.comma).FirstOrDefault(g => g.activeSelf)?.name ?? "_"));

    /// <summary>The scene: manager, UI, both sides (15x15 grid, 7 ships, health, score, powerups and their actions), sounds.
    /// The powerup actions rest at the canvas origin.</summary>
    void Build(int door)
    {
        // Random is seeded from door, so the automatic placement and the AI's choices repeat from
        // run to run. Assertions about the AI's particular shots rest on this seed.
        Random.InitState(door + 3);
        // The tests expect door 1 to give MEDIUM music and the "FCMedium" score tag, and door 2 to
        // give "FCHard".
        PlayerPrefs.SetInt("door", door);
        // The first test checks that this name appears in localPlayerName.
        AccountsManager.PlayerName = "Ace";
        Engine.Build(() =>
        {
            M = Add<FCManager>(null, "FCManager");
            Es = M.eventSystem = Add<EventSystem>(null, "EventSystem");
            var ui = M.mainUI = Add<RectTransform>(null, "MainUI");
            M.raycaster = ui.gameObject.AddComponent<GraphicRaycaster>();
            M.mainUiAnimator = ui.gameObject.AddComponent<Animator>();
            M.timer = Add<Text>(ui, "Timer");
            M.preGameUI = Add<RectTransform>(ui, "PreGame").gameObject;
            M.gameUI = Add<RectTransform>(ui, "Game").gameObject;
            // Start is made non-interactable here. The placement test expects it to turn on only
            // once every ship is placed.
            StartBtn = M.startBtnBtn = Btn(M.preGameUI.transform, "Start", M.onStartButton);
            StartBtn.interactable = false;
            AutoBtn = Btn(M.preGameUI.transform, "AutoArrange", M.onAutoArrangeButton);
            M.winAnimator = Ending("Win", M.onWinAnimationComplete);
            M.loseAnimator = Ending("Lose", M.onLoseAnimationComplete);
            End = M.tempEndScreen = Add<TEMPFCEndScreen>(null, "EndScreen");
            End.hideEvertying = Add<RectTransform>(End, "Panel", false).gameObject;
            End.winBG = Add<RectTransform>(End, "WinBG", false).gameObject;
            End.looseBG = Add<RectTransform>(End, "LoseBG", false).gameObject;
            End.winLooseText = Add<Text>(End, "Result"); End.creditsText = Add<Text>(End, "Credits"); End.scoreText = Add<Text>(End, "Score");
            (End.gameText = Add<Text>(End, "Game")).text = "FLEET COMMANDER";
            (End.level = Add<Text>(End, "Level")).text = "LEVEL";
            var pool = Add<AudioSource>(null, "MissSounds").gameObject.AddComponent<AudioPool>();
            // The miss pool and the sound pickers are reached only through private fields, so Set
            // fills them by reflection.
            Set(pool, "NumberOfSources", 2);
            Set(M, "missSoundPool", pool);
            // Each name is a private FCManager field. It gets a RandomAudioPicker with one
            // AudioSource child.
            foreach (var n in new[] { "hitSounds", "shipDestroySounds", "ywingFlySounds", "torentFlySounds", "hyenaFlySounds", "vultureFlySounds" })
            {
                var p = Add<RandomAudioPicker>(null, n);
                Add<AudioSource>(p, "Clip");
                Set(M, n, p);
            }
            var vo = Add<FCVoiceOverController>(null, "VoiceOvers");
            // This makes thirteen voice-overs, one per EnumFCVoiceOver value, cast from 0 to 12.
            for (int i = 0; i < 13; i++)
            {
                var v = Add<FCVoiceOver>(vo, "VO" + i);
                v.type = (EnumFCVoiceOver)i;
                v.audioSource = v.gameObject.AddComponent<AudioSource>();
            }
            var music = Add<FCMusicSelector>(null, "Music");
            // All three tracks start inactive. The first test checks that Music_MEDIUM is active
            // after Build(1).
            foreach (var d in new[] { "EASY", "MEDIUM", "HARD" }) Add<AudioSource>(music, "Music_" + d, false);

            for (int side = 0; side < 2; side++)
            {
                var root = Add<RectTransform>(ui, side == 0 ? "Player" : "Opponent");
                // The player's root sits at x 100 and the opponent's at x 900. A missile from the
                // opponent to the player therefore flies toward negative x.
                root.localPosition = new Vector3(100 + 800 * side, 700, 0);
                var grid = Grids[side] = Add<FCGrid>(root, "Grid");
                grid.opponentGrid = side == 1;
                // Slots store a 1-based row and col. The tests index grid from 0, so grid[3,11] is
                // the slot with row 4 and col 12.
                for (int r = 1; r <= 15; r++)
                    for (int c = 1; c <= 15; c++)
                    {
                        var s = Add<FCGridSlot>(grid, $"Slot{r},{c}");
                        (s.row, s.col, s.grid) = (r, c, grid);
                        // Slots are 40 units apart, with rows running downward.
                        s.transform.localPosition = new Vector3(40 * c, -40 * r, 0);
                        s.missAnimator = s.gameObject.AddComponent<Animator>();
                        s.pickupAnimator = s.gameObject.AddComponent<Animator>();
                        // Miss overlays and highlights start hidden. The powerup test counts
                        // active highlights to check the fighter's 5x5 area.
                        s.missOverlay = Add<RectTransform>(s, "Miss", false).gameObject;
                        s.slotHighlight = Add<RectTransform>(s, "Highlight", false).gameObject;
                    }
                var ships = Add<RectTransform>(root, "Ships");
                Ships[side] = new[] { "SS1", "SS2", "CS1", "CS2", "PMF1", "PMF2", "VAC" }.Select((n, i) =>
                {
                    // Only the player's ships get FCPlacement, with the FCShip read from the same
                    // object, so only side 0 can be dragged.
                    var ship = side == 0 ? Add<FCPlacement>(ships, n).GetComponent<FCShip>() : Add<FCShip>(ships, n);
                    // The player's ships need their audio trigger wired to a source.
                    if (side == 0) ship.GetComponent<FCAudioTrigger>().source = ship.gameObject.AddComponent<AudioSource>();
                    ship.shipLength = new[] { 2, 2, 3, 3, 4, 4, 5 }[i];
                    ship.deathAnimator = ship.gameObject.AddComponent<Animator>();
                    (ship.idleAnimators, ship.idleDisableOnDeath, ship.flyingShips) = (new Animator[0], new GameObject[0], new Animator[0]);
                    var offset = Add<RectTransform>(ship, "ShipOffset");
                    Add<RectTransform>(offset, "DragHighlight", false);
                    Add<Animator>(Add<RectTransform>(Add<RectTransform>(offset, "AnimationRotationParent"), "DestroyedShipSmokeParent"), "Sparks");
                    // There is one FCShipSlot per cell of the ship's length, each linked back to
                    // its ship.
                    ship.shipSlots = Enumerable.Range(0, ship.shipLength).Select(k =>
                    {
                        var part = Add<FCShipSlot>(ship, "Part" + k);
                        part.ship = ship;
                        part.damageExplosionAnim = part.gameObject.AddComponent<Animator>();
                        part.rotationParent = Add<RectTransform>(part, "Rotation");
                        // The damage loop starts inactive under the part's rotation object.
                        part.damageLoopAnim = Add<Animator>(part.rotationParent, "Loop", false);
                        return part;
                    }).ToArray();
                    return ship;
                }).ToArray();
                var health = Add<FCHealthDisplay>(root, "Health");
                // There are seven markers, Health1 to Health7, one per ship. After one ship sinks
                // the test expects health 6 with Health7 hidden.
                for (int h = 1; h <= 7; h++) Add<RectTransform>(health, "Health" + h);
                var turn = Add<RectTransform>(root, "Turn");
                turn.gameObject.AddComponent<Animator>();
                var pups = Add<RectTransform>(root, "PowerUps");
                // Every side gets the same three powerup displays.
                foreach (var t in new[] { EnumFCPowerup.Missile, EnumFCPowerup.Bomber, EnumFCPowerup.Fighter })
                {
                    var d = Add<FCPowerupDisplay>(pups, t.ToString());
                    d.type = t;
                    d.count = Add<Text>(d, "Count");
                    d.image = d.gameObject.AddComponent<Image>();
                    d.buttonFlash = d.gameObject.AddComponent<Animator>();
                    // Only the player's displays get the FCButtonHover child that Fire clicks to
                    // arm a powerup.
                    if (side == 0)
                    {
                        d.hoverEvents = Add<FCButtonHover>(d, "Button");
                        Add<RectTransform>(d.hoverEvents, "Image");
                        Add<RectTransform>(d.hoverEvents, "HoverImage", false);
                    }
                    // The missile has its own action type. The continue skips the squadron setup
                    // below.
                    if (t == EnumFCPowerup.Missile)
                    {
                        var mp = d.missile = Add<FCMissilePowerUp>(ui, "MissileAction");
                        mp.reticle = Add<RectTransform>(mp, "Reticle", false).gameObject;
                        mp.reticleAnimator = mp.gameObject.AddComponent<Animator>();
                        mp.missile = Add<RectTransform>(mp, "Missile", false).gameObject;
                        (mp.lockOnSound, mp.missileFireSound) = (Sound(mp), Sound(mp));
                        continue;
                    }
                    // Bombers and fighters share FCFighterPowerup and differ only by isBomber.
                    var fp = Add<FCFighterPowerup>(ui, t + "Action");
                    if (t == EnumFCPowerup.Bomber) d.bomber = fp; else d.fighter = fp;
                    fp.isBomber = t == EnumFCPowerup.Bomber;
                    fp.squadron = Add<RectTransform>(fp, "Squadron", false);
                    fp.animator = fp.squadron.gameObject.AddComponent<Animator>();
                    fp.images = new Image[0];
                    // Three fighters sit 20 units apart at x −20, 0 and 20.
                    fp.fighters = Enumerable.Range(0, 3).Select(k => { var f = Add<RectTransform>(fp.squadron, "F" + k); f.localPosition = new Vector3(20 * k - 20, 0, 0); return (Transform)f; }).ToArray();
                    fp.bombExplosion = fp.gameObject.AddComponent<Animator>();
                    // A bomber gets three bomb projectiles and a fighter gets six shots. The
                    // fighter test expects between one and six new hits.
                    for (int k = 0; k < (fp.isBomber ? 3 : 6); k++)
                        if (fp.isBomber) Add<FCBomberProjectile>(fp, "Bomb" + k, false); else Add<FCFighterProjectile>(fp, "Shot" + k, false);
                }
                if (side == 0)
                    (M.localPlayerRoot, M.localPlayerName, M.localPlayerTurnImage, M.localPlayerHealthDisplay, M.localPlayerGrid, M.localPlayerScore)
                        = (root, Add<Text>(root, "Name"), turn, health, grid, Score(root));
                else
                {
                    (M.opponentRoot, M.opponentTurnImage, M.opponentHealthDisplay, M.opponentGrid, M.opponentScore) = (root, turn, health, grid, Score(root));
                    // Fire clicks this button after Point has put the aimed slot into the event
                    // system's hits.
                    Shoot = Btn(grid, "Click", M.onPlayerClickedOpponentGrid);
                }
            }
        });
    }

    /// <summary>Animation events, sent when a clip (1 s here) ends to the scripts on the animator's object, as the engine does.</summary>
    static readonly Dictionary<string, string[]> Events = new Dictionary<string, string[]>
    {
        ["MissExplosion"] = new[] { "onMissAnimationComplete" }, ["Explosion"] = new[] { "onExplosionAnimComplete" },
        ["ShipDeath"] = new[] { "onShipExplosionTransitionComplete", "onShipExplosionAnimComplete" },
        ["LockOn"] = new[] { "onReticleLockonComplete" }, ["FadeOut"] = new[] { "onReticleFadeOutComplete" },
        ["BomberExplosionAnim"] = new[] { "onBomberExplosionCompleted" },
        ["WinAnimation"] = new[] { "onAnimationComplete" }, ["LoseAnimation"] = new[] { "onAnimationComplete" },
    };

    /// <summary>
    /// Each step advances 0.05 s, so a 1 s clip ends after 20 frames. With events false, no clip
    /// reports back and the game waits on it.
    /// </summary>
    void Frames(int n, bool events = true)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Step(0.05f);
            if (!events) continue;
            foreach (var a in Object.FindObjectsOfType<Animator>())
            {
                var s = a.GetCurrentAnimatorStateInfo(0);
                // Animators already in Idle, disabled, or still mid-clip are skipped.
                if (!a.isActiveAndEnabled || s.IsName("Idle") || s.normalizedTime < 1) continue;
                // Returning to Idle before the callbacks makes each clip report only once.
                a.Play("Idle");
                // Each callback name is called on every MonoBehaviour on the animator's object, in
                // the order listed, as for ShipDeath's two.
                foreach (var e in Events.Where(e => s.IsName(e.Key)).SelectMany(e => e.Value))
                    foreach (var c in a.GetComponents<MonoBehaviour>()) Engine.Call(c, e);
            }
        }
    }
    /// <summary>
    /// The condition is checked before each frame. The default 2000 frames is 100 s of game time,
    /// and 1300 frames (65 s) is just past the 60 s placement limit.
    /// </summary>
    bool Until(Func<bool> cond, int max = 2000) { for (int i = 0; i < max && !cond(); i++) Frames(1); return cond(); }
    /// <summary>
    /// The phase stays Local for a moment after a shot while the timer is stopped, so the timer
    /// separates a waiting turn from one in progress.
    /// </summary>
    bool MyTurn => M.currentPhase == Phase.Local && M.isTimerRunning();
    PointerEventData Ped => new PointerEventData(Es);
    /// <summary>
    /// This makes the slot the only raycast hit, which is what the grid and placement code see as
    /// under the pointer.
    /// </summary>
    void Point(FCGridSlot s) { Es.pointerHits.Clear(); Es.pointerHits.Add(new RaycastResult { gameObject = s.gameObject }); }
    IEnumerable<FCGridSlot> Cells(int side) => Grids[side].grid.Cast<FCGridSlot>();
    /// <summary>
    /// This takes the first slot with no ship, no hit and no pickup, so firing there is a plain
    /// miss that earns only the time score.
    /// </summary>
    FCGridSlot Water(int side) => Cells(side).First(c => !c.placedShip && !c.hit && c.availableToPickup == EnumFCPowerup.NONE);

    /// <summary>On the player's turn: arms a powerup if asked, points at the cell and clicks; returns the seconds the timer showed.</summary>
    int Fire(FCGridSlot s, FCPowerupDisplay arm = null)
    {
        // Fire waits through the AI's turn. It returns −1 if the match ended meanwhile.
        Assert.True(Until(() => MyTurn || M.currentPhase == Phase.GameOver));
        if (M.currentPhase == Phase.GameOver) return -1;
        // Clicking the hover button arms the powerup before aiming.
        arm?.hoverEvents.OnPointerClick(Ped);
        Point(s);
        Frames(1);
        // The timer reads as "m:ss" and is captured before the shot. For example, "0:42" gives 42,
        // and the tests expect 42 × 5 = 210 points for it.
        var t = M.timer.text.Split(':');
        Shoot.OnPointerClick(Ped);
        return int.Parse(t[0]) * 60 + int.Parse(t[1]);
    }

    /// <summary>Drags a ship to a cell of the player's grid, pressing Space to turn it, and drops it.</summary>
    void Drag(FCShip ship, int row, int col, int spaces = 0)
    {
        var p = ship.GetComponent<FCPlacement>();
        // The first pointer-down picks the ship up.
        p.OnPointerDown(Ped);
        Point(Grids[0].grid[row, col]);
        Frames(1);
        // Each Space press is held for one frame and then released. One press turns a ship from
        // its start direction to Down.
        for (int i = 0; i < spaces; i++) { Input.Press(KeyCode.Space); Frames(1); Input.Release(KeyCode.Space); }
        // The second pointer-down drops the ship on the slot under the pointer.
        p.OnPointerDown(Ped);
        Frames(1);
    }

    /// <summary>
    /// Twelve frames pass first. Auto-arrange fills the fleet, and then Start is clicked.
    /// </summary>
    void StartMatch() { Frames(12); AutoBtn.OnPointerClick(Ped); Frames(1); StartBtn.OnPointerClick(Ped); }

    /// <summary>
    /// Only the tests that check the sent score connect. They wait until the client reports
    /// Connected.
    /// </summary>
    static void Connect(Game game)
    {
        game.StartScreen();
        Assert.True(game.Until(() => game.Client.ConnectionState == ConnectionState.Connected));
    }

    [Fact]
    public void PlaysAMatchAgainstTheAIAndSendsTheScore()
    {
        using var game = new Game();
        Connect(game);
        Build(1);
        Frames(2);
        Assert.Equal("Ace", M.localPlayerName.text);
        Assert.True(GameObject.Find("Music").transform.Find("Music_MEDIUM").gameObject.activeSelf);
        // The VAC is turned Down at (0,10), so it fills column 10 from row 0 to row 4.
        Drag(Ships[0][6], 0, 10, 1);
        Assert.Equal(EnumFCShipDirection.Down, Ships[0][6].direction);
        StartMatch();
        Assert.True(M.gameUI.activeSelf && !M.preGameUI.activeSelf);

        FCFaction me = M.localPlayerFaction, ai = M.opponentFaction;
        var targets = Ships[1].SelectMany(s => s.shipSlots).Select(x => x.gridSlot).ToList();
        // This uses the missile on water, then the bomber and fighter on cells the player's
        // faction allows for them.
        Fire(Water(1), me.missileDisplay);
        Fire(targets.First(c => me.canUseBomberAt(c)), me.bomberDisplay);
        Fire(targets.First(c => me.canUseFighterAt(c) && !c.hit), me.fighterDisplay);
        // For each AI powerup whose ship still lives, the count is 2 at the start, plus pickups
        // found on hit player cells, minus uses left. For example, 2 + 1 − 1 = 2 used.
        int AIUsed() => new[] { ai.missileDisplay, ai.bomberDisplay, ai.fighterDisplay }.Where(d => ai.hasShipForPowerup(d.type))
            .Sum(d => 2 + Cells(0).Count(c => c.hit && c.availableToPickup == d.type) - d.usesLeft); // 2 to start, 1 per pickup
        int aiUsed = 0, before = 0, secs = 0;
        FCGridSlot last = null;
        while (M.currentPhase != Phase.GameOver)
        {
            // The running maximum is kept because a powerup drops out of the sum once its ship
            // sinks.
            aiUsed = Math.Max(aiUsed, AIUsed());
            // The score and timer are captured before each shot, so after the loop they belong to
            // the winning shot.
            last = targets.First(c => !c.hit);
            before = me.getScore();
            secs = Fire(last);
        }
        // Forty frames is 2 s for the win clip and the end screen.
        Frames(40);

        int score = me.getScore();
        // The winning shot is expected to add 5 per second left, 600, and the score for the length
        // of the ship it sank.
        Assert.Equal(before + secs * 5 + 600 + M.getScoreFromShipLen(last.placedShip.shipLength), score);
        Assert.True(aiUsed > 0);
        Assert.Contains(Cells(0), c => c.hit);
        Assert.Equal(0, ai.healthDisplay.health);
        Assert.Equal("YOU WIN!", End.winLooseText.text);
        Assert.Equal(score.ToString(), End.scoreText.text);
        Assert.Equal("LEVEL MEDIUM", End.level.text);
        Assert.True(End.winBG.activeSelf && !M.mainUI.gameObject.activeSelf);
        // The server receives the score as an Int32 followed by the level tag.
        var sent = game.Server.WaitFor(Tags.FleetCommander).GetReader();
        Assert.Equal(score, sent.ReadInt32());
        Assert.Equal("FCMedium", sent.ReadString());
    }

    [Fact]
    public void PlacementRotatesGatesStartAndKeepsADroppedShipOnTimeOut()
    {
        using var game = new Game();
        Build(0);
        Frames(2);
        // The first six ships go unturned at rows 0, 2, 4, 6, 8 and 10 of column 0.
        for (int i = 0; i < 6; i++) Drag(Ships[0][i], 2 * i, 0);
        var vac = Ships[0][6];
        Drag(vac, 12, 10, 1); // turned Down it does not fit at row 12, so it moves up the column
        Assert.Equal(EnumFCShipDirection.Down, vac.direction);
        Assert.Same(Grids[0].grid[10, 10], vac.rootSlot);
        Assert.Same(vac, Grids[0].grid[14, 10].placedShip);
        // A ship turned Down is rotated to 270° about z.
        Assert.Equal(270f, vac.transform.eulerAngles.z, 1);
        Assert.True(StartBtn.interactable);

        // Lifting a placed ship means the fleet is no longer complete, so Start turns off and a
        // click on it leaves the phase at Placement.
        vac.GetComponent<FCPlacement>().OnPointerDown(Ped); // picked up again
        Frames(1);
        Assert.False(StartBtn.interactable);
        StartBtn.OnPointerClick(Ped);
        Assert.Equal(Phase.Placement, M.currentPhase);
        Assert.True(Until(() => M.currentPhase != Phase.Placement, 1300)); // the 60 s run out
        // On time-out the lifted VAC is expected back where it last lay, still turned Down.
        Assert.Same(Grids[0].grid[10, 10], vac.rootSlot);
        Assert.Equal(270f, vac.transform.eulerAngles.z, 1);
        Assert.True(M.localPlayerFaction.allShipsPlaced());
    }

    [Fact]
    public void ShotsScoreAndTheTurnPassesWhenTheAnimationsReportBack()
    {
        using var game = new Game();
        Build(0);
        // The 60 s limit runs out with nothing placed, and the whole fleet is placed
        // automatically.
        Assert.True(Until(() => M.currentPhase != Phase.Placement, 1300)); // nothing placed: the 60 s limit places the fleet
        Assert.True(M.localPlayerFaction.allShipsPlaced());
        FCFaction me = M.localPlayerFaction, ai = M.opponentFaction;

        // A miss adds only 5 points per second left on the timer.
        int score = me.getScore(), secs = Fire(Water(1));
        Assert.Equal(score + secs * 5, me.getScore());
        // With no animation callbacks, the miss animation never reports. The phase stays Local
        // with the timer stopped.
        Frames(30, events: false);
        Assert.True(M.currentPhase == Phase.Local && !M.isTimerRunning());
        int shot = Cells(0).Count(c => c.hit);
        // One frame with events lets the finished miss clip report, which passes the turn.
        Frames(1);
        Assert.Equal(Phase.Opponent, M.currentPhase);

        var ship = Ships[1][0];
        score = me.getScore();
        // Fire waits through the AI's turn, so the AI's shot is already counted by the next check.
        secs = Fire(ship.shipSlots[0].gridSlot);
        Assert.True(Cells(0).Count(c => c.hit) > shot); // the AI fired in its turn
        Assert.Equal(score + secs * 5 + 500, me.getScore());
        score = me.getScore();
        secs = Fire(ship.shipSlots[1].gridSlot);
        // The second hit sinks the two-cell ship and is expected to earn another 500 on top of the
        // hit's 500.
        Assert.Equal(score + secs * 5 + 500 + 500, me.getScore());
        Assert.True(ship.dead);
        Assert.Equal(6, ai.healthDisplay.health);
        Assert.False(ai.healthDisplay.transform.Find("Health7").gameObject.activeSelf);
        // The display counts up over frames toward the score, formatted with grouping. For
        // example, 1530 shows as "1,530" under a culture that groups with commas.
        Assert.True(Until(() => Shown(M.localPlayerScore) == me.getScore().ToString("N0")));
    }

    [Fact]
    public void MissileBomberAndFightersHitTheirCells()
    {
        using var game = new Game();
        Build(0);
        StartMatch();
        FCFaction me = M.localPlayerFaction;
        int ShipHits() => Ships[1].Sum(s => s.shipSlots.Count(x => x.hit));

        var water = Water(1);
        // The missile is aimed at water but is expected to strike a ship cell instead, for 250
        // points.
        int hits = ShipHits(), score = me.getScore(), secs = Fire(water, me.missileDisplay);
        Assert.True(Until(() => MyTurn));
        Assert.Equal(hits + 1, ShipHits()); // it homed in on a ship
        Assert.False(water.hit);
        Assert.Equal(score + secs * 5 + 250, me.getScore());
        Assert.Equal("2", me.missileDisplay.count.text);

        // A bomber aimed at grid[10,4] is expected to hit the 3x3 block of rows 9–11 and columns
        // 3–5.
        Fire(Grids[1].grid[10, 4], me.bomberDisplay);
        Assert.True(Until(() => MyTurn));
        for (int r = 9; r <= 11; r++) for (int c = 3; c <= 5; c++) Assert.True(Grids[1].grid[r, c].hit);

        var hitBefore = Cells(1).Where(c => c.hit).ToList();
        Fire(Grids[1].grid[3, 11], me.fighterDisplay);
        // Aiming the fighter highlights a 5x5 area, which is 25 slots.
        Assert.Equal(25, Cells(1).Count(c => c.slotHighlight.activeSelf));
        Assert.True(Until(() => MyTurn));
        var hit = Cells(1).Where(c => c.hit).Except(hitBefore).ToList();
        Assert.InRange(hit.Count, 1, 6);
        // The expected hits lie within two of row 4 and col 12, the centre slot grid[3,11].
        Assert.All(hit, c => Assert.True(Math.Abs(c.row - 4) <= 2 && Math.Abs(c.col - 12) <= 2));
        Assert.Contains(hit, c => c.row - 4 == 2 || c.col - 12 == 2); // the far row and column of the 5x5 are reachable

        // The AI's missile flies left, from its fleet to the player's grid, and points the way it flies.
        FCFaction ai = M.opponentFaction;
        Fire(Water(1));
        Assert.True(Until(() => M.currentPhase == Phase.Opponent));
        // The AI's turn is forced along by hand, and the AI's missile is fired at player water.
        M.onTurnDecisionMade();
        ai.missileDisplay.usePowerup(ai, Water(0));
        var shot = ai.missileDisplay.missile.missile;
        Assert.True(Until(() => shot.activeSelf, 400));
        // The missile's right axis is expected to point to negative x, from the opponent's root at
        // x 900 toward the player's at x 100.
        Assert.True((shot.transform.rotation * Vector3.right).x < 0);
    }

    [Fact]
    public void AIChasesTheNextShipAfterSinkingTheOneItFirstHit()
    {
        using var game = new Game();
        Build(0);
        Frames(2);
        // The first two ships are turned Down so their cells sit next to each other.
        Drag(Ships[0][0], 0, 0, 1); // cells (0,0),(1,0)
        Drag(Ships[0][1], 1, 1, 1); // cells (1,1),(2,1)
        // Ships 2, 3, 5 and 6 lie flat at rows 5, 6, 8 and 9 of column 0.
        foreach (int i in new[] { 2, 3, 5, 6 }) Drag(Ships[0][i], i + 3, 0);
        Drag(Ships[0][4], 0, 10, 1); // cells (0,10) to (3,10)
        StartBtn.OnPointerClick(Ped);
        // If the player moves first, a miss hands the turn to the AI.
        if (M.currentPhase == Phase.Local) { Fire(Water(1)); Assert.True(Until(() => M.currentPhase == Phase.Opponent)); }

        // The AI's earlier shots: the left half but these four cells, then (1,0), (1,1) and (0,0), sinking the first ship.
        var g = Grids[0].grid;
        // Setting hit directly marks these slots as already shot without running slotHit. Col is
        // 1-based here.
        foreach (var c in Cells(0)) c.hit = c.col <= 8 && !(c.placedShip == Ships[0][0] || c.placedShip == Ships[0][1]);
        // These three hits sink ship 0 and leave ship 1 half hit.
        g[1, 0].slotHit(); g[1, 1].slotHit(); g[0, 0].slotHit();
        Assert.True(Ships[0][0].dead);
        Fire(Water(1));
        Assert.True(Until(() => MyTurn));
        Assert.True(g[2, 1].hit);
        // Two sunk ships bring the player's health from 7 to 5.
        Assert.Equal(5, M.localPlayerHealthDisplay.health);

        // The AI's bomber on rows 0-2, columns 9-11, column by column: its first hit (0,10) turns it right (the seed),
        // the water there sends it on down the column, over its hits, to (3,10).
        Fire(Water(1));
        Assert.True(Until(() => M.currentPhase == Phase.Opponent));
        // Reseeding just before the (0,10) hit fixes which way the AI turns after that hit.
        for (int c = 9; c <= 11; c++) for (int r = 0; r <= 2; r++) { if (c == 10 && r == 0) Random.InitState(2); g[r, c].slotHit(EnumFCPowerup.Bomber); }
        Fire(Water(1));
        Assert.True(Until(() => MyTurn));
        Assert.True(g[3, 10].hit && Ships[0][4].dead);
    }

    [Fact]
    public void LosingShowsTheEndScreenAndSendsTheHardScore()
    {
        using var game = new Game();
        Connect(game);
        Build(2);
        StartMatch();
        // Or-ing in every ship-free slot leaves the AI only ship cells to shoot.
        foreach (var c in Cells(0)) c.hit |= !c.placedShip; // the AI has already shot all the water
        while (M.currentPhase != Phase.GameOver) Fire(Cells(1).First(c => !c.placedShip && !c.hit));
        Frames(40);

        Assert.Equal(0, M.localPlayerHealthDisplay.health);
        Assert.Equal("YOU LOSE!", End.winLooseText.text);
        Assert.True(End.looseBG.activeSelf && !End.winBG.activeSelf);
        var sent = game.Server.WaitFor(Tags.FleetCommander).GetReader();
        // The sent score must equal the number shown on the end screen.
        Assert.Equal(End.scoreText.text, sent.ReadInt32().ToString());
        Assert.Equal("FCHard", sent.ReadString());
    }

    [Fact]
    public void ScoreDisplayShowsZeroAfterASecondReset()
    {
        using var game = new Game();
        ScoreDisplay sd = null;
        // The display is built on its own, with no parent and no match.
        Engine.Build(() => sd = Score(null));
        sd.UpdateScore(120);
        // Auto-increment counts toward 120 over the 7.5 s of these frames.
        Frames(150);
        Assert.Equal("120", Shown(sd));
        // After a reset, the display is expected to show a single "0".
        sd.resetDigits();
        Frames(2);
        Assert.Equal("0", Shown(sd));
    }
}
