// Character creation, server choice, room travel, players in a room; Rooms builds the world (shared with other tests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkRift;
using FenneFen.Core;
using FenneFen.Misc;
using FenneFen.Shared;
using FenneFen.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;
using static FenneFen.Shared.AssetManager;

/// <summary>For any test: <c>Rooms.World(game)</c> builds the start screen, the Network object's world parts and the scenes
/// "Loading", "Town" (2), "Arena" (3); <c>Rooms.Enter(game, "Town")</c> then returns the spawned local "Player".</summary>
public static class Rooms
{
    /// <summary>
    /// Item IDs used both as keys in the AssetManager tables filled by Assets and as the numbers
    /// inside gear strings. For example, Enter with gear "10,11,null,null,null,null" wears Armor
    /// and Boots, and "10,null,null,null,20,null" adds the Blaster.
    /// </summary>
    public const int Armor = 10, Boots = 11, Helmet = 12, Blaster = 20;
    /// <summary>
    /// Default look string that Spawn and Enter send for every spawned character unless a test
    /// passes another.
    /// </summary>
    public const string Look = "0[0],0[#FF0000FF],null,#0000FFFF,0";
    /// <summary>
    /// The order matters because each name's position is its scene build index: Town is 2 and Arena
    /// 3. Spawn writes that index as the room, and the SpawnInNewRoom assertions expect it.
    /// </summary>
    public static readonly string[] Scenes = { "StartScreen", "Loading", "Town", "Arena" };
    /// <summary>
    /// Assembly of the game code, used to reach PlayerManager and NetworkPlayer by their full names
    /// through GetType.
    /// </summary>
    static readonly Assembly Code = typeof(PlayerSpawner).Assembly;

    /// <summary>
    /// Finds an instance field, public or not, by exact name on the object's runtime type and
    /// assigns it. A misspelt or missing name makes GetField return null, and SetValue then throws,
    /// so a renamed field fails at setup.
    /// </summary>
    public static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    /// <summary>
    /// Creates an empty object under the parent. Passing false to SetParent keeps its local
    /// position, rotation and scale at their defaults relative to the parent.
    /// </summary>
    public static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Makes n components of type T named after the type and an index, returned in order. For
    /// example, Many&lt;RawImage&gt;(8, parent) gives RawImage0 to RawImage7.
    /// </summary>
    static T[] Many<T>(int n, Transform parent) where T : Component =>
        Enumerable.Range(0, n).Select(i => Game.Make<T>(typeof(T).Name + i, parent)).ToArray();

    /// <summary>
    /// Shaderless material that only carries a name, because the assertions identify materials by
    /// name, such as "overlay" or "skin".
    /// </summary>
    static Material Mat(string name) => new Material(default(Shader)) { name = name };

    /// <summary>As the editor leaves a component: arrays never null; with children, unset engine references get a child.</summary>
    static T Wire<T>(T c, bool children = false) where T : Component
    {
        // Only public fields declared on the component's own class are visited; inherited fields
        // keep whatever they had.
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            Type t = f.FieldType;
            // A field the caller already set is never overwritten, so assignments made before Wire
            // survive it.
            if (f.GetValue(c) != null) continue;
            // Null arrays of any element type become empty arrays of that type.
            if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            else if (!children || t.Assembly != typeof(GameObject).Assembly) continue;
            else if (t == typeof(GameObject)) f.SetValue(c, Child(f.Name, c.transform));
            else if (t == typeof(Transform)) f.SetValue(c, Child(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Child(f.Name, c.transform).AddComponent(t));
        }
        // Returns the same component so a call can chain on it, as World does with Scrollable.
        return c;
    }

