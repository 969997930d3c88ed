// Shop, inventory, gear, weapons and credits, driven as a player would with the server stand-in.
using System;
using System.Linq;
using FenneFen.Core;
using FenneFen.Shared;
using FenneFen.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static FenneFen.Shared.AssetManager;

public class ShopTests
{
    /// <summary>
    /// The helmet, boots and saber ids come from Rooms; 13, 14 and 30 are ids this file registers
    /// itself in the armor and companion tables.
    /// </summary>
    const int HelmetId = Rooms.Helmet, BootsId = Rooms.Boots, CapId = 13, GiftId = 14, PetId = 30, SaberId = Rooms.Blaster;

    /// <summary>Rooms' world with the shop, the inventory and the item-popup parts on the UI (Network child 0), the local player spawned in Town.</summary>
    sealed class World : IDisposable
    {
        public readonly Game Game = new Game(Rooms.Scenes);
        public UIManager UI; public Shop Shop; public InventoryUI Inv; public CharacterManager Preview, Local; public GameObject Menu;
        public ArmorDictionary Helmet, Boots; public WeaponDictionary Saber;

        public World()
        {
            var accounts = Rooms.World(Game);
            // These tables are shared statics, so they are cleared to keep entries left by other
            // tests out of the shop and inventory.
            foreach (var d in new System.Collections.IDictionary[] { CompanionItems, MiscItems, ActionAndMountItems, ShopItems, Furniture }) d.Clear();
            (ArmorItems[CapId], ArmorItems[GiftId]) = (new ArmorDictionary { ID = CapId }, new ArmorDictionary { ID = GiftId });
            // Every armor entry gets an icon and a male mesh, so the slot and icon checks can
            // compare them by reference.
            foreach (var a in ArmorItems.Values) (a.ItemIcon, a.MaleArmorPiece) = (new Texture2D(1, 1), new Mesh());
            (Helmet, Boots, Saber) = (ArmorItems[HelmetId], ArmorItems[BootsId], WeaponItems[SaberId]);
            (Saber.ItemIcon, Saber.AbilityIcon, Saber.Glow) = (new Texture2D(1, 1), new Texture2D(1, 1), Color.red);
            (ShopItems[1], ShopItems[2]) = (new ShopPacket { SetID = 1 }, new ShopPacket { SetID = 2, LimitToOne = false });
            Engine.Build(() =>
            {
                var prefabs = accounts.transform.Find("Prefabs");
                Saber.Projectile = Projectile(prefabs);
                CompanionItems[PetId] = new CompanionPacket { ID = PetId, CompanionFile = Game.Make<CompanionFollow>("Droid", prefabs).gameObject };
                var local = prefabs.Find("LocalPlayer").GetComponent<CharacterManager>();
                // The LocalPlayer is found even while inactive, and it is given the character's
                // Companions.
                local.GetComponentInChildren<LocalPlayer>(true).Companions = local.Companions;
                UI = accounts.GetComponentInChildren<UIManager>();
                var ui = UI.transform;
                // Moves the UI to child index 0 of its parent.
                ui.SetAsFirstSibling();
                UI.InvButtonPrefab = InvButton(prefabs);
                // Three pads put the pet name at child 3 and the icon at child 4; the companion
                // assertion reads child 3.
                for (int i = 0; i < 3; i++) C("Pad", UI.PetActiveUI.transform);
                Game.Make<Text>("PetName", UI.PetActiveUI.transform); Game.Make<RawImage>("PetIcon", UI.PetActiveUI.transform);

                Inv = ui.gameObject.AddComponent<InventoryUI>();
                Inv.inventory = C("Inventory", ui);
                Menu = C("Menu", Inv.inventory.transform);
                Inv.inventoryButtonPrefab = InvButton(prefabs);
                // The helmet and companion tabs share one Menu, so both fill the same container.
                Inv.helmetMenus = Inv.companionMenus = new[] { Menu };

                // The shop starts inactive; activating it in a test is what sends the first
                // inventory request.
                var shop = C("Shop", ui); shop.SetActive(false);
                Shop = shop.AddComponent<Shop>();
                (Shop.UIM, Shop.AM, Shop.PreviewText, Shop.PreviewPrice, Shop.ConfirmationTotal) = (UI, accounts, Game.Make<Text>("PreviewText", shop.transform), Game.Make<Text>("PreviewPrice", shop.transform), Game.Make<Text>("Total", shop.transform));
                (Shop.PreviewItems, Shop.MenuList, Shop.ConfirmationScreenContents) = (C("PreviewItems", shop.transform).transform, C("MenuList", shop.transform), C("Rows", shop.transform));
                Shop.ConfirmationScreen = C("Confirmation", shop.transform); Shop.ConfirmationScreen.SetActive(false);
                (Shop.SortDropdown, Shop.MainScrollbar, Shop.BuyNowButton, Shop.PreviewImage) = (Game.Make<Dropdown>("Sort", shop.transform), Game.Make<Scrollbar>("Scroll", shop.transform), Game.Make<Button>("BuyNow", shop.transform), Game.Make<RawImage>("PreviewImage", shop.transform));
                Shop.PreviewPopUp = C("PopUp", shop.transform);
                var pop = C("Box", Shop.PreviewPopUp.transform).transform;
                // The popup box's children keep a fixed index order: icon, name, pad, price.
                Game.Make<RawImage>("Icon", pop); Game.Make<TextMeshProUGUI>("Name", pop); C("Pad", pop); Game.Make<Text>("Price", pop);
                var tile = Game.Make<Button>("Tile", prefabs).transform; var sai = tile.gameObject.AddComponent<ShopAndInvButton>();
                // Tile children by index: 0 is the name, 1 the icon, 2 a pad, 3 Owned with its
                // Fill image, 4 the price, 5 the inactive Sale with the sale price, then Seasonal.
                Game.Make<Text>("Name", tile); Game.Make<RawImage>("Icon", tile); C("Pad", tile); Game.Make<Image>("Fill", C("Owned", tile).transform);
                Game.Make<Text>("Price", tile); Game.Make<Text>("Now", C("Sale", tile).transform).transform.parent.gameObject.SetActive(false); sai.SeasonalTag = C("Seasonal", tile);
                Shop.ShopButton = tile.gameObject;
                Shop.ItemButton = Game.Make<Button>("Item", prefabs).gameObject; Shop.ItemButton.AddComponent<ShopAndInvButton>(); Game.Make<RawImage>("Icon", Shop.ItemButton.transform);
                var row = C("Row", prefabs).transform; Shop.ConfirmationScreenObject = row.gameObject;
                // Confirmation row children by index: 0 is the frame with the icon, 1 the name, 2
                // the price, 3 the quantity, 4 Less and 5 More.
                Game.Make<RawImage>("Icon", C("Frame", row).transform); Game.Make<TextMeshProUGUI>("Name", row); Game.Make<Text>("Price", row); Game.Make<Text>("Qty", row); Game.Make<Button>("Less", row); Game.Make<Button>("More", row);
            });
            // Entering Town spawns the local player; its CharacterManager is on the parent of the
            // returned object.
            Local = Rooms.Enter(Game, "Town").transform.parent.GetComponent<CharacterManager>();
            Preview = accounts.StartscreenCharacter.GetComponent<CharacterManager>();
        }

