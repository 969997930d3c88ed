// Housing — the lot list, furniture from the server, the build editor and placing new furniture (world from Rooms).
using System.Linq;
using System.Threading;
using DarkRift;
using FenneFen;
using FenneFen.Core;
using FenneFen.Core.Housing;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static FenneFen.Shared.AssetManager;

/// <summary>
/// Drives the housing client end to end in the test engine. Home builds the lot scene, the prefabs
/// and the editor on top of the Rooms world, and EnterLot moves the owner into instance Lot and
/// feeds it a furniture list from the server. Each test then plays clicks, simulated raycast hits
/// and server messages, and checks what the client sent and how the lot's furniture dictionary
/// changed. Point, Click and frame steps have to alternate, because the editor reads hits and mouse
/// state only while frames run. Furniture, Lots and the scene builders are static registries that
/// Home clears and refills for every test.
/// </summary>
public class HousingTests
{
    /// <summary>
    /// Lot is the instance ID carried by every furniture message, Chair the furniture item ID, and
    /// LotScene the scene key in Lots; the tests compare what the client writes against these.
    /// </summary>
    const int Lot = 42, Chair = 5, LotScene = 4;
    /// <summary>
    /// The scene list for Game is the Rooms scenes with "Lot" appended last.
    /// </summary>
    static readonly string[] Scenes = Rooms.Scenes.Append("Lot").ToArray();

    /// <summary>
    /// Rooms' world plus the scene "Lot" (a housing lot whose floor is on layer 11), a chair (collider three levels
    /// below the root, tagged BuildItem), the lot list and preview, the owner panel, the furniture inventory button
    /// and the BuildEditor (off) with its edit menu (1 move, 2 scale, 4-9 hold-to-turn, 10 pick up) under the UI.
    /// </summary>
    static UIManager Home(Game game)
    {
        Rooms.World(game);
        // The lot builder runs the Town builder first and then flags the scene data as a housing
        // lot. The LotFloor collider on layer 11 is what the editor's rays can land on.
        SceneManager.Builders["Lot"] = () =>
        {
            SceneManager.Builders["Town"]();
            GameObject.Find("SceneData").GetComponent<LoadSceneData>().isHousingLot = true;
            Game.Make<BoxCollider>("LotFloor").gameObject.layer = 11;
        };
        var ui = UIManager.Instance;
        var prefabs = Rooms.Child("HousePrefabs", ui.transform.parent);
        // The prefab root is inactive, so the templates never run their own behaviour; only
        // instances made from them do.
        prefabs.SetActive(false);
        var chair = Rooms.Child("Chair", prefabs.transform);
        // The collider sits three levels down (Chair/A/B/Mesh), so it is only found by searching
        // children, as Mesh() does.
        var mesh = Game.Make<MeshCollider>("Mesh", Rooms.Child("B", Rooms.Child("A", chair.transform).transform).transform);
        mesh.tag = "BuildItem";
        chair.AddComponent<FurnitureManager>().collider = new Collider[] { mesh };
        // Both registries are static and outlive a test, so they are emptied before the chair and
        // the lot are registered.
        Furniture.Clear();
        Lots.Clear();
        Furniture[Chair] = new FurniturePacket { ID = Chair, prefab = chair, ItemIcon = new Texture() };
        Lots[LotScene] = new HousingPacket { SceneID = LotScene, Icon = new Texture() };

        // Lot list entry: child 0 is the name text and child 1 the icon, the indices the first
        // test reads.
        var entry = Game.Make<Button>("LotEntry", prefabs.transform);
        Game.Make<Text>("Name", entry.transform);
        Game.Make<RawImage>("Icon", entry.transform);
        ui.houseSelectPrefab = entry.gameObject;
        var preview = Game.Make<Teleport>("Preview", ui.housingPreview.transform);
        preview.gameObject.AddComponent<Text>();
        Game.Make<RawImage>("Icon", preview.transform);
        preview.gameObject.SetActive(false);
        var owner = Rooms.Child("Panel", Rooms.Child("Window", ui.HouseOwner.transform).transform).transform;
        // Three plain rows come before "Name", so under HouseOwner the title is the only Text.
        for (int i = 0; i < 3; i++) Rooms.Child("Row", owner);
        Game.Make<Text>("Title", Rooms.Child("Name", owner).transform);

        var button = Game.Make<Button>("FurnitureButton", prefabs.transform);
        button.gameObject.AddComponent<BuildPreview>();
        button.gameObject.AddComponent<EquipGear>();
        button.gameObject.AddComponent<ShopAndInvButton>();
        Game.Make<RawImage>("Icon", button.transform);
        // Icon is child 0 and the three parts are children 1–3, so the Count text ends up at child
        // 4, where the inventory test reads it.
        for (int i = 1; i < 4; i++) Rooms.Child("Part", button.transform);
        Game.Make<Text>("Count", button.transform);
        ui.FurnitureButtonPrefab = button.gameObject;

        var menu = Rooms.Child("EditMenu", prefabs.transform);
        var panel = Rooms.Child("Panel", menu.transform).AddComponent<RectTransform>();
        // Eleven menu buttons, B0 to B10. Indices 4 to 9 get an EventTrigger because they act
        // while held down; the others are Buttons that act on one click.
        for (int i = 0; i < 11; i++)
        {
            var b = Rooms.Child("B" + i, panel);
            if (i >= 4 && i <= 9) b.AddComponent<EventTrigger>(); else b.AddComponent<Button>();
        }
        // The editor is created inside Engine.Build and disabled at once, so none of it runs until
        // a test enables it.
        Engine.Build(() =>
        {
            ui.buildEditor = Game.Make<BuildEditor>("BuildEditor", ui.transform);
            ui.buildEditor.enabled = false;
            ui.buildEditor.editBuildMenu = menu;
            Rooms.Child("BuildMenu", ui.buildEditor.transform);
        });
        return ui;
    }