    /// <summary>AssetManager's tables: four items, a male (0) and a female (1) species.</summary>
    public static void Assets()
    {
        // The tables are static and shared between tests. Clearing them first leaves exactly the
        // entries below, whatever an earlier test added.
        ArmorItems.Clear();
        WeaponItems.Clear();
        ArmorItems[Armor] = new ArmorDictionary { ID = Armor, ArmorType = ArmorDictionary.armorType.Armor, ArmorMaterial = Mat("armor") };
        ArmorItems[Boots] = new ArmorDictionary { ID = Boots, ArmorType = ArmorDictionary.armorType.Boots, Feet = true, ArmorMaterial = Mat("sandals") };
        ArmorItems[Helmet] = new ArmorDictionary { ID = Helmet, ArmorType = ArmorDictionary.armorType.Helmet, Head = true, TopNeck = true, FacialHair = true, ArmorMaterial = Mat("helmet") };
        // WeaponType 4 is the value LocalPlayer.weapon reads after spawning with the Blaster in
        // the gear string.
        WeaponItems[Blaster] = new WeaponDictionary { ID = Blaster, WeaponType = 4, Weapon = new Mesh(), WeaponMaterial = Mat("blaster") };
        // Index 0 is the male species and index 1 the female, which SetSpecies(1) in the creation
        // test relies on. Every selection list holds a single entry at index 0.
        SpeciesItems = new[] { SpeciesDictionary.Gender.Male, SpeciesDictionary.Gender.Female }.Select(g => new SpeciesDictionary
        {
            gender = g, HeadMaterials = new[] { Mat("skin") }, BodyMesh = new Mesh[1], BodyMaterials = new[] { Mat("body") },
            SkinSelectionVars = new[] { new SpeciesDictionary.SkinSelectionVariables() },
            EyeSelectionVars = new[] { new SpeciesDictionary.EyeSelectionVariables { color = new Color(0, 0, 1, 1) } },
            HairSelectionVars = new[] { new SpeciesDictionary.HairSelectionVariables { MairMaterials = new[] { Mat("hair") } } },
            FacialHairSelectionVars = new[] { new SpeciesDictionary.FacialHairSelectionVariables { MairMaterial = Mat("beard") } },
            HairColorSelectionVars = new[] { new SpeciesDictionary.HairColorSelectionVariables { color = Color.red } },
            OverlaySelectionVars = new[] { new SpeciesDictionary.OverlaySelectionVariables { OverlayMaterial = Mat("overlay") } },
        }).ToArray();
    }

    /// <summary>
    /// A character as the prefabs hold it: root CharacterManager; child 0 the body (0 male, 1 female rig of 19 parts:
    /// 0-3 gear slots, 4 head, 5 top neck, 6 body, 7 feet, 8 hands, 9 hair, male 10 beard, 17/18 name-tag anchors;
    /// 5 mounts, 6 "Weapon Slot"); child 1 the name tag; 2 companions; 3 the name field.
    /// </summary>
    public static CharacterManager Character(string name, Transform parent, string body = "Body")
    {
        // Wire without children only empties null arrays here; the engine references are assigned
        // by hand below.
        var cm = Wire(Game.Make<CharacterManager>(name, parent));
        var b = Child(body, cm.transform).transform;
        var rigs = new Transform[2];
        for (int g = 0; g < 2; g++)
        {
            // Rig 0 is male and rig 1 female, so Parts and the gear tuples below always put the
            // male object first.
            rigs[g] = Child(g == 0 ? "Male" : "Female", b).transform;
            // Both rigs start in the "idle" state, which the Anims message is expected to report
            // as the previous state.
            rigs[g].gameObject.AddComponent<Animator>().Play("idle");
            rigs[g].gameObject.AddComponent<ResetAnim>();
            // Each rig gets exactly 19 renderer parts in order, so GetChild(i) on a rig returns
            // part i. Every part also has an "Anchor" child.
            for (int i = 0; i < 19; i++) Child("Anchor", Game.Make<SkinnedMeshRenderer>("Part" + i, rigs[g]).transform);
        }
        // Part i of both rigs, male then female. For example, Parts(6) splits into MaleBody
        // (first) and FemaleBody (second).
        GameObject[] Parts(int i) => rigs.Select(r => r.GetChild(i).gameObject).ToArray();
        // The body already has the two rigs as children 0 and 1, so starting at 2 makes these
        // children 2 to 6. Child 5 holds the mounts and child 6 is the weapon slot, and the next
        // lines fetch both by index.
        for (int i = 2; i < 7; i++) Child(i == 5 ? "Mounts" : i == 6 ? "Weapon Slot" : "Slot", b);
        cm.WeaponScript = b.GetChild(6).gameObject;
        cm.WeaponScript.AddComponent<Weapons>().WeaponRenderer = Game.Make<SkinnedMeshRenderer>("Weapon", b.GetChild(6));
        cm.Nametag = Game.Make<NameTagWithShadow>("Nametag", cm.transform);
        cm.Nametag.nameTag = Game.Make<TextMeshPro>("Name", cm.Nametag.transform);
        cm.Nametag.dropShadow = Game.Make<TextMeshPro>("Shadow", cm.Nametag.transform);
        cm.Companions = Child("Companions", cm.transform);
        cm.Name = Game.Make<InputField>("Name", cm.transform);
        cm.MountsAndActions = b.GetChild(5).gameObject;
        (cm.MaleGear, cm.FemaleGear, cm.EyeBase) = (rigs[0], rigs[1], Mat("eye"));
        (cm.Heads, cm.TopNecks, cm.MaleBody, cm.FemaleBody, cm.Feet, cm.Hands) = (Parts(4), Parts(5), Parts(6).Take(1).ToArray(), Parts(6).Skip(1).ToArray(), Parts(7), Parts(8));
        (cm.MaleHair, cm.FemaleHair, cm.FacialHair) = (Parts(9)[0], Parts(9)[1], Parts(10)[0]);
        return cm;
    }