        static GameObject C(string name, Transform parent) => Rooms.Child(name, parent);

        /// <summary>
        /// The inventory button prefab holds an EventTrigger, EquipGear and ShopAndInvButton, with
        /// its icon at child 0, the index the inventory test reads.
        /// </summary>
        static GameObject InvButton(Transform prefabs)
        {
            var b = Game.Make<Button>("InvButton", prefabs).gameObject;
            b.AddComponent<EventTrigger>(); b.AddComponent<EquipGear>(); b.AddComponent<ShopAndInvButton>();
            Game.Make<RawImage>("Icon", b.transform);
            return b;
        }

        /// <summary>
        /// A projectile prefab with one core, one inactive trail, no lights and one sound, so a
        /// shot can be checked for its trail, colour and audio.
        /// </summary>
        static GameObject Projectile(Transform prefabs)
        {
            var pm = Game.Make<ProjectileManager>("Bolt", prefabs);
            pm.gameObject.AddComponent<AudioSource>();
            pm.Projectiles = new[] { Game.Make<MeshRenderer>("Core", pm.transform).gameObject };
            pm.Trails = new[] { Game.Make<MeshRenderer>("Trail", pm.transform).gameObject };
            foreach (var r in pm.GetComponentsInChildren<MeshRenderer>(true)) r.sharedMaterial = new Material((Shader)null);
            pm.Trails[0].SetActive(false);
            (pm.Lights, pm.SoundEffects) = (new Light[0], new[] { new AudioClip() });
            return pm.gameObject;
        }