    static LoadSceneData Data => GameObject.Find("SceneData").GetComponent<LoadSceneData>();
    static Collider Mesh(GameObject piece) => piece.GetComponentInChildren<MeshCollider>();
    static Collider Floor => GameObject.Find("LotFloor").GetComponent<Collider>();
    static PointerEventData Pointer => new PointerEventData(EventSystem.current);

    /// <summary>The owner enters the lot (instance Lot) and the server sends its furniture: chair #3 at (1.5,0,2), turned 90°, scale 2.</summary>
    static GameObject EnterLot(Game game)
    {
        // The Teleport instance ID is set before entering, so the lot loads as instance Lot.
        GameObject.Find("Network").GetComponent<Teleport>().instanceID = Lot;
        Rooms.Enter(game, "Lot");
        // The message holds an int 0, the local account ID and the furniture string. The piece it
        // creates is stored under key 3 in the scene data.
        game.Send(Tags.LoadHouse, w => { w.Write(0); w.Write(AccountsManager.AccountID); w.Write("5:1.5,0,2:0,90,0:2:0:3;"); });
        return Data.furnitureList[3];
    }

    /// <summary>What the editor's layer-11 ray hits (beyond the room floor the player stands on); null = nothing.</summary>
    static void Point(Collider at, Vector3 point)
    {
        // Hits farther than 1 are left over from earlier Point calls and are dropped, while the
        // near hit on the floor the player stands on stays. Pieces are added at distance 2 and the
        // lot floor at 3, so each call replaces the last target. Point(null, …) leaves only the
        // near hit.
        Physics.Hits.RemoveAll(h => h.distance > 1);
        if (at) Physics.Hits.Add(new RaycastHit { collider = at, point = point, normal = Vector3.up, distance = at == Floor ? 3 : 2 });
    }

    static void Click(Game game)
    {
        // One frame held and one frame released, so the code sees both the press and the release.
        Input.Press(KeyCode.Mouse0);
        game.Frames(1);
        Input.Release(KeyCode.Mouse0);
        game.Frames(1);
    }