    /// <summary>The start screen plus the Network object's world parts, the loading scene and two rooms; connected.</summary>
    public static AccountsManager World(Game game)
    {
        // The asset tables are filled before any scene or character code runs.
        Assets();
        // The Loading scene contains only a LoadingScreens component with a 0.1 delay.
        SceneManager.Builders["Loading"] = () => Game.Make<LoadingScreens>("Loading").Delay = 0.1f;
        // Town and Arena share one builder that gives each two doors: door 0 at (0,1,0) unrotated,
        // and door 1 at (5,1,5) turned 90 degrees. Door 1 is where the travel test expects the
        // player, at x 5, z 5, yaw 90.
        SceneManager.Builders["Town"] = SceneManager.Builders["Arena"] = () =>
        {
            var data = Game.Make<LoadSceneData>("SceneData");
            data.vector = new[] { new Vector3(0, 1, 0), new Vector3(5, 1, 5) };
            data.Rotation = new[] { Vector3.zero, new Vector3(0, 90, 0) };
            var floor = Game.Make<BoxCollider>("Floor");
            (floor.size, floor.transform.position) = (new Vector3(100, 1, 100), new Vector3(0, -0.5f, 0));
            // The floor is registered as a ground hit in Physics.Hits; clearing that list later is
            // how a test takes the ground away.
            Physics.Hits.Add(new RaycastHit { collider = floor, normal = Vector3.up, distance = 1 });
        };
        // The returned AccountsManager sits on the object that Enter and the tests find as
        // "Network", so every component below is added to it.
        var accounts = game.StartScreen();
        var net = accounts.transform;
        Engine.Build(() =>
        {
            net.gameObject.AddComponent<Teleport>();
            var data = net.gameObject.AddComponent<LoadSceneData>();
            // Both arrays point to one empty array, so this object offers no doors of its own.
            data.vector = data.Rotation = new Vector3[0];
            net.gameObject.AddComponent<ChatSetup>().enabled = false;
            // PlayerManager receives the test game's client through its client field.
            var players = net.gameObject.AddComponent(Code.GetType("FenneFen.Core.PlayerManager"));
            Set(players, "client", game.Client);
            Game.Make<EventSystem>("EventSystem", net);
            accounts.StartscreenCharacter = Character("StartscreenCharacter", net).gameObject;
            accounts.StartscreenCharacter.transform.GetChild(0).gameObject.AddComponent<Rotate>().enabled = false;

            // The prefab holder is inactive, so the camera rig and both characters under it stay
            // templates whose components do not run.
            var prefabs = Child("Prefabs", net);
            prefabs.SetActive(false);
            var camRig = Child("CamRig", prefabs.transform).transform;
            Game.Make<FreeLookCam>("Pivot", camRig);
            // Camera.main looks for the MainCamera tag.
            Game.Make<Camera>("Camera", Child("Holder", camRig).transform).gameObject.tag = "MainCamera";
            // The local template's body is named and tagged "Player".
            // FindGameObjectWithTag("Player") therefore returns the body, and the tests reach the
            // CharacterManager through its parent.
            var local = Character("LocalPlayer", prefabs.transform, "Player");
            var p = local.transform.GetChild(0).gameObject;
            p.tag = "Player";
            var lp = p.AddComponent<LocalPlayer>();
            p.AddComponent<CharacterServerMovement>();
            (lp.MaleGear, lp.FemaleGear, lp.Cam) = (local.MaleGear.gameObject, local.FemaleGear.gameObject, camRig.gameObject);
            (lp.MaleAnimator, lp.FemaleAnimator) = (local.MaleGear.GetComponent<Animator>(), local.FemaleGear.GetComponent<Animator>());
            // Adds four audio sources to the body; the walking test checks source 0 for footsteps.
            lp.audioSource = Enumerable.Range(0, 4).Select(_ => p.AddComponent<AudioSource>()).ToArray();
            var remote = Character("NetworkPlayer", prefabs.transform);
            // The remote template's NetworkPlayer gets the name-tag text through its Name field.
            Set(remote.transform.GetChild(0).gameObject.AddComponent(Code.GetType("FenneFen.Core.NetworkPlayer")), "Name", remote.Nametag.nameTag);

            var spawner = net.gameObject.AddComponent<PlayerSpawner>();
            // The spawner's fields are set by name: the client, the two character templates and
            // the PlayerManager.
            foreach (var (f, v) in new (string, object)[] { ("client", game.Client), ("controllablePrefab", local.gameObject), ("networkPrefab", remote.gameObject), ("characterManager", players) })
                Set(spawner, f, v);
            // The HUD starts hidden; the local spawn test expects it to be shown afterwards.
            spawner.UI = Child("HUD", net);
            spawner.UI.SetActive(false);

            var ui = Game.Make<UIManager>("UI", net);
            ui.gameObject.AddComponent<CanvasGroup>();
            ui.isMain = true;
            (ui.CurrentlyEquippedIcons, ui.AbilityButton1) = (Many<RawImage>(8, ui.transform), Many<RawImage>(1, ui.transform));
            (ui.CreditsText, ui.NameText) = (Many<Text>(1, ui.transform), Many<Text>(1, ui.transform));
            ui.WeaponUnequipButton = Game.Make<Button>("WeaponUnequip", ui.transform).gameObject;
            // With children set to true, every still-null engine reference on UIManager gets a
            // child object, such as the AbilityButton2 that the spawn test checks. The Scrollable
            // child is then tagged.
            Wire(ui, true).Scrollable.tag = "Scrollable";
        });
        // Blocks until the client reports Connected, so each test can send and expect messages as
        // soon as World returns.
        game.Until(() => game.Client.ConnectionState == ConnectionState.Connected);
        return accounts;
    }

