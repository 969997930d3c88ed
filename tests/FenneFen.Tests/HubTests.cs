// The hub's UI jobs (communicator, friends, profile, codes, leaderboard, HUD) from their buttons and hotkeys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkRift;
using FenneFen.Core;
using FenneFen.Shared;
using FenneFen.Shared.UI;
using FenneFen.UI.Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the hub UIManager and profile screens against a fake server. The constructor builds the
/// start screen, the asset catalogue, the avatar rig and a UIManager. Prefab layouts come from
/// Shape, which takes child-index specs, and every remaining engine reference comes from Wire,
/// which adds one child per unset field. Each test drives UI methods, buttons or hotkeys, answers
/// with Reply or FriendRequest, and reads what the client sent through Got, whose layout string
/// sets the read order. Lens records, for each render texture, which gear the avatar wore, so the
/// picture tests can tell whose look a texture shows. Dispose closes the game after every test.
/// </summary>
public class HubTests : IDisposable
{
    /// <summary>
    /// These look strings pass to the client unchanged. Her renders with female gear and Rooms.Look
    /// with male, as the picture test asserts.
    /// </summary>
    const string Gear = "10,null,null,null,null,null", Her = "1[0],0[#FF0000FF],null,#0000FFFF,0";
    /// <summary>
    /// Fields are separated by ';'. The sixth field is the online flag: the first friend is online
    /// and the second offline, until a later list flips the second.
    /// </summary>
    static readonly string[] FriendList = { $"42;Ahsoka;{Gear};{Her};x;True;2", $"43;Rex;null,null,null,null,null,null;{Rooms.Look};x;False;0" };
    readonly Game game = new Game("StartScreen", "Hub", "Housing", "Minigame");
    UIManager ui;
    CharacterManager rig;
    Camera cam;
    GameObject content;
    ProfileUI profile;
    PopulateAboutSection about;
    /// <summary>
    /// Maps each texture the avatar camera rendered into to "female" or "male".
    /// </summary>
    readonly Dictionary<Texture, string> shots = new Dictionary<Texture, string>();

    // Records, per texture, the look the avatar camera showed while rendering into it.
    class Lens : MonoBehaviour
    {
        public HubTests t;
        /// <summary>
        /// LateUpdate runs after the frame's updates, so it records the gear actually shown while
        /// the camera targets that texture.
        /// </summary>
        void LateUpdate() { if (t.cam.targetTexture) t.shots[t.cam.targetTexture] = t.rig.FemaleGear.gameObject.activeSelf ? "female" : "male"; }
    }