        /// <summary>
        /// Sends a pointer click through the button's own handler, as a player's click would.
        /// </summary>
        public static void Click(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));
        public ushort Id => Game.ClientId;
        public void Dispose() => Game.Dispose();
    }

    /// <summary>
    /// Gear slots are the male gear's children, indexed by armor type.
    /// </summary>
    static SkinnedMeshRenderer Slot(CharacterManager c, ArmorDictionary item) => c.MaleGear.GetChild((int)item.ArmorType).GetComponent<SkinnedMeshRenderer>();

    [Fact]
    public void ShopListsSetsPreviewsTheTileAndBuysWhatIsNotOwned()
    {
        using var w = new World();
        // Activating the shop asks for the inventory (true) and only asks to load the shop, at
        // index 0, after the inventory reply arrives.
        w.Shop.gameObject.SetActive(true);
        Assert.True(w.Game.Expect(Tags.RequestInv).GetReader().ReadBoolean());
        // The inventory reply is comma-terminated owned ids; here only the boots are owned.
        w.Game.Send(Tags.RequestInv, x => x.Write($"{BootsId},"));
        Assert.Equal(0, w.Game.Expect(Tags.LoadShop).GetReader().ReadInt32());
        // The set 1 reply is written as id, name, item ids, sale price 70, price 80, item names
        // and item prices.
        void Trooper() => w.Game.Send(Tags.LoadShop, x => { x.Write(1); x.Write("Trooper"); x.Write($"{HelmetId},{BootsId}"); x.Write(70); x.Write(80); x.Write("Helmet,Boots"); x.Write("30,50"); });
        Trooper();

        var tile = w.Shop.MenuList.transform.GetChild(0);
        Assert.Equal(("1", "Trooper", "80", "70"), (tile.name, tile.GetChild(0).GetComponent<Text>().text, tile.GetChild(4).GetComponent<Text>().text, tile.GetChild(5).GetChild(0).GetComponent<Text>().text));
        // One owned item out of two gives a fill of 0.5.
        Assert.Equal(0.5f, tile.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount);
        // Half a second lets the preview dress the preview character in the set.
        Engine.Run(0.5f);
        Assert.Equal("Trooper", w.Shop.PreviewText.text);
        Assert.Same(w.Helmet.MaleArmorPiece, Slot(w.Preview, w.Helmet).sharedMesh);
        var items = w.Shop.PreviewItems.GetComponentsInChildren<ShopAndInvButton>();
        Assert.Equal(new[] { "Helmet", "Boots" }, items.Select(i => i.SetName));
        Assert.Equal(new[] { w.Helmet.ItemIcon, w.Boots.ItemIcon }, items.Select(i => i.transform.GetChild(0).GetComponent<RawImage>().texture));
        // Only the helmet, which is not owned, is clickable; the owned boots are disabled.
        Assert.Equal(new[] { true, false }, items.Select(i => i.GetComponent<Button>().interactable));

        World.Click(w.Shop.BuyNowButton);
        Assert.True(w.Shop.ConfirmationScreen.activeSelf);
        var row = w.Shop.ConfirmationScreenContents.transform.GetChild(0);
        // Only the unowned helmet is listed, at 30, so the total is also 30.
        Assert.Equal(("Helmet", "30", "30"), (row.GetChild(1).GetComponent<TextMeshProUGUI>().text, row.GetChild(2).GetComponent<Text>().text, w.Shop.ConfirmationTotal.text));
        w.Shop.RequestPurchase();
        var buy = w.Game.Expect(Tags.RequestItemPurchase).GetReader();
        // The item list is id:quantity, comma-terminated, followed by the ints 1 and 0.
        Assert.Equal(($"{HelmetId}:1,", 1, 0), (buy.ReadString(), buy.ReadInt32(), buy.ReadInt32()));
        Assert.False(w.Shop.ConfirmationScreen.activeSelf);
        // After a purchase the shop asks for the inventory again, which makes two RequestInv
        // messages.
        Assert.True(w.Game.Until(() => w.Game.Server.Received.Count(r => r.Tag == Tags.RequestInv) == 2));

        w.Game.Send(Tags.PurchaseSuccessful, x => x.Write(HelmetId));
        Assert.True(w.UI.ItemRecievedPopUp.activeSelf);
        Assert.Same(w.Helmet.ItemIcon, w.UI.ItemRecievedIcon.GetComponentInChildren<RawImage>().texture);
        // After 2.5 s the item-received popup has removed its icon.
        Engine.Run(2.5f);
        Assert.Equal(0, w.UI.ItemRecievedIcon.transform.childCount);

        // The boots were deleted meanwhile: the refreshed inventory no longer holds them, so the set is half owned again.
        w.Game.Send(Tags.RequestInv, x => x.Write($"{HelmetId},"));
        Trooper();
        Assert.Equal(0.5f, w.Shop.MenuList.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void ConfirmationQuantitiesKeepRowAndTotalPricesIncludingFreeItems()
    {
        using var w = new World();
        w.Shop.gameObject.SetActive(true);
        // The cap costs 40 and the gift 0; a price of 0 shows as FREE and adds nothing to the
        // total.
        w.Shop.ShowConfirmationScreen($"{CapId},{GiftId}", 2, new[] { "Cap", "Gift" }, new[] { "40", "0" });
        var rows = w.Shop.ConfirmationScreenContents.transform;
        Assert.Equal(("40", "FREE", "40"), (rows.GetChild(0).GetChild(2).GetComponent<Text>().text, rows.GetChild(1).GetChild(2).GetComponent<Text>().text, w.Shop.ConfirmationTotal.text));
        // More on both rows: the cap becomes 2 x 40 = 80 and the total 80, while the gift stays
        // FREE at quantity 2.
        World.Click(rows.GetChild(0).GetChild(5).GetComponent<Button>());
        World.Click(rows.GetChild(1).GetChild(5).GetComponent<Button>());
        Assert.Equal(("80", "2", "FREE", "2", "80"), (rows.GetChild(0).GetChild(2).GetComponent<Text>().text, rows.GetChild(0).GetChild(3).GetComponent<Text>().text,
            rows.GetChild(1).GetChild(2).GetComponent<Text>().text, rows.GetChild(1).GetChild(3).GetComponent<Text>().text, w.Shop.ConfirmationTotal.text));
        // Less twice takes the gift from 2 to 0, which removes its row once a frame has passed.
        World.Click(rows.GetChild(1).GetChild(4).GetComponent<Button>());
        World.Click(rows.GetChild(1).GetChild(4).GetComponent<Button>());
        w.Game.Frames(1);
        Assert.Equal(1, rows.childCount);
        w.Shop.RequestPurchase();
        // Only the cap remains in the purchase, at quantity 2.
        Assert.Equal($"{CapId}:2,", w.Game.Expect(Tags.RequestItemPurchase).GetReader().ReadString());
    }

    [Fact]
    public void InventoryListsOwnedItemsAndEquipsAndTakesOffTheClickedOne()
    {
        using var w = new World();
        // LoadInv sends the category name; the reply holds ids and names, each list wrapped in
        // commas.
        w.Inv.LoadInv("Helmet");
        Assert.Equal("Helmet", w.Game.Expect(Tags.OpenInv).GetReader().ReadString());
        w.Game.Send(Tags.OpenInv, x => { x.Write($",{HelmetId},"); x.Write(",Trooper Helmet,"); });
        var button = w.Menu.GetComponentInChildren<EquipGear>();
        // Helmets are item type 4.
        Assert.Equal((HelmetId, 4, "Trooper Helmet"), (button.ItemID, button.ItemType, button.GetComponent<ShopAndInvButton>().SetName));
        Assert.Same(w.Helmet.ItemIcon, button.transform.GetChild(0).GetComponent<RawImage>().texture);

        World.Click(button.GetComponent<Button>());
        var equip = w.Game.Expect(Tags.EquipItem).GetReader();
        Assert.Equal((HelmetId, 4), (equip.ReadUInt16(), equip.ReadUInt16()));
        // The EquipItem echo carries the player id, item id and type; applying it dresses the
        // local player, the HUD icon and the preview.
        w.Game.Send(Tags.EquipItem, x => { x.Write(w.Id); x.Write((ushort)HelmetId); x.Write((ushort)4); });
        Assert.Same(w.Helmet.MaleArmorPiece, Slot(w.Local, w.Helmet).sharedMesh);
        Assert.True(w.UI.CurrentlyEquippedIcons[4].enabled);
        Assert.Same(w.Helmet.ItemIcon, w.UI.CurrentlyEquippedIcons[4].texture);
        Assert.Same(w.Helmet.MaleArmorPiece, Slot(w.Preview, w.Helmet).sharedMesh);

        // UnEquip sends only the item type.
        var takeOff = Game.Make<UnEquipGear>("TakeOff", w.Inv.inventory.transform);
        takeOff.ItemType = 4;
        takeOff.UnEquip();
        Assert.Equal(4, w.Game.Expect(Tags.UnEquipItem).GetReader().ReadUInt16());
        w.Game.Send(Tags.UnEquipItem, x => { x.Write(w.Id); x.Write((ushort)HelmetId); });
        Assert.False(Slot(w.Local, w.Helmet).enabled);
        Assert.False(w.UI.CurrentlyEquippedIcons[4].enabled);
        Assert.False(Slot(w.Preview, w.Helmet).enabled);

        // The companion tab, before and after the companion is out.
        for (int i = 0; i < 2; i++)
        {
            // The tab is loaded once before and once after the pet is equipped, and must list
            // exactly one companion button of type 6 each time.
            w.Inv.LoadInv("Companion");
            w.Game.Send(Tags.OpenInv, x => { x.Write($",{PetId},"); x.Write(",Droid,"); });
            Assert.Equal((PetId, 6), w.Menu.GetComponentsInChildren<EquipGear>().Select(b => (b.ItemID, b.ItemType)).Single());
            w.Game.Send(Tags.EquipItem, x => { x.Write(w.Id); x.Write((ushort)PetId); x.Write((ushort)6); });
        }
        // The active pet's name appears at child 3 of the pet panel.
        Assert.Equal("Droid", w.UI.PetActiveUI.transform.GetChild(3).GetComponent<Text>().text);
    }

    [Fact]
    public void EquippedWeaponGoesInHandAndTheAbilityButtonAttacksAfterItsCooldown()
    {
        using var w = new World();
        // Weapons are type 5, and a weapon EquipItem carries an extra float after the type.
        w.Game.Send(Tags.EquipItem, x => { x.Write(w.Id); x.Write((ushort)SaberId); x.Write((ushort)5); x.Write(2f); });
        var hand = w.Local.WeaponScript.GetComponent<Weapons>().WeaponRenderer;
        var animator = w.Local.MaleGear.GetComponent<Animator>();
        Assert.Same(w.Saber.Weapon, hand.sharedMesh);
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(2, animator.GetInteger("Weapon"));
        Assert.Equal((w.Saber.AbilityIcon, w.Saber.ItemIcon), (w.UI.AbilityButton1[0].texture, w.UI.AbilityButton2.texture));
        Assert.True(w.UI.WeaponUnequipButton.GetComponent<Button>().interactable);

        // Ability1 fills the cooldown; after a second call and two frames the attack flag is set
        // and one projectile clone exists.
        w.UI.Ability1();
        Assert.Equal(1f, w.UI.Ability1Cooldown.fillAmount);
        w.UI.Ability1();
        w.Game.Frames(2);
        Assert.True(animator.GetBool("BasicAttack1"));
        // The fired shot is the only ProjectileManager whose name contains Clone, the instance
        // made from the prefab.
        var shot = UnityEngine.Object.FindObjectsOfType<ProjectileManager>().Single(p => p.name.Contains("Clone"));
        Assert.True(shot.Trails[0].activeSelf);
        // The shot's core takes the saber's red glow colour.
        Assert.Equal(Color.red, shot.Projectiles[0].GetComponent<Renderer>().sharedMaterial.color);
        Assert.True(shot.GetComponent<AudioSource>().isPlaying);
        // One second drains the cooldown to zero; 1.5 s more and the shot has been destroyed,
        // which Unity's bool conversion reports as false.
        Engine.Run(1f);
        Assert.Equal(0f, w.UI.Ability1Cooldown.fillAmount);
        Engine.Run(1.5f);
        Assert.False(shot);
        w.UI.Ability1();
        Assert.Equal(1f, w.UI.Ability1Cooldown.fillAmount);

        // Unequipping hides the weapon, sets the animator's Weapon value back to 0 and disables
        // the ability and unequip buttons.
        w.Game.Send(Tags.UnEquipItem, x => { x.Write(w.Id); x.Write((ushort)SaberId); });
        Assert.False(hand.gameObject.activeSelf);
        Assert.Equal(0, animator.GetInteger("Weapon"));
        Assert.False(w.UI.AbilityButton1[0].enabled);
        Assert.False(w.UI.WeaponUnequipButton.GetComponent<Button>().interactable);
    }

    [Fact]
    public void CreditsShowOnTheHudAndGiftsGoOutAndComeIn()
    {
        using var w = new World();
        // Starting credits are shown with a thousands separator.
        Assert.Equal(("1,500", "Rex"), (w.UI.CreditsText[0].text, w.UI.NameText[0].text));
        // The message carries the amount gained, the new balance and a third int; the popup shows
        // the gain and the HUD shows the balance.
        w.Game.Send(Tags.RecievedCredits, x => { x.Write(100); x.Write(12600); x.Write(1); });
        Assert.True(w.UI.CreditPopUp.activeSelf);
        Assert.Equal(("100", "12,600"), (w.UI.CreditsGainedText.text, w.UI.CreditsText[0].text));

        (w.UI.PlayerSelectID.text, w.UI.CreditAmount.text) = ("CT-42", "50");
        w.UI.SendCredits();
        var gift = w.Game.Expect(Tags.SendCredits).GetReader();
        Assert.Equal((42, 50), (gift.ReadInt32(), gift.ReadInt32()));
        // Opting in to receive credits sends true.
        w.UI.RecieveCredits(true);
        Assert.True(w.Game.Expect(Tags.RecieveCredits).GetReader().ReadBoolean());
        // An incoming gift is the amount followed by the sender's name, and it is added to
        // communicatorMessages as a title.
        w.Game.Send(Tags.SendCredits, x => { x.Write(25); x.Write("Ahsoka"); });
        Assert.Equal("25 CREDITS FROM Ahsoka!", UIManager.communicatorMessages.Last().title);
        // The new daily gift limit is shown with a thousands separator.
        w.Game.Send(Tags.ResetDailyGiftLimit, x => x.Write(5000));
        Assert.Equal("5,000", w.UI.creditLimitText.text);
    }
}