    /// <summary>Plays the server's Tags.SpawnPlayerTag for the active room.</summary>
    public static void Spawn(Game game, ushort id, string gear = "10,null,null,null,null,null", string look = Look, string name = "Rex", int staff = 0, Vector3 at = default)
    {
        // The room number is the active scene's build index, for example 2 in Town.
        ushort room = (ushort)SceneManager.GetActiveScene().buildIndex;
        // Field order of the spawn message: id, position, zero rotation, room, gear, look, name,
        // then 1500, which shows as credits "1,500", then the trailing values. Staff 2 adds the
        // "Emissary" line to the name tag in the remote-player test.
        game.Send(Tags.SpawnPlayerTag, w =>
        {
            w.Write(id);
            foreach (float v in new[] { at.x, at.y, at.z, 0, 0, 0 }) w.Write(v);
            w.Write(room); w.Write(gear); w.Write(look); w.Write(name); w.Write(1500);
            w.Write((ushort)0); w.Write(0f); w.Write(1000 + id); w.Write(staff); w.Write((int)room); // no companion, weapon type 0
        });
    }

    /// <summary>Goes to the room straight (Teleport without loading screen) at a door and spawns the local player there.</summary>
    public static GameObject Enter(Game game, string room, int door = 1, string gear = "10,null,null,null,null,null", string look = Look)
    {
        // Uses the Teleport that World added to the Network object.
        var teleport = GameObject.Find("Network").GetComponent<Teleport>();
        (teleport.roomToLoad, teleport.positionNumber, teleport.UseLoadingScreen) = (room, door, false);
        // With UseLoadingScreen set to false, the room loads directly instead of passing through
        // "Loading".
        teleport.LoadScene();
        // Two frames let the room become the active scene before Spawn reads its build index.
        game.Frames(2);
        Spawn(game, game.ClientId, gear, look);
        // Returns the spawned body, since only the local template carries the "Player" tag.
        return GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>The n-th message (1-based) the client sent with this tag, waiting for it.</summary>
    public static DarkRiftReader Sent(Game game, ushort tag, int n = 1)
    {
        // Waits until at least n messages with the tag have arrived, then reads the n-th in
        // arrival order; n = 2 means the second. An n of 0 passes the wait at once, and
        // ElementAt(-1) then throws.
        game.Until(() => game.Server.Received.Count(r => r.Tag == tag) >= n);
        return game.Server.Received.Where(r => r.Tag == tag).ElementAt(n - 1).GetReader();
    }
}

public class RoomTests
{
    /// <summary>
    /// Reads the three ushorts of a SpawnInNewRoom message. In these tests they come out as the
    /// room left, the room entered and the instance, e.g. {3, 2, 9} after a queue from Arena into
    /// Town with instance 9.
    /// </summary>
    static ushort[] Room(DarkRiftReader r) => new[] { r.ReadUInt16(), r.ReadUInt16(), r.ReadUInt16() };