    /// <summary>
    /// The new object is parented without keeping its world position and made active or inactive as
    /// asked.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true) { var g = new GameObject(name); g.transform.SetParent(parent, false); g.SetActive(active); return g; }
    static Text Label(Transform parent, string name) => Game.Make<Text>(name, parent);
    static void Click(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));
    static Transform[] Kids(Transform t) => t.Cast<Transform>().ToArray();
    /// <summary>
    /// An empty or numeric path goes through At, which follows child indices and creates them as
    /// needed. Any other path goes through Find by name, and that child must already exist.
    /// </summary>
    static string Text(Transform t, string path) => (path == "" || char.IsDigit(path[0]) ? At<Text>(t.gameObject, path) : t.Find(path).GetComponent<Text>()).text;
    static Button Btn(Transform t, string path) => At<Button>(t.gameObject, path);

    // At: the component at a child-index path ("0/3/1"), made as needed. Shape: "path=kind ..." (T Text, B Button, R RawImage, - none).
    static T At<T>(GameObject root, string path) where T : Component
    {
        var t = root.transform;
        // Empty entries are dropped, so "" refers to the root itself.
        foreach (var i in path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
        {
            while (t.childCount <= i) Go("Part", t);
            t = t.GetChild(i);
        }
        var c = t.GetComponent<T>();
        // An existing component is reused; otherwise one is added.
        return c != null ? c : t.gameObject.AddComponent<T>();
    }

    static GameObject Shape(Transform parent, string name, string spec)
    {
        var root = Go(name, parent);
        // Each space-separated "path=kind" entry is applied in turn. T, B and R add Text, Button
        // and RawImage; any other kind only makes sure the path exists. For example, "0/0=R 2=T"
        // puts a RawImage on 0/0, creates child 1, and puts a Text on child 2.
        foreach (var p in spec.Split(' ').Select(p => p.Split('=')))
            _ = p[1] == "T" ? At<Text>(root, p[0]) : p[1] == "B" ? At<Button>(root, p[0]) : p[1] == "R" ? At<RawImage>(root, p[0]) : (Component)At<Transform>(root, p[0]);
        return root;
    }

    // As the editor leaves a component: each unset engine reference (or array slot) gets a child named after the field.
    static void Wire(Component c)
    {
        // Only fields declared on the component's own type are considered, and only those that are
        // public or marked [SerializeField].
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
        {
            var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // GameObject children are active only at index 0, so a single field or the first array
            // slot starts active and later slots start inactive.
            UnityEngine.Object Make(string n, int i) => e == typeof(GameObject) ? Go(n, c.transform, i == 0) : e == typeof(Transform) ? Go(n, c.transform).transform : Go(n, c.transform).AddComponent(e);
            // Types outside the engine assembly, abstract types and non-Objects are skipped, so
            // the game's own types and plain values stay as they are.
            if (e.Assembly != typeof(GameObject).Assembly || e.IsAbstract || !typeof(UnityEngine.Object).IsAssignableFrom(e)) continue;
            // A null array becomes a one-slot array. An existing array keeps its length and only
            // its null slots are filled, so TopTen, set to new Text[10], gets TopTen0 to TopTen9.
            var a = f.FieldType.IsArray ? (Array)f.GetValue(c) ?? Array.CreateInstance(e, 1) : null;
            for (int i = 0; a != null && i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Make(f.Name + i, i), i);
            // A single reference that is already set is kept; only a null one gets a new child.
            f.SetValue(c, a ?? f.GetValue(c) ?? Make(f.Name, 0));
        }
    }

    // Start screen, catalogue (Rooms.Assets, AssetManager with set 5), the start-screen rig at Network/1 with the avatar camera
    // at body/8, PlayerManager, ChatSetup, EventSystem, a local "Player" and the main UIManager with what it reads.
    public HubTests()
    {
        // These statics persist across tests, so they are reset first.
        Rooms.Assets();
        UIManager.communicatorMessages.Clear();
        Application.OpenedURLs.Clear();
        (AccountsManager.AccountID, AccountsManager.PlayerName, AccountsManager.PlayerSpecies, AccountsManager.PlayerHair, AccountsManager.PlayerFacialHair) = (7, "Anakin", "0[0]", "0[#000000]", "null");
        var accounts = game.StartScreen();
        var net = accounts.transform;
        Engine.Build(() =>
        {
            var assets = Game.Make<AssetManager>("Assets");
            // Every instance array on AssetManager is set to empty first, so nothing reads null;
            // then the shop set and species are filled in.
            foreach (var f in typeof(AssetManager).GetFields().Where(f => f.FieldType.IsArray && !f.IsStatic)) f.SetValue(assets, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            (assets.ShopIcons, assets.Species) = (new[] { new AssetManager.ShopPacket { SetID = 5, SetIcon = new Texture2D(1, 1) } }, AssetManager.SpeciesItems);
            (assets.PatchNotesContent = Label(assets.transform, "PatchNotes")).text = "Speeder races every Friday";

            var root = Go("UI", net).transform;
            var pre = Go("Prefabs", root, false).transform;
            // The DM prefab has its Text at child 0. Direct-message windows appear under DMParent
            // named "DM " plus the friend code.
            net.gameObject.AddComponent<ChatSetup>().DMPrefab = Shape(pre, "DM", "0=T");
            // PlayerManager is looked up by name in the UIManager assembly, and its client field
            // is set to the test client.
            Rooms.Set(net.gameObject.AddComponent(typeof(UIManager).Assembly.GetType("FenneFen.Core.PlayerManager")), "client", game.Client);
            Game.Make<EventSystem>("EventSystem", net);
            var player = Go("Player", net);
            player.tag = "Player";
            player.AddComponent<LocalPlayer>().enabled = false;
            UnityEngine.Object.Destroy(accounts.StartscreenCharacter);
            accounts.StartscreenCharacter = (rig = Rooms.Character("StartscreenCharacter", net)).gameObject;
            rig.transform.SetSiblingIndex(1);
            // The avatar camera sits at child 8 of the rig's first child. It renders into a
            // 600×840 texture, and the picture tests check that this texture is back in place
            // afterwards.
            cam = At<Camera>(rig.transform.GetChild(0).gameObject, "8");
            cam.targetTexture = new RenderTexture(600, 840);
            cam.gameObject.AddComponent<Lens>().t = this;
            // The camera starts inactive. Friend pictures switch it on while rendering, and the
            // tests expect it to be off again afterwards.
            cam.gameObject.SetActive(false);

            ui = root.gameObject.AddComponent<UIManager>();
            root.gameObject.AddComponent<CanvasGroup>();
            (ui.isMain, ui.DisableUIInScenes, ui.HousingScenes, ui.AvatarCam) = (true, new[] { "Minigame" }, new[] { "Housing" }, cam);
            var settings = Game.Make<CWASettings>("Settings", root);
            (settings.Pages, ui.settingsMenu) = (new[] { Go("General", root), Go("Graphics", root, false) }, Go("Menu", settings.transform, false));
            (ui.CommNewContent, ui.CommCredits, ui.CommFriend) = (Shape(pre, "CommNew", "2=T 3=B 4=B"), Shape(pre, "CommCredits", "2=T 3=B"), Shape(pre, "CommFriend", "0/0=R 2=T 3=B 4=B"));
            // Three icon/price pairs sit at 2/0 to 2/2. The communicator test checks the first
            // pair.
            ui.CommFeatured = Shape(pre, "CommFeatured", "2/0=R 2/0/0=T 2/1=R 2/1/0=T 2/2=R 2/2/0=T 3=B 4=B");
            (ui.CommunicatorMessageBox, ui.FriendSelect) = (Shape(root, "MessageBox", "1=T 2/0/0/0=T"), Shape(root, "FriendSelect", "1=B 2=B 5=B 7=T"));
            ui.FriendListItem = Shape(pre, "Friend", "0=B 0/0=T 0/1=T 0/3/0=R 0/3/1=T 0/4/0=- 0/4/2=- 0/5=T");
            (ui.CodeListItem, ui.TopTen) = (Shape(pre, "Code", "=T =B"), new Text[10]);
            ui.ProfileParent = Shape(root, "Profile", "1/1/2/0=-");
            // Wire fills every UIManager engine reference still unset with a named child.
            Wire(ui);
            // These start hidden, so the hotkey test sees them off. EnableOnSceneLoad[0] exists
            // because Wire gave the array one slot.
            foreach (var g in new[] { ui.Inv, ui.LocalMap, ui.StaffControls, ui.EnableOnSceneLoad[0] }) g.SetActive(false);
            ui.InvButton.onClick.AddListener(() => ui.Inv.SetActive(true));
            ui.CloseInvButton.onClick.AddListener(() => ui.Inv.SetActive(false));
            ui.Ability1Cooldown.fillAmount = 0;
            content = Go("CommContent", root);
            Label(root, "Version").gameObject.AddComponent<DisplayVersion>();
            // ProfileUI's network field is set to the Network object before Wire fills its other
            // references.
            Rooms.Set(profile = ui.ProfileParent.AddComponent<ProfileUI>(), "network", net.gameObject);
            Wire(profile);
            Wire(about = Game.Make<PopulateAboutSection>("About", ui.ProfileParent.transform));
        });
        // Tests send messages, so setup waits for the connection and then two more frames.
        game.Until(() => game.Client.ConnectionState == ConnectionState.Connected);
        game.Frames(2);
    }

    public void Dispose() => game.Dispose();

    void FriendRequest(int id, string name, string look) => game.Send(Tags.RequestFriend, w => { w.Write(id); w.Write(name); w.Write(Gear); w.Write(look); });
    /// <summary>
    /// Values are written in order: ints as Int32, strings as strings, and anything else is cast to
    /// a string array.
    /// </summary>
    void Reply(ushort tag, params object[] values) => game.Send(tag, w => { foreach (var v in values) if (v is int i) w.Write(i); else if (v is string s) w.Write(s); else w.Write((string[])v); });
    // The n-th message sent with the tag, read by layout (i int, u ushort, b bool, s string), joined with ",".
    string Got(ushort tag, string layout, int n = 1)
    {
        var r = Rooms.Sent(game, tag, n);
        // For example, Got(Tags.RequestFriend, "ibb") reads an int and two bools and returns
        // "42,True,True".
        return string.Join(",", layout.Select(k => k == 'i' ? r.ReadInt32() : k == 'u' ? r.ReadUInt16() : k == 'b' ? r.ReadBoolean() : (object)r.ReadString()));
    }
    /// <summary>
    /// Joins the text at the given path under each child, in child order.
    /// </summary>
    static string Texts(Transform t, string path) => string.Join(",", Kids(t).Select(k => Text(k, path)));

    [Fact]
    public void CommunicatorShowsSeededCreditsAndFriendMessagesAndAnswersThem()
    {
        // Credits and a friend request are seeded before opening, so the communicator shows patch
        // notes, featured items, credits and the friend card, and the counter reads 4.
        Reply(Tags.SendCredits, 50, "Rex");
        FriendRequest(42, "Ahsoka", Her);
        ui.LoadCommunicator(content);
        // Opening asks for the shop with an int 0, and the reply fills the featured card.
        Assert.Equal("0", Got(Tags.LoadShop, "i"));
        Reply(Tags.LoadShop, 5, "Jedi set", "robes", 300);
        var cards = Kids(content.transform);
        // The featured card's child 2 holds only icons, so its slot in the joined text is empty.
        Assert.Equal("Patch Notes,,50 CREDITS FROM Rex!,Ahsoka|4", Texts(content.transform, "2") + "|" + ui.CommunicatorMessageCount.text);
        Assert.Equal((AssetManager.ShopItems[5].SetIcon, "300"), (At<RawImage>(cards[1].gameObject, "2/0").texture, Text(cards[1], "2/0/0")));
        // Button 3 on the patch-notes card swaps the main screen for the message box with the
        // notes text.
        Click(Btn(cards[0], "3"));
        Assert.True(ui.CommunicatorMessageBox.activeSelf && !ui.CommunicatorMainScreen.activeSelf);
        Assert.Equal("Speeder races every Friday", Text(ui.CommunicatorMessageBox.transform, "2/0/0/0"));

        // Accepting the request with button 4 sends id 42 with two true flags, then asks for the
        // friend list.
        Click(Btn(cards[3], "4"));
        Assert.Equal("42,True,True|plz gimme friends", Got(Tags.RequestFriend, "ibb") + "|" + Got(Tags.ListFriend, "s"));
        // Dismissing the credits card leaves two messages; after a frame the counter and the card
        // count both read 2.
        Click(Btn(cards[2], "3"));
        game.Frames(1);
        Assert.Equal("Patch Notes,Featured Items|2|2", string.Join(",", UIManager.communicatorMessages.Select(m => m.title)) + $"|{ui.CommunicatorMessageCount.text}|{content.transform.childCount}");
    }

    [Fact]
    public void EachFriendRequestPictureShowsItsOwnSender()
    {
        // The camera's own texture is kept, so the test can check it is handed back.
        var own = cam.targetTexture;
        FriendRequest(42, "Ahsoka", Her);
        FriendRequest(43, "Rex", Rooms.Look);
        ui.LoadCommunicator(content);
        // Thirty frames give the pictures time to render one after another.
        game.Frames(30);
        // The first two cards are patch notes and featured items, so the friend cards come after
        // them.
        var pictures = Kids(content.transform).Skip(2).Select(c => At<RawImage>(c.gameObject, "0/0").texture);
        Assert.Equal(new[] { "female", "male" }, pictures.Select(t => t != null && shots.TryGetValue(t, out var s) ? s : null));
        Assert.Same(own, cam.targetTexture);
    }

    [Fact]
    public void FriendsAreRequestedListedFilteredVisitedMessagedAndRemoved()
    {
        var id = Label(ui.transform, "FriendId");
        id.text = "CT-42";
        // The code "CT-42" sends id 42 with both flags false.
        ui.RequestFriend(id);
        ui.RequestFriendsList();
        Assert.Equal("42,False,False|plz gimme friends", Got(Tags.RequestFriend, "ibb") + "|" + Got(Tags.ListFriend, "s"));
        Reply(Tags.ListFriend, (object)FriendList);
        var items = Kids(ui.FriendsListContent);
        string Shown() => string.Join(",", items.Select(t => t.gameObject.activeSelf));
        // Texts per entry: name at 0/0, code at 0/1, location at 0/5. The online and offline
        // counters read one each, and only the online entry is visible.
        Assert.Equal("Ahsoka,Rex|CT-42,CT-43|Housing,|ONLINE (1)|OFFLINE (1)|True,False", string.Join("|", Texts(ui.FriendsListContent, "0/0"),
            Texts(ui.FriendsListContent, "0/1"), Texts(ui.FriendsListContent, "0/5"), ui.onlineText[0].text, ui.offlineText[0].text, Shown()));
        // SortFriendsByStatus(b) leaves visible only the entries whose online flag equals b.
        ui.SortFriendsByStatus(false);
        Assert.Equal("False,True", Shown());
        ui.SortFriendsByStatus(true);
        Reply(Tags.ListFriend, (object)new[] { FriendList[0], FriendList[1].Replace("False;0", "True;2") });
        Assert.Equal("ONLINE (2)|True,True", ui.onlineText[0].text + "|" + Shown());

        // The entry's button opens FriendSelect with the name at child 7. Buttons 1, 2 and 5 then
        // teleport, open a DM and remove the friend, and both the teleport and removal messages
        // carry id 42.
        Click(Btn(items[0], "0"));
        var select = ui.FriendSelect.transform;
        Assert.Equal("Ahsoka", Text(select, "7"));
        Click(Btn(select, "1"));
        Click(Btn(select, "2"));
        Click(Btn(select, "5"));
        Assert.Equal("42|42", Got(Tags.Teleport, "i") + "|" + Got(Tags.RemoveFriend, "i"));
        Assert.Equal("CT-42", ui.DMParent.Find("DM CT-42").GetComponentInChildren<Text>().text);
        // After one frame the removed friend's entry is gone.
        game.Frames(1);
        Assert.Equal("Rex", Texts(ui.FriendsListContent, "0/0"));
        Assert.False(select.gameObject.activeSelf);

        // A newer list (Rex offline) arrives while a new friend's picture renders (no time passes): the camera is put back.
        var own = cam.targetTexture;
        // Both lists go straight from the server without stepping the game, so the second can
        // arrive while the first list's new friend picture is still rendering.
        foreach (var list in new[] { new[] { FriendList[1], $"44;Cody;{Gear};{Rooms.Look};x;True;2" }, new[] { FriendList[1] } })
            using (var w = DarkRiftWriter.Create()) { w.Write(list); game.Server.Send(game.ClientId, Message.Create(Tags.ListFriend, w)); }
        // Steps zero time, 2 ms apart, up to 500 times, until the offline counter shows the second
        // list has been applied.
        for (int i = 0; i < 500 && ui.offlineText[0].text != "OFFLINE (1)"; i++) { Engine.Step(0); System.Threading.Thread.Sleep(2); }
        game.Frames(10);
        // The interrupted render still leaves the camera off with its own texture, and only the
        // remaining friend is listed.
        Assert.Equal("OFFLINE (1)|False|Rex", ui.offlineText[0].text + "|" + cam.gameObject.activeSelf + "|" + Texts(ui.FriendsListContent, "0/0"));
        Assert.Same(own, cam.targetTexture);
    }

    [Fact]
    public void ProfilesShowOwnAndOthersHeaderAndSaveHeroAndQuote()
    {
        var p = profile.transform;
        // The header is three texts plus the visibility of the two enabled buttons, the disabled
        // add button and the first footer.
        string Header() => string.Join("|", new[] { "headerText", "playerNameText", "playerStatusText" }.Select(n => Text(p, n)))
            + "|" + string.Join(",", new[] { "enabledAddFriendButton", "enabledDirectMessageButton", "disabledAddFriendButton", "footers0" }.Select(n => p.Find(n).gameObject.activeSelf));
        profile.BuildSelfProfile();
        // On the own profile the name is upper-cased with the code after a CRLF, the status is
        // online, and only the disabled add button shows.
        Assert.Equal("Anakin's Profile|ANAKIN\r\nCT-7|ONLINE|False,False,True,True", Header());

        about.NextHero();
        about.NextQuote();
        Assert.Equal("heroes1", Text(about.transform, "heroName"));
        about.UpdateProfile();
        // The first save, with no stored profile, asks for it and then sends CreateProfile with 0,
        // player 7, hero 1 and quote 1.
        Assert.Equal("7|0,7,1,1", Got(Tags.GetProfile, "u") + "|" + Got(Tags.CreateProfile, "iiii"));
        // The reply gives profile id 3, so the next save goes out as UpdateProfile with that id.
        Reply(Tags.GetProfile, 3, 7, 1, 1);
        about.PreviousHero();
        about.UpdateProfile();
        var saved = Rooms.Sent(game, Tags.UpdateProfile).ReadSerializable<ProfileData>();
        Assert.Equal((3, 7, 0, 1), (saved.ID, saved.PlayerId, saved.Hero, saved.Quote));

        Reply(Tags.ListFriend, (object)FriendList);
        // Entry 1 is the offline friend. Another player's profile enables the add and message
        // buttons instead.
        ui.PopulateProfile(Kids(ui.FriendsListContent)[1].gameObject);
        Assert.Equal("Rex's Profile|REX\r\nCT-43|OFFLINE|True,True,False,False", Header());
        Click(p.Find("enabledAddFriendButton").GetComponent<Button>());
        Click(p.Find("enabledDirectMessageButton").GetComponent<Button>());
        Assert.Equal("43,False,False", Got(Tags.RequestFriend, "ibb"));
        Assert.True(ui.DMParent.Find("DM CT-43").gameObject.activeSelf);

        // Next session the profile is on the server: the section asks for it when it opens, so the first save updates it.
        profile.BuildSelfProfile();
        // A new section created in Engine.Build asks for the profile when it opens (the third
        // GetProfile). The reply loads hero 0, NextHero makes it 1, the save is an update, and
        // CreateProfile has gone out only once in total.
        Engine.Build(() => Wire(about = Game.Make<PopulateAboutSection>("About2", ui.ProfileParent.transform)));
        Assert.Equal("7", Got(Tags.GetProfile, "u", 3));
        Reply(Tags.GetProfile, 3, 7, 0, 1);
        about.NextHero();
        about.UpdateProfile();
        saved = Rooms.Sent(game, Tags.UpdateProfile, 2).ReadSerializable<ProfileData>();
        Assert.Equal((3, 7, 1, 0), (saved.ID, saved.PlayerId, saved.Hero, saved.Quote));
        Assert.Single(game.Server.Received, m => m.Tag == Tags.CreateProfile);
    }

    [Fact]
    public void CodesAreRedeemedAndStaffListsShowsCreatesAndDeletesThem()
    {
        ui.CodeInput.text = "summer21";
        ui.RedeemCode();
        ui.EnableStaffPanel();
        ui.ListCodes();
        // The code is sent upper-cased. Listing codes sends account 7, and the staff controls are
        // now visible.
        Assert.Equal("SUMMER21|7|True", Got(Tags.RedeemCode, "s") + "|" + Got(Tags.RequestCode, "i") + "|" + ui.StaffControls.activeSelf);
        // Records hold the code, the uses left, the items, a flag and a description. The record
        // with flag 1 is left out of the list, and the first listed code fills CodeDesc.
        Reply(Tags.RequestCode, 7, new[] { "SUMMER21;5;10,11;0;Summer gift", "SPRING;1;12;0;Flowers", "FOREVER;0;12;1;Always" });
        Assert.Equal("SUMMER21,SPRING", Texts(ui.CodesList.transform, ""));
        Assert.Equal("DESC: Summer gift \n\nUSES REMAINING: 5 \n\nITEM(S): 10,11", ui.CodeDesc.text);

        (ui.NewCode.text, ui.NewCodeItems.text, ui.NewCodeUses.text, ui.NewCodeDesc.text) = ("winter", "12", "3", "Cold");
        ui.CreateCode();
        Click(ui.DeleteCodeButton);
        // The new code name is upper-cased. Delete removes the selected code, here the first in
        // the list.
        Assert.Equal("WINTER,12,3,Cold|SUMMER21", Got(Tags.CreateCode, "ssss") + "|" + Got(Tags.DeleteCode, "s"));
        Reply(Tags.RequestCode, 7, new[] { "SPRING;1;12;0;Flowers", "WINTER;3;12;0;Cold" });
        Assert.Equal("SPRING,WINTER", Texts(ui.CodesList.transform, ""));
        // After a new list arrives the first entry is selected; clicking entry 1 selects that
        // entry instead.
        Assert.StartsWith("DESC: Flowers", ui.CodeDesc.text);
        Click(ui.CodesList.transform.GetChild(1).GetComponent<Button>());
        Assert.StartsWith("DESC: Cold", ui.CodeDesc.text);
    }

    [Fact]
    public void LeaderboardReplyFillsYourScoreAndTheTopRows()
    {
        ui.LoadLeaderboard("Podracing");
        // Asks with the account ID and the board name.
        Assert.Equal("7,Podracing", Got(Tags.Leaderboard, "is"));
        Reply(Tags.Leaderboard, 0, "1,234", new[] { "Rex 900", "Ahsoka 800", "Anakin 700" });
        // Rows are numbered from 1 and unused rows stay empty, so the fourth text is blank.
        Assert.Equal("YOUR SCORE: 1,234|1. Rex 900|2. Ahsoka 800|3. Anakin 700|", string.Join("|", ui.TopTen.Take(4).Select(t => t.text).Prepend(ui.YourRank.text)));
    }

    [Fact]
    public void HudHotkeysSceneGatingVersionAndLinks()
    {
        // Each key is held for one frame and released for one frame.
        void Key(KeyCode k) { Input.Press(k); game.Frames(1); Input.Release(k); game.Frames(1); }
        var pages = ui.settingsMenu.transform.parent.GetComponent<CWASettings>().Pages;
        var canvas = ui.GetComponent<CanvasGroup>();
        // Digits give the active state, in order, of Inv, LocalMap, the settings menu, Scrollable,
        // the two settings pages, HouseVisitor, LoadingScreen, EnableOnSceneLoad[0] and
        // DisableOnSceneLoad[0]. The canvas alpha and flags follow.
        string On() => string.Concat(new[] { ui.Inv, ui.LocalMap, ui.settingsMenu, ui.Scrollable, pages[0], pages[1], ui.HouseVisitor, ui.LoadingScreen, ui.EnableOnSceneLoad[0], ui.DisableOnSceneLoad[0] }
            .Select(g => g.activeSelf ? 1 : 0)) + $" {canvas.alpha}{canvas.interactable}{canvas.blocksRaycasts}";
        Key(KeyCode.I);
        Assert.Equal("1001101101 1TrueTrue", On());
        Key(KeyCode.I);
        Key(KeyCode.M);
        pages[1].SetActive(true);
        // With the second page open, the first Escape opens settings on the first page and hides
        // the second. The next Escape closes settings again.
        Key(KeyCode.Escape);
        Assert.Equal("0110101101 1TrueTrue", On());
        Key(KeyCode.Escape);
        Assert.Equal("0101101101 1TrueTrue", On());
        SceneManager.LoadScene("Minigame");
        game.Frames(1);
        Key(KeyCode.Escape);
        // Minigame is listed in DisableUIInScenes, so the canvas fades and stops taking input,
        // Escape opens nothing, and the scene-load objects switch state.
        Assert.Equal("0101100010 0FalseFalse", On());
        SceneManager.LoadScene("Housing");
        game.Frames(2);
        // Housing is one of the HousingScenes, so HouseVisitor is shown again and the canvas is
        // restored.
        Assert.Equal("0101101010 1TrueTrue", On());
        Assert.Equal("VERSION: " + Application.version, Text(ui.transform, "Version"));
        ui.OpenURL("https://discord.example/fennefen");
        ui.SendBugReport();
        // Opened URLs are recorded in order, so both calls can be checked.
        Assert.Equal(new[] { "https://discord.example/fennefen", "mailto:support@game-support.example?subject=Bug Report" }, Application.OpenedURLs);
    }
}