    /// <summary>
    /// Three floats, read in x, y, z order.
    /// </summary>
    static Vector3 Read(DarkRiftReader r) => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());

    /// <summary>The last Tags.EditFurniture the client sent: (instance, id, position, rounded euler, scale).</summary>
    static (int, int, Vector3, Vector3, float) LastEdit(Game game)
    {
        // The condition never holds, so this always runs the full 20 frames; pending sends reach
        // the server before the last one is read.
        game.Until(() => false, 20);
        var r = game.Server.Received.Last(m => m.Tag == Tags.EditFurniture).GetReader();
        var e = (r.ReadInt32(), r.ReadInt32(), Read(r), Read(r), r.ReadSingle());
        // Turning builds up float error, so angles are rounded before comparing; for example
        // 104.9999 becomes 105.
        e.Item4 = new Vector3(Mathf.Round(e.Item4.x), Mathf.Round(e.Item4.y), Mathf.Round(e.Item4.z));
        return e;
    }

    [Fact]
    public void TheLotListPreviewsALotAndTravelsThereWithTheLotAsInstance()
    {
        using var game = new Game(Scenes);
        var ui = Home(game);
        ui.LoadHousingList();
        // Opening the list sends ListLots with a leading int 0.
        Assert.Equal(0, Rooms.Sent(game, Tags.ListLots).ReadInt32());
        // The reply lists one lot: instance Lot in scene LotScene. The entry shows the scene's
        // name and the icon registered in Lots.
        game.Send(Tags.ListLots, w => { w.Write(Lot); w.Write(LotScene); });
        var entry = ui.housingList.transform.GetChild(0);
        Assert.Equal("Lot", entry.GetChild(0).GetComponent<Text>().text);
        Assert.Same(Lots[LotScene].Icon, entry.GetChild(1).GetComponent<RawImage>().texture);

        entry.GetComponent<Button>().OnPointerClick(Pointer);
        var preview = ui.housingPreview.transform.GetChild(0);
        Assert.True(preview.gameObject.activeSelf);
        Assert.Equal("Lot", preview.GetComponent<Text>().text);
        Assert.Same(Lots[LotScene].Icon, preview.GetChild(0).GetComponent<RawImage>().texture);
        preview.GetComponent<Teleport>().LoadScene();
        var room = Rooms.Sent(game, Tags.SpawnInNewRoom);
        // The first ushort is skipped; the next two are the scene ID and the instance.
        room.ReadUInt16();
        Assert.Equal((LotScene, Lot), (room.ReadUInt16(), room.ReadUInt16()));
        Assert.Equal("Lot", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLotPlacesItsFurnitureAndFollowsTheServersEditsAdditionsAndRemovals()
    {
        using var game = new Game(Scenes);
        var ui = Home(game);
        var chair = EnterLot(game);
        var fm = chair.GetComponent<FurnitureManager>();
        // The y angle is rounded because euler angles come back as floats. Scale is checked on x
        // only.
        Assert.Equal((new Vector3(1.5f, 0, 2), 90f, 2f), (chair.transform.position, Mathf.Round(chair.transform.eulerAngles.y), chair.transform.localScale.x));
        // The root and the nested mesh both go onto layer 11, the layer the editor casts against.
        Assert.Equal((3, Chair, 11, 11), (fm.instanceId, fm.itemId, chair.layer, Mesh(chair).gameObject.layer));
        Assert.True(ui.HouseOwner.activeSelf && !ui.HouseVisitor.activeSelf);
        Assert.Equal("Lot", ui.HouseOwner.GetComponentInChildren<Text>().text);

        // After instance and piece 3 come seven floats: position (4,0,0), euler (0,45,0) and scale
        // 1.
        game.Send(Tags.EditFurniture, w => { w.Write(Lot); w.Write(3); foreach (float v in new[] { 4f, 0, 0, 0, 45, 0, 1 }) w.Write(v); });
        // The piece glides toward the new position over frames rather than jumping there, so the
        // check runs after 60 frames and allows 0.01.
        game.Frames(60);
        Assert.True(Vector3.Distance(chair.transform.position, new Vector3(4, 0, 0)) < 0.01f);
        Assert.Equal((45f, 1f), (Mathf.Round(chair.transform.eulerAngles.y), chair.transform.localScale.x));

        // An AddFurniture with only instance and item makes a new piece at the origin under the
        // next key, 4.
        game.Send(Tags.AddFurniture, w => { w.Write(Lot); w.Write(Chair); });
        var added = Data.furnitureList[4];
        Assert.Equal((Vector3.zero, Chair, 11), (added.transform.position, added.GetComponent<FurnitureManager>().itemId, added.layer));
        game.Send(Tags.RemoveFurniture, w => { w.Write(Lot); w.Write(3); });
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(chair == null);
        Assert.Equal(new[] { 4 }, Data.furnitureList.Keys);
    }

    [Fact]
    public void TheOwnerPicksAPieceTurnsScalesMovesItAndPicksItUp()
    {
        using var game = new Game(Scenes);
        var editor = Home(game).buildEditor;
        var chair = EnterLot(game);
        editor.enabled = true;
        // Enabling the editor requests the furniture inventory with an int 0.
        Assert.Equal(0, Rooms.Sent(game, Tags.FurnitureItemData).ReadInt32());

        // The ray points at the chair's own mesh, so the click picks the chair.
        Point(Mesh(chair), chair.transform.position);
        Click(game);
        // Picking hides the original chair, and the editor's menu appears under oldEditMenu.
        Assert.False(chair.activeSelf);
        var menu = editor.oldEditMenu.transform.GetChild(0);
        var turn = menu.GetChild(4).GetComponent<EventTrigger>();
        // Holding button 4 for 21 frames turns the piece. The sent euler y of 105, against the
        // starting 90, means this hold added 15°.
        turn.OnPointerDown(Pointer);
        game.Frames(21);
        turn.OnPointerUp(Pointer);
        // Scale mode: the mouse sits 50 px right of centre for three frames and then a click
        // confirms it. The edit sends scale 0.5, down from 2.
        menu.GetChild(2).GetComponent<Button>().OnPointerClick(Pointer);
        Input.mousePosition = new Vector3(Screen.width / 2 + 50, Screen.height / 2);
        game.Frames(3);
        Click(game);
        // Move mode follows the floor hit. The sleep lets wall-clock time pass between the two
        // pointer positions, and the piece ends at the second one, (2,0,3).
        menu.GetChild(1).GetComponent<Button>().OnPointerClick(Pointer);
        Point(Floor, new Vector3(3, 0, 1));
        game.Frames(3);
        Thread.Sleep(250);
        game.Frames(3);
        Point(Floor, new Vector3(2, 0, 3));
        game.Frames(3);
        Click(game);
        Assert.Equal((Lot, 3, new Vector3(2, 0, 3), new Vector3(0, 105, 0), 0.5f), LastEdit(game));

        // Key 3 now holds a new object at the placed spot; the picked chair has been destroyed.
        var placed = Data.furnitureList[3];
        Assert.True(placed && chair == null);
        Assert.Equal((new Vector3(2, 0, 3), 11), (placed.transform.position, Mesh(placed).gameObject.layer));
        // A click with nothing under the pointer closes the edit menu.
        Click(game);
        Assert.True(editor.oldEditMenu == null);
        // A server edit still moves the placed piece after the menu closes.
        game.Send(Tags.EditFurniture, w => { w.Write(Lot); w.Write(3); foreach (float v in new[] { 1f, 0, 1, 0, 0, 0, 1 }) w.Write(v); });
        game.Frames(60);
        Assert.True(Vector3.Distance(placed.transform.position, new Vector3(1, 0, 1)) < 0.01f);

        // Picking again and pressing B10 picks the piece up. The client sends RemoveFurniture with
        // instance and id, then a second FurnitureItemData request.
        Point(Mesh(placed), placed.transform.position);
        Click(game);
        editor.oldEditMenu.transform.GetChild(0).GetChild(10).GetComponent<Button>().OnPointerClick(Pointer);
        var removed = Rooms.Sent(game, Tags.RemoveFurniture);
        Assert.Equal((Lot, 3), (removed.ReadInt32(), removed.ReadInt32()));
        Assert.Equal(0, Rooms.Sent(game, Tags.FurnitureItemData, 2).ReadInt32());
        game.Frames(1);
        // One frame later the piece, the editor's Child and the menu are gone, and the lot holds
        // no furniture.
        Assert.True(placed == null && editor.Child == null && editor.oldEditMenu == null);
        Assert.Empty(Data.furnitureList);
    }

    [Fact]
    public void TheEditorClosesWithNothingPickedAndAMovedPieceStaysWhenPointingAtNothing()
    {
        using var game = new Game(Scenes);
        var editor = Home(game).buildEditor;
        var chair = EnterLot(game);
        // Turning the editor off and on again before using it checks that it still works after a
        // disable.
        editor.enabled = true;
        editor.enabled = false;
        editor.enabled = true;

        Point(Mesh(chair), chair.transform.position);
        Click(game);
        editor.oldEditMenu.transform.GetChild(0).GetChild(1).GetComponent<Button>().OnPointerClick(Pointer);
        Point(Floor, new Vector3(3, 0, 1));
        game.Frames(3);
        // With nothing under the pointer, only the near floor hit remains. The piece keeps its
        // last spot, (3,0,1), and the click sends that position.
        Point(null, default);
        game.Frames(3);
        Click(game);
        Assert.Equal(new Vector3(3, 0, 1), editor.Child.transform.position);
        Assert.Equal(new Vector3(3, 0, 1), LastEdit(game).Item3);
    }

    [Fact]
    public void AFurnitureButtonPlacesANewPieceWhereTheOwnerClicks()
    {
        using var game = new Game(Scenes);
        var ui = Home(game);
        EnterLot(game);
        ui.buildEditor.enabled = true;
        // This takes up the inventory request sent on enabling, so the reply below answers it.
        Rooms.Sent(game, Tags.FurnitureItemData);
        // The reply's item list gives item Chair with count 2, which the button shows in its Count
        // text.
        game.Send(Tags.FurnitureItemData, w => { w.Write("5,2;"); w.Write(""); });
        var button = ui.furnitureInv.transform.GetChild(0);
        Assert.Equal("2", button.GetChild(4).GetComponent<Text>().text);
        Assert.Same(Furniture[Chair].ItemIcon, button.GetChild(0).GetComponent<RawImage>().texture);
        Assert.Equal(Furniture[Chair].prefab.name, button.GetComponent<ShopAndInvButton>().SetName);

        Point(Floor, new Vector3(1, 0, 1));
        // Clicking the inventory button sends AddFurniture at once, before the piece is placed.
        button.GetComponent<Button>().OnPointerClick(Pointer);
        var add = Rooms.Sent(game, Tags.AddFurniture);
        Assert.Equal((Lot, Chair), (add.ReadInt32(), add.ReadInt32()));
        game.Frames(3);
        Thread.Sleep(250);
        game.Frames(3);
        Point(Floor, new Vector3(1, 0, 2));
        game.Frames(3);
        Click(game);
        // The new piece takes key 4, after the chair's 3, and the edit places it at the last floor
        // hit.
        var (instance, id, at, _, _) = LastEdit(game);
        Assert.Equal((Lot, 4, new Vector3(1, 0, 2)), (instance, id, at));
        var placed = Data.furnitureList[4];
        Assert.Equal((new Vector3(1, 0, 2), Chair, 11), (placed.transform.position, placed.GetComponent<FurnitureManager>().itemId, placed.layer));
        // The button also carries EquipGear, yet placing furniture must not send EquipItem.
        Assert.DoesNotContain(game.Server.Received, m => m.Tag == Tags.EquipItem);
    }
}