    [Fact]
    public void CreatingACharacterSendsLookNameAndGearAndOpensTheServerSelector()
    {
        using var game = new Game(Rooms.Scenes);
        var accounts = Rooms.World(game);
        // Both panels start hidden so the assertions can see the replies open them.
        accounts.ServerSelector.SetActive(false);
        accounts.NameTakenPopUp.SetActive(false);
        var start = Game.Make<StartScreen>("CharacterCreation");
        var look = accounts.StartscreenCharacter.GetComponent<CharacterManager>();
        // Species 1 is the female entry, so the creation sends a female look and shows the female
        // rig.
        start.SetSpecies(1);
        start.SetFacialHair(0);
        look.Name.text = "Rex";
        start.CreateCharacter();

        // The creation message carries three strings in order: look, name, gear.
        var sent = game.Expect(Tags.CreateCharacter).GetReader();
        Assert.Equal("1[0],0[#FF0000FF],0[#FF0000FF],#0000FFFF,0", sent.ReadString());
        Assert.Equal("Rex", sent.ReadString());
        Assert.Equal("0,null,null,null,null,null", sent.ReadString());
        Assert.True(look.FemaleGear.gameObject.activeSelf);
        Assert.Contains(look.Heads[1].GetComponent<Renderer>().materials, m => m.name.StartsWith("overlay"));

        // A failure reply opens the name-taken popup. A later CreateCharacter reply opens the
        // server selector and closes both the popup and the creation tab.
        game.Send(Tags.CreateCharacterFailed);
        Assert.True(accounts.NameTakenPopUp.activeSelf);
        game.Send(Tags.CreateCharacter);
        Assert.True(accounts.ServerSelector.activeSelf);
        Assert.False(accounts.NameTakenPopUp.activeSelf || accounts.CreateCharacterTab.activeSelf);
    }

    [Fact]
    public void ChoosingAServerReconnectsThereTravelsToTheLastLocationAndHandsTheTokenOver()
    {
        using var game = new Game(Rooms.Scenes);
        var accounts = Rooms.World(game);
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);
        // Asks for server 0, which the ChangeServer message carries as its only ushort.
        accounts.RequestChangeServer(0);
        Assert.Equal(0, game.Expect(Tags.ChangeServer).GetReader().ReadUInt16());
        ushort before = game.ClientId;

        // The reply holds a token and a location string. The expected outcome is a new client id
        // on the server, a SpawnInNewRoom of {0, 2, 0}, the Loading scene then Town, and the
        // player at x 1.5, z 2, facing 90.
        game.Send(Tags.ChangeServer, w => { w.Write("token-1"); w.Write("2;1.5,1,2;0,90,0;0"); });
        Assert.NotEqual(before, game.ClientId);
        Assert.Contains(game.ClientId, game.Server.Clients);
        Assert.Equal(new ushort[] { 0, 2, 0 }, Room(Rooms.Sent(game, Tags.SpawnInNewRoom)));
        Assert.Equal(new[] { "Loading", "Town" }, loaded);
        Rooms.Spawn(game, game.ClientId);
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Equal((1.5f, 2f, 90f), (player.position.x, player.position.z, Mathf.Round(player.eulerAngles.y)));

        // The server's token request is answered with the token from the ChangeServer reply, and
        // nothing is stored under "Token" in PlayerPrefs.
        game.Send(Tags.AccountToken);
        Assert.Equal("token-1", game.Expect(Tags.AccountToken).GetReader().ReadString());
        Assert.False(PlayerPrefs.HasKey("Token"));
    }

    [Fact]
    public void TravelGoesThroughTheLoadingScreenReportsTheRoomAndPlacesThePlayerAtTheDoor()
    {
        using var game = new Game(Rooms.Scenes);
        Rooms.World(game);
        var teleport = GameObject.Find("Network").GetComponent<Teleport>();
        (teleport.roomToLoad, teleport.positionNumber, teleport.instanceID) = ("Arena", 1, 7);
        // Instance 7 comes back as the third SpawnInNewRoom value.
        teleport.LoadScene();
        // UseLoadingScreen is left untouched here, and one frame later the Loading scene is
        // active.
        game.Frames(1);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);

        Assert.Equal(new ushort[] { 0, 3, 7 }, Room(Rooms.Sent(game, Tags.SpawnInNewRoom)));
        // The player does not end up at the spawn position (40,1,40); it is placed at door 1 of
        // the Arena builder, (5,1,5), turned 90 degrees.
        Rooms.Spawn(game, game.ClientId, at: new Vector3(40, 1, 40));
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Equal((5f, 5f, 90f), (player.position.x, player.position.z, Mathf.Round(player.eulerAngles.y)));
    }

    [Fact]
    public void ServerOrderedTeleportAndQueueLoadTheirRooms()
    {
        using var game = new Game(Rooms.Scenes);
        Rooms.World(game);
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);

        // A server Teleport goes to Arena instance 5 and is reported as {0, 3, 5}. The queue that
        // follows reports Arena as the room left.
        game.Send(Tags.Teleport, w => w.Write("3;0,0,0;0,0,0;5"));
        Assert.Equal(new ushort[] { 0, 3, 5 }, Room(Rooms.Sent(game, Tags.SpawnInNewRoom)));
        // The queue message carries two ints, room 2 and instance 9; the instance also becomes
        // UIManager.InstanceID.
        game.Send(Tags.JoinQue, w => { w.Write(2); w.Write(9); });
        Assert.Equal(new ushort[] { 3, 2, 9 }, Room(Rooms.Sent(game, Tags.SpawnInNewRoom, 2)));
        Assert.Equal(9, UIManager.InstanceID);

        // A player who is in every room is drawn again after the queue, a server Teleport and a direct trip.
        bool Drawn() { Rooms.Spawn(game, (ushort)(game.ClientId + 40)); return GameObject.Find("NetworkPlayer(Clone)") != null; }
        // The other player's id is the client id plus 40, so it never matches the local player.
        Assert.True(Drawn());
        game.Send(Tags.Teleport, w => w.Write("3;0,0,0;0,0,0;5"));
        Rooms.Sent(game, Tags.SpawnInNewRoom, 3);
        Assert.True(Drawn());
        Rooms.Enter(game, "Town");
        Assert.True(Drawn());
        // Only the first trip passes through Loading. The queue, the second Teleport and Enter
        // load their rooms directly.
        Assert.Equal(new[] { "Loading", "Arena", "Town", "Arena", "Town" }, loaded);
    }

    [Fact]
    public void TheLocalPlayerSpawnsControllableAndReportsItsMovesAndAnimations()
    {
        using var game = new Game(Rooms.Scenes);
        Rooms.World(game);
        // The gear holds the Blaster (20) in the fifth position, so weapon type 4 and the second
        // ability button are expected.
        var player = Rooms.Enter(game, "Town", gear: "10,null,null,null,20,null");
        var local = player.GetComponent<LocalPlayer>();
        var cm = player.transform.parent.GetComponent<CharacterManager>();
        var ui = UIManager.Instance;
        Assert.True(GameObject.Find("HUD").activeSelf);
        // The 1500 credits from Spawn are shown with a thousands separator.
        Assert.Equal(("1,500", "Rex", "Rex"), (ui.CreditsText[0].text, ui.NameText[0].text, cm.Nametag.nameTag.text));
        // Armor (10) enables rig part 1 and equipped icon 1.
        Assert.True(cm.MaleGear.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled && ui.CurrentlyEquippedIcons[1].enabled);
        Assert.Equal(4, local.weapon);
        Assert.True(ui.AbilityButton2.enabled);

        // A forward axis of 1 walks the player from door 1 (z 5) past z 6, with isRunning set.
        Input.SetAxis("Vertical", 1);
        Assert.True(game.Until(() => player.transform.position.z > 6) && local.MaleAnimator.GetBool("isRunning"));
        game.Until(() => false, 10);
        // Reads the latest Movement message: the client id, then a position whose z must be past
        // 6.
        var move = game.Server.Received.Last(r => r.Tag == Tags.Movement).GetReader();
        Assert.Equal(game.ClientId, move.ReadUInt16());
        Assert.True(new[] { move.ReadSingle(), move.ReadSingle(), move.ReadSingle() }[2] > 6);

        // The engine's state machine follows isRunning into the run state.
        int reported = game.Server.Received.Count(r => r.Tag == Tags.Anims);
        // Crossfading to "run" must produce one more Anims message. It holds the id, the previous
        // state idle, a float that is skipped, then run, the 0.25 duration and true.
        local.MaleAnimator.CrossFade(Animator.StringToHash("run"), 0.25f);
        var anims = Rooms.Sent(game, Tags.Anims, reported + 1);
        Assert.Equal((game.ClientId, Animator.StringToHash("idle")), (anims.ReadUInt16(), anims.ReadInt32()));
        anims.ReadSingle();
        Assert.Equal((Animator.StringToHash("run"), 0.25f, true), (anims.ReadInt32(), anims.ReadSingle(), anims.ReadBoolean()));

        // Dragging a panel stops the walk, footsteps included; off the drag the player walks on where no ground ray hits.
        Assert.True(local.IsMoving() && local.audioSource[0].isPlaying);
        var panel = Game.Make<DragableUI>("Panel");
        // The drag begins on a panel; five frames later the player stands still and the footsteps
        // stop.
        panel.OnBeginDrag(new PointerEventData(null));
        game.Frames(5);
        Assert.False(local.IsMoving() || local.audioSource[0].isPlaying);
        panel.OnEndDrag(null);
        // With the floor hit removed, the player still moves again after the drag ends, even
        // though no ground ray hits.
        Physics.Hits.Clear();
        game.Frames(5);
        Assert.True(local.IsMoving());
    }

    [Fact]
    public void OtherPlayersAppearMoveAnimateAndLeave()
    {
        using var game = new Game(Rooms.Scenes);
        Rooms.World(game);
        Rooms.Enter(game, "Town");
        // Adding 40 keeps the other player's id apart from the local one.
        ushort other = (ushort)(game.ClientId + 40);
        Rooms.Spawn(game, other, gear: "10,11,null,null,20,null", name: "Ana", staff: 2, at: new Vector3(2, 1, 2));
        var avatar = GameObject.Find("NetworkPlayer(Clone)");
        var body = avatar.transform.GetChild(0);
        // Staff 2 puts "Emissary" on a second line of the name tag.
        Assert.Equal("Ana\nEmissary", avatar.GetComponent<CharacterManager>().Nametag.nameTag.text);
        Assert.NotNull(body.GetChild(6).GetComponent<Weapons>().WeaponRenderer.sharedMesh);

        // The Movement message holds the id, position (4,1,3), rotation (0,45,0) and a ushort.
        // After 60 frames the body is checked at rounded x 4, z 3, yaw 45.
        game.Send(Tags.Movement, w => { w.Write(other); foreach (float v in new[] { 4f, 1f, 3f, 0f, 45f, 0f }) w.Write(v); w.Write((ushort)2); });
        game.Frames(60);
        Assert.Equal((4f, 3f, 45f), (Mathf.Round(body.position.x), Mathf.Round(body.position.z), Mathf.Round(body.eulerAngles.y)));
        int run = Animator.StringToHash("run");
        // After the Anims message for the other player, both rigs, 0 and 1, must end in the run
        // state.
        game.Send(Tags.Anims, w => { w.Write(other); w.Write(0); w.Write(0f); w.Write(run); w.Write(0.25f); w.Write(true); });
        Assert.All(new[] { 0, 1 }, i => Assert.Equal(run, body.GetChild(i).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash));

        game.Send(Tags.DespawnPlayerTag, w => w.Write(other));
        // A destroyed Unity object compares equal to null, so the despawn must have destroyed the
        // whole avatar.
        Assert.True(avatar == null);

        // Clearing the room, as the loading screen does, takes the whole avatar away.
        Rooms.Spawn(game, other, name: "Ana");
        // Sends the same message the loading screen sends; after one frame no remote avatar is
        // left.
        GameObject.Find("Network").SendMessage("ClearCharacters");
        game.Frames(1);
        Assert.Null(GameObject.Find("NetworkPlayer(Clone)"));
    }

    [Fact]
    public void TakingBootsOffAsksTheServerAndShowsTheBareFeet()
    {
        using var game = new Game(Rooms.Scenes);
        var accounts = Rooms.World(game);
        var cm = Rooms.Enter(game, "Town", gear: "10,11,null,null,null,null").transform.parent.GetComponent<CharacterManager>();
        // Boots in the gear string enable rig part 3.
        Assert.True(cm.MaleGear.GetChild(3).GetComponent<SkinnedMeshRenderer>().enabled);
        var button = Game.Make<UnEquipGear>("Boots");
        button.ItemType = 3;
        // ItemType 3 is sent as the UnEquipItem ushort.
        button.UnEquip();
        Assert.Equal(3, game.Expect(Tags.UnEquipItem).GetReader().ReadUInt16());

        // The server's reply names the client and the Boots item. The boot part and icon 3 then
        // turn off, and the bare feet show.
        game.Send(Tags.UnEquipItem, w => { w.Write(game.ClientId); w.Write((ushort)Rooms.Boots); });
        Assert.False(cm.MaleGear.GetChild(3).GetComponent<SkinnedMeshRenderer>().enabled || UIManager.Instance.CurrentlyEquippedIcons[3].enabled);
        Assert.True(cm.Feet[0].activeSelf);

        // Armour that hid the torso shows it again when taken off, and the preview drops it.
        cm.Torso = cm.Pelvis = cm.Biceps = cm.Thighs = cm.Collar = cm.Neck = cm.Forearms = cm.Shins = new[] { Rooms.Child("Torso", cm.transform) };
        game.Send(Tags.EquipItem, w => { w.Write(game.ClientId); w.Write((ushort)Rooms.Armor); w.Write((ushort)1); });
        Assert.False(cm.Torso[0].activeSelf);
        game.Send(Tags.UnEquipItem, w => { w.Write(game.ClientId); w.Write((ushort)Rooms.Armor); });
        Assert.True(cm.Torso[0].activeSelf);
        // The start-screen character drops the armour part as well.
        Assert.False(accounts.StartscreenCharacter.GetComponent<CharacterManager>().MaleGear.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled);
    }

    [Fact]
    public void SpawnedLooksKeepTheirOverlayAndHelmetsGrowNoBeard()
    {
        using var game = new Game(Rooms.Scenes);
        Rooms.World(game);
        var cm = Rooms.Enter(game, "Town", gear: "10,null,null,12,null,null").transform.parent.GetComponent<CharacterManager>();
        // Reading materials returns instances whose names gain a suffix after a space. Splitting
        // keeps the base names, expected as skin, eye, overlay.
        var head = cm.Heads[0].GetComponent<Renderer>().materials.Select(m => m.name.Split(' ')[0]);
        Assert.Equal(new[] { "skin", "eye", "overlay" }, head);
        // The Helmet (12) in the fourth gear position hides the beard. Taking the helmet off keeps
        // the beard hidden but shows the hair.
        Assert.False(cm.FacialHair.activeSelf);

        game.Send(Tags.UnEquipItem, w => { w.Write(game.ClientId); w.Write((ushort)Rooms.Helmet); });
        Assert.False(cm.FacialHair.activeSelf);
        Assert.True(cm.MaleHair.activeSelf);
    }
}
