/*
 * Drives scene-level MonoBehaviours frame by frame through the test engine and checks what each
 * one leaves behind. The areas covered are the free camera, the water shader settings, the remote
 * name tag and profile popup, companion following, animation events on weapons and props, HUD
 * widgets and several small helpers. Each test opens a Game in a using block so its scene is torn
 * down afterwards. It builds its objects inside the Engine.Build callback, then advances time with
 * Frame, Key or Engine.Run before asserting. All helpers share one fixed 0.02 s step, so the
 * expected distances, angles and timings are that step multiplied out.
 */
using System;
using System.IO;
using FenneFen;
using FenneFen.Core;
using FenneFen.Minigames;
using FenneFen.Misc;
using FenneFen.Shared;
using FenneFen.Shared.UI;
using FenneFen.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Shared;
using UnityStandardAssets.Water;
using Xunit;
using Species = FenneFen.Shared.AssetManager.SpeciesDictionary;

public class SceneTests
{
    /// <summary>
    /// Every expected position, angle and timer in this file is worked out from this 0.02 s step,
    /// so changing it changes the arithmetic behind each assertion.
    /// </summary>
    static void Frame() => Engine.Step(0.02f); // one FixedUpdate per frame
    /// <summary>
    /// A tap lasting exactly one frame: the key is down for that frame and released after it, so
    /// the next frame starts with no key held.
    /// </summary>
    static void Key(KeyCode k) { Input.Press(k); Frame(); Input.Release(k); }
    /// <summary>
    /// Turns a layer name into its single-bit culling-mask value; for example, layer 9 gives 1
    /// &lt;&lt; 9 = 512.
    /// </summary>
    static int Bit(string layer) => 1 << LayerMask.NameToLayer(layer);

    /// <summary>
    /// Parents the new object without keeping its world position, so it takes local coordinates
    /// under its parent; a null parent leaves it at the scene root, as used for cameras and ground.
    /// </summary>
    static GameObject Child(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    [Fact]
    public void FreeCamFliesTogglesLayersAndFocusShootsAndLeavesOnEscape()
    {
        using var game = new Game();
        // The HUD starts hidden so that leaving the free camera can be seen re-enabling it through
        // ShowAfterFreeCam.
        var hud = new GameObject("HUD");
        hud.SetActive(false);
        FPSCamera cam = null;
        Engine.Build(() =>
        {
            Game.Make<InputControl>("Input");
            var go = new GameObject("FreeCam", typeof(Camera), typeof(PostProcessingBehaviour), typeof(ScreenShot));
            // This is the camera's first child, the object that the X key hides later.
            Child("CamHUD", go.transform);
            cam = go.AddComponent<FPSCamera>();
            cam.settings = Game.Make<CWASettings>("Settings");
            cam.settings.ShowAfterFreeCam = new[] { hud };
            // Each info label is a public field named after the string; it is set by reflection to
            // a Text created under the camera.
            foreach (var f in new[] { "SpeedInfo", "RenderInfo", "FolderInfo", "DOFInfo", "FOVInfo" })
                typeof(FPSCamera).GetField(f).SetValue(cam, Game.Make<Text>(f, go.transform));
        });
        // One frame lets the camera start up, which locks the cursor and writes the screenshot
        // folder path into FolderInfo.
        Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.EndsWith("/screenshots", cam.FolderInfo.text);

        // The axis is reset right after the frame, so only one 0.02 s tick of forward movement
        // counts.
        Input.SetAxis("Vertical", 1); Frame(); Input.SetAxis("Vertical", 0);
        Assert.Equal(1.2f, cam.transform.position.z, 3); // 60 u/s for one 0.02 s tick
        Input.SetAxis("Mouse ScrollWheel", 0.1f); Frame();
        Assert.Equal("MOVE SPEED: 59", cam.SpeedInfo.text);
        Input.SetAxis("Mouse X", 1); Frame();
        Assert.Equal(15f, cam.transform.eulerAngles.y, 2); // keyboard: look speed 15
        // A controller button switches the camera to controller look, which is why the next Mouse
        // X frame turns at the larger rate.
        Key(KeyCode.JoystickButton0);
        Input.SetAxis("Mouse X", 1); Frame();
        Assert.Equal(135f, cam.transform.eulerAngles.y, 2); // controller: 8 x 15 more

        var view = cam.GetComponent<Camera>();
        var dof = cam.GetComponent<PostProcessingBehaviour>().profile.depthOfField;
        // The sequence B, then Alpha2 held for three frames, then Keypad1 must end with depth of
        // field on at a focus distance of 10.2, which the DOF label mirrors.
        Key(KeyCode.B);
        Input.Press(KeyCode.Alpha2); Frame(); Frame(); Frame(); Input.Release(KeyCode.Alpha2);
        Key(KeyCode.Keypad1);
        Assert.True(dof.enabled);
        Assert.Equal(10.2f, dof.settings.focusDistance, 3);
        Assert.StartsWith("DEPTH OF FIELD: 10.2", cam.DOFInfo.text);
        // Z on its own clears the Hide With F3 bit from the camera's culling mask.
        Key(KeyCode.Z);
        Assert.Equal(0, view.cullingMask & Bit("Hide With F3"));
        // After C and a second Z the mask is every layer except Gear: the Hide With F3 bit is back
        // and only Gear is hidden.
        Key(KeyCode.C);
        Key(KeyCode.Z);
        Assert.Equal(~Bit("Gear"), view.cullingMask);
        // X deactivates the CamHUD child created during setup.
        Key(KeyCode.X);
        Assert.False(cam.transform.GetChild(0).gameObject.activeSelf);

        // Existing PNGs are counted first, so the check holds when earlier runs left screenshots
        // behind; a missing folder counts as zero.
        var folder = Application.dataPath + "/screenshots";
        int before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png").Length : 0;
        // A left click must add exactly one PNG under Application.dataPath/screenshots.
        Key(KeyCode.Mouse0);
        Assert.Equal(before + 1, Directory.GetFiles(folder, "*.png").Length);

        // Escape destroys the camera component (Unity's overloaded == makes a destroyed object
        // compare equal to null), shows the HUD and frees the cursor.
        Key(KeyCode.Escape);
        Assert.True(cam == null && hud.activeSelf && Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(-1, view.cullingMask); // layer toggles undone
    }

    [Fact]
    public void WaterSettingsReachTheSharedMaterial()
    {
        using var game = new Game();
        // The renderer and WaterBase share this one material instance, so whatever the water
        // components write can be read back from it.
        var mat = new Material(Shader.Find("Water"));
        // WaveSpeed.x of 19 with _WaveScale 0.5 drives the offset check below: 19 * t / 20 * 0.5
        // is 19 * t / 40.
        mat.SetVector("WaveSpeed", new Vector4(19, 9, -16, -7));
        mat.SetFloat("_WaveScale", 0.5f);
        // The tilted sun gives a non-trivial forward vector to compare against _WorldLightDir.
        var sun = new GameObject("Sun").transform;
        sun.rotation = Quaternion.Euler(50, 30, 0);
        Engine.Build(() =>
        {
            var water = new GameObject("Water", typeof(MeshRenderer));
            water.GetComponent<Renderer>().sharedMaterial = mat;
            water.AddComponent<WaterBase>().sharedMaterial = mat;
            water.AddComponent<GerstnerDisplace>();
            water.AddComponent<SpecularLighting>().specularLight = sun;
            water.AddComponent<WaterBasic>();
        });
        // Building the water with GerstnerDisplace active turns the global vertex displacement
        // keyword on.
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        Engine.Run(1f);
        Assert.Equal((Vector4)sun.forward, mat.GetVector("_WorldLightDir"));
        var offset = mat.GetVector("_WaveOffset"); // Repeat(speed * time / 20 * scale, 1)
        // Worked example: at t = 1 the offset would be 19 / 40 = 0.475, and Repeat wraps larger
        // values into the range 0 to 1.
        Assert.Equal(Mathf.Repeat(19 * Time.time / 40, 1), offset.x, 3);

        Displace still = null;
        // A Displace that is disabled during the build must switch the global keywords to OFF, and
        // re-enabling it switches them back to ON; being global, they affect the water above too.
        Engine.Build(() => { still = new GameObject("Still").AddComponent<Displace>(); still.enabled = false; });
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
        Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        still.enabled = true;
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
    }

    [Fact]
    public void RemoteNameTagFacesCameraAndClickOpensProfilePopup()
    {
        using var game = new Game();
        // StartScreen supplies the accounts object whose start-screen character serves as the
        // popup's preview model.
        var accounts = game.StartScreen();
        var mat = new Material(Shader.Find("Skin"));
        // Species index 0 must exist because the PlayerSpecies and PlayerHair strings set below
        // refer to entry 0; one material is reused everywhere and the mesh and overlay lists are
        // empty.
        AssetManager.SpeciesItems = new[] { new Species { HeadMaterials = new[] { mat }, BodyMaterials = new[] { mat }, BodyMesh = new Mesh[0],
            HairSelectionVars = new[] { new Species.HairSelectionVariables { MairMaterials = new[] { mat } } },
            FacialHairSelectionVars = new Species.FacialHairSelectionVariables[0], OverlaySelectionVars = new Species.OverlaySelectionVariables[0] } };
        UIManager ui = null; CharacterManager remote = null; MonoBehaviour np = null; NameTagWithShadow tag = null;
        Engine.Build(() =>
        {
            // The MainCamera tag makes this the Camera.main that the tag faces and that is moved
            // later.
            Child("Cam", null, typeof(Camera)).tag = "MainCamera";
            Game.Make<EventSystem>("EventSystem");
            var preview = accounts.StartscreenCharacter.AddComponent<CharacterManager>();
            var rig = Child("Rig", preview.transform);
            for (int i = 0; i < 7; i++) Child("Part" + i, rig.transform);
            Child("Other", preview.transform);
            GameObject Skin(string n) => Child(n, preview.transform, typeof(SkinnedMeshRenderer));
            preview.Heads = new[] { Skin("Head") }; preview.TopNecks = new[] { Skin("Neck") };
            preview.MaleHair = Skin("MaleHair"); preview.FemaleHair = Skin("FemaleHair"); preview.FacialHair = Skin("Beard");
            preview.MaleBody = preview.FemaleBody = new GameObject[0];

            ui = Child("UI", accounts.transform).AddComponent<UIManager>();
            ui.isMain = true; ui.enabled = false; // only its popup is used here
            ui.PlayerPopUp = Child("Popup", ui.transform);
            Child("Header", ui.PlayerPopUp.transform);
            var buttons = Child("Buttons", ui.PlayerPopUp.transform).transform;
            for (int i = 0; i < 6; i++) Child("B" + i, buttons, typeof(Button)); // 5: direct message
            ui.PlayerSelectName = new[] { Game.Make<Text>("Name", ui.transform) };
            ui.PlayerSelectSquad = Game.Make<Text>("Squad", ui.transform);
            ui.PlayerSelectID = Game.Make<Text>("ID", ui.transform);
            ui.PlayerSelectImage = new[] { Game.Make<RawImage>("Image", ui.transform) };
            ui.AvatarCam = Game.Make<Camera>("AvatarCam", ui.transform);

            remote = Game.Make<CharacterManager>("Remote");
            // The component type is looked up by its full name in the UIManager assembly and added
            // under the remote character.
            np = (MonoBehaviour)Child("NP", remote.transform).AddComponent(typeof(UIManager).Assembly.GetType("FenneFen.Core.NetworkPlayer"));
            Child("Male", np.transform, typeof(Animator)); Child("Female", np.transform, typeof(Animator));
            tag = Child("Tag", remote.transform, typeof(RectTransform)).AddComponent<NameTagWithShadow>();
            tag.nameTag = Game.Make<TextMeshPro>("Name", tag.transform);
            tag.dropShadow = Game.Make<TextMeshPro>("Shadow", tag.transform);
            // With faceCamera set, the tag turns its own RectTransform towards the camera.
            tag.uiToRotate = tag.GetComponent<RectTransform>();
            tag.faceCamera = true;
            remote.Nametag = tag;
            // ID 42 is what later shows as CT-42, and the species string is what gets copied to
            // the preview character.
            foreach (var (f, v) in new (string, object)[] { ("Name", tag.nameTag), ("ID", 42), ("PlayerSpecies", "0[0]"),
                         ("PlayerHair", "0[#FF0000]"), ("PlayerFacialHair", "null") })
                np.GetType().GetField(f).SetValue(np, v); // NetworkPlayer is internal
        });
        // The avatar camera and popup start inactive, so the click checks can tell whether the
        // popup opened.
        ui.AvatarCam.gameObject.SetActive(false);
        ui.PlayerPopUp.SetActive(false);
        // The camera is 10 units behind the tag at the origin along -z, so facing it means a yaw
        // of 180 degrees.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        // Rank 1 produces the two-line name-and-rank text and the rank colour on the name checked
        // below.
        remote.SetName("Rey", 1);
        Frame();
        Assert.Equal("Rey\nEnforcer", tag.dropShadow.text);
        Assert.Equal(Color.white, tag.dropShadow.color); // only the name takes the rank colour
        Assert.NotEqual(Color.white, tag.nameTag.color);
        // The name is put on the Hide With F3 layer, the same layer the free camera's Z key hides.
        Assert.Equal(LayerMask.NameToLayer("Hide With F3"), tag.nameTag.gameObject.layer);
        Assert.Equal(180f, tag.uiToRotate.eulerAngles.y, 2);

        // A pointer hit on a UI object makes this click count as a click over UI; the hit list is
        // cleared straight after so the next click lands on the world.
        EventSystem.current.pointerHits.Add(new RaycastResult { gameObject = ui.gameObject });
        Engine.Call(np, "OnMouseDown");
        EventSystem.current.pointerHits.Clear();
        // 0.2 s covers any delay before the popup would appear.
        Engine.Run(0.2f);
        Assert.False(ui.PlayerPopUp.activeSelf); // a click on UI opens nothing

        Engine.Call(np, "OnMouseDown");
        Engine.Run(0.2f);
        // Opening the popup switches the preview generator to orthographic mode.
        Assert.True(ui.PlayerPopUp.activeSelf && RuntimePreviewGenerator.OrthographicMode);
        Assert.Equal("Rey", ui.PlayerSelectName[0].text);
        Assert.Equal("CT-42", ui.PlayerSelectID.text);
        // The remote player's species string is copied onto the start-screen character that
        // renders the preview.
        Assert.Equal("0[0]", accounts.StartscreenCharacter.GetComponent<CharacterManager>().SkinColor);
        // 840 is the height of the preview texture the popup renders.
        Assert.Equal(840, ui.PlayerSelectImage[0].texture.height);
        Assert.Null(ui.AvatarCam.targetTexture); // the camera's own target is put back

        // The first texture is kept to show that later popups reuse it instead of making a new one
        // each time.
        var first = ui.PlayerSelectImage[0].texture;
        Engine.Call(np, "OnMouseDown"); Engine.Run(0.2f);
        Engine.Call(np, "OnMouseDown"); Engine.Run(0.2f);
        Assert.Same(first, ui.PlayerSelectImage[0].texture); // released by the second popup, reused by the third
    }

    [Fact]
    public void CompanionRunsToItsCharacterIdlesNearAndJumpsWhenFar()
    {
        using var game = new Game();
        var character = new GameObject("Player");
        CompanionFollow pet = null; Animator anim = null;
        Engine.Build(() =>
        {
            // A 400 by 400 box gives the pet's CharacterController ground to stand on.
            Child("Ground", null, typeof(BoxCollider)).transform.localScale = new Vector3(400, 1, 400);
            pet = new GameObject("Pet", typeof(CharacterController)).AddComponent<CompanionFollow>();
            pet.transform.position = new Vector3(10, 1.5f, 0);
            pet.Character = character;
            // The inactive Animator comes first, so the checks below show that the active Model
            // animator is the one driven.
            Child("Hidden", pet.transform, typeof(Animator)).SetActive(false);
            anim = Child("Model", pet.transform, typeof(Animator)).GetComponent<Animator>();
        });
        // Starting at x = 10 and heading for the character at the origin, one second at 2.5 units
        // per second ends at 7.5.
        Engine.Run(1f, 0.02f);
        Assert.Equal(7.5f, pet.transform.position.x, 1); // 2.5 u/s towards the character
        Assert.True(anim.GetBool("Isrunning"));

        // At x = 3 the pet is close enough to stand still and idle over 0.2 s.
        pet.transform.position = new Vector3(3, 1.5f, 0);
        Engine.Run(0.2f, 0.02f);
        Assert.Equal(3f, pet.transform.position.x, 2);
        Assert.True(anim.GetBool("Isidle"));

        // A character 100 units away makes the pet jump to it within a single frame instead of
        // running.
        character.transform.position = new Vector3(100, 0.5f, 0);
        Frame();
        Assert.Equal(100f, pet.transform.position.x, 0);
    }

    [Fact]
    public void AnimationEventsHandleWeaponPropsTrailsColoursSounds()
    {
        using var game = new Game();
        ResetAnim rig = null; ProjectileManager weapon = null; AudioSource muzzle = null; GameObject slot = null, mounts = null;
        // One material shared by every part lets the last assertion show that SetMaterials works
        // on copies and leaves this asset at its default colour.
        var shared = new Material(Shader.Find("Bolt"));
        // Part needs weapon to be set already; without an explicit type it adds a MeshRenderer
        // that uses the shared material.
        GameObject Part(string n, Type t = null) { var go = Child(n, weapon.transform, t ?? typeof(MeshRenderer)); if (t == null) go.GetComponent<Renderer>().sharedMaterial = shared; return go; }
        Engine.Build(() =>
        {
            var player = new GameObject("Player");
            rig = Child("Male", player.transform).AddComponent<ResetAnim>();
            for (int i = 1; i < 6; i++) Child("C" + i, player.transform);
            rig.Weapon = slot = Child("Weapon Slot", player.transform);
            rig.MountAndActionParent = mounts = Child("Mounts", player.transform);
            weapon = Child("Blaster", slot.transform).AddComponent<ProjectileManager>();
            // The weapon starts inactive so that PlayAttackAnims can be seen switching it on.
            weapon.gameObject.SetActive(false);
            muzzle = Part("Muzzle", typeof(AudioSource)).GetComponent<AudioSource>();
            // The muzzle's own ProjectileManager holds the clip the muzzle source must play.
            muzzle.gameObject.AddComponent<ProjectileManager>().SoundEffects = new[] { new AudioClip { name = "pew" } };
            weapon.Trails = new[] { Part("Trail") };
            weapon.Trails[0].SetActive(false);
            weapon.Projectiles = new[] { Part("Bolt") };
            weapon.Lights = new[] { Game.Make<Light>("Light", weapon.transform) };
        });
        var prop = new GameObject("Cup"); // animation events:
        // SpawnProp is called twice with the same prop, yet Mounts must end with one copy, while
        // HideWeapon turns the slot off.
        rig.HideWeapon(); rig.SpawnProp(prop); rig.SpawnProp(prop);
        Assert.True(!slot.activeSelf && mounts.transform.childCount == 1); // one copy of the prop
        // ResetAnims re-shows the slot and removes spawned props; the frame lets Unity's deferred
        // Destroy complete before the child count is read.
        rig.ResetAnims();
        Frame();
        Assert.True(slot.activeSelf && mounts.transform.childCount == 0);

        rig.PlayAttackAnims();
        Assert.True(weapon.gameObject.activeSelf && weapon.Trails[0].activeSelf && muzzle.isPlaying);
        Assert.Equal("pew", muzzle.clip.name);

        // A blade effect that the Weapons slot puts under its weapon carries the trails there.
        var effect = new GameObject("Blade", typeof(AudioSource)).AddComponent<ProjectileManager>();
        (effect.Projectiles, effect.Lights, effect.SoundEffects) = (new GameObject[0], new Light[0], new[] { new AudioClip { name = "hum" } });
        effect.Trails = new[] { Child("Glow", effect.transform, typeof(MeshRenderer)) };
        effect.Trails[0].GetComponent<Renderer>().sharedMaterial = shared;
        effect.Trails[0].SetActive(false);
        // Weapon id 7 carries the blade effect that EquipWeapon places under the weapon renderer.
        AssetManager.WeaponItems[7] = new AssetManager.WeaponDictionary { Weapon = new Mesh(), BladeEffect = effect.gameObject };
        var arms = slot.AddComponent<Weapons>();
        arms.WeaponRenderer = Child("Saber", null, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        arms.WeaponRenderer.transform.SetParent(slot.transform);
        // The saber renderer becomes the slot's first child, ahead of the Blaster.
        arms.WeaponRenderer.transform.SetAsFirstSibling();
        arms.EquipWeapon(7, 0);
        rig.PlayAttackAnims();
        // The equipped effect is the renderer's first child, and attacking must switch on its
        // trails as well.
        Assert.True(arms.WeaponRenderer.transform.GetChild(0).GetComponent<ProjectileManager>().Trails[0].activeSelf);

        // From the checks: the first colour goes to the projectiles' _InnerColor, the second to
        // the trails' _Color and the lights, and the float to _OuterGlow.
        weapon.SetMaterials(Color.white, Color.red, 3f);
        Material Mat(GameObject g) => g.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(Color.red, Mat(weapon.Trails[0]).GetColor("_Color"));
        Assert.Equal(Color.white, Mat(weapon.Projectiles[0]).GetColor("_InnerColor"));
        Assert.Equal(3f, Mat(weapon.Projectiles[0]).GetFloat("_OuterGlow"));
        Assert.Equal(Color.red, weapon.Lights[0].color);
        Assert.Equal(default, shared.GetColor("_Color")); // the asset's material is left alone
    }

    [Fact]
    public void HudCompassDebugScreenDragAndPopupText()
    {
        // The scene name given to Game and SceneManager.Start is the source of the debug screen's
        // scene label.
        using var game = new Game("Main_Street 2.0 COMPLETED");
        SceneManager.Start("Main_Street 2.0 COMPLETED");
        GameObject player = null, scroll = null;
        CompassHandler compass = null; DebugScreen debug = null; DragableUI panel = null; TextMeshProUGUI popup = null;
        Engine.Build(() =>
        {
            player = new GameObject("Player") { tag = "Player" };
            compass = Game.Make<CompassHandler>("Strip");
            // 720 pixels per full turn is 2 pixels per degree. Starting at x = 100, facing +90
            // degrees gives 100 + 180 = 280, and facing -90 degrees gives 100 - 180 = -80.
            compass.numberOfPixelsNorthToNorth = 720;
            compass.transform.localPosition = new Vector3(100, 0, 0);
            debug = Game.Make<DebugScreen>("Debug");
            debug.canvas = debug.gameObject.AddComponent<Canvas>();
            debug.Content = Child("Content", debug.transform);
            debug.Content.SetActive(false);
            foreach (var f in new[] { "FPS", "LocationX", "LocationY", "LocationZ", "RotationX", "RotationY", "RotationZ", "SceneName" })
                typeof(DebugScreen).GetField(f).SetValue(debug, Game.Make<Text>(f, debug.transform));
            // Objects tagged Scrollable are hidden while a panel is dragged and shown again when
            // the drag ends.
            scroll = new GameObject("Scroll") { tag = "Scrollable" };
            panel = Child("Panel", null, typeof(RectTransform)).AddComponent<DragableUI>();
            panel.transform.position = new Vector3(500, 500, 0);
            popup = Game.Make<TextMeshProUGUI>("Popup");
            var fade = popup.gameObject.AddComponent<PopupText>();
            // Starting from full alpha, four steps of 0.25 reach zero, so the popup moves 4 x 2 =
            // 8 up and scales 1 + 4 x 0.1 = 1.4 before it turns itself off.
            fade.subtractedAlpha = 0.25f; fade.fadeSpeedInSeconds = 0.1f; fade.movementSpeed = 2; fade.addedScale = 0.1f;
        });
        // The label is derived from the scene name and compared exactly, trailing spaces included.
        Assert.Equal("MAIN STREET  ", debug.SceneName.text);

        player.transform.position = new Vector3(1.5f, 2, 3);
        player.transform.rotation = Quaternion.Euler(0, 90, 0); // facing east
        Frame(); Frame();
        Assert.Equal(280f, compass.transform.localPosition.x, 2); // +90 degrees x 2 px
        player.transform.rotation = Quaternion.Euler(0, -90, 0);
        Frame();
        Assert.Equal(-80f, compass.transform.localPosition.x, 2);

        // F3 shows the debug content. 0.6 s of 0.02 s steps gives it time to refresh, and 50.0 FPS
        // is 1 / 0.02.
        Key(KeyCode.F3);
        Engine.Run(0.6f, 0.02f);
        Assert.True(debug.Content.activeSelf);
        Assert.Equal("X: 1.50", debug.LocationX.text);
        Assert.Equal("50.0", debug.FPS.text);
        // F1 moves the debug canvas to display 7, and a second F1 returns it to display 0.
        Key(KeyCode.F1);
        Assert.Equal(7, debug.canvas.targetDisplay);
        Key(KeyCode.F1);
        Assert.Equal(0, debug.canvas.targetDisplay);

        // Every pointer event uses the same y, so only x changes during the drag.
        PointerEventData At(float x) => new PointerEventData(null) { position = new Vector2(x, 10) };
        panel.OnBeginDrag(At(10));
        Assert.False(scroll.activeSelf);
        // Moving the pointer 50 pixels right from the drag start moves the panel by the same 50.
        panel.OnDrag(At(60));
        Assert.Equal(new Vector3(550, 500, 0), panel.transform.position);
        panel.OnDrag(At(2000)); // would leave the screen: dropped
        Assert.Equal(new Vector3(550, 500, 0), panel.transform.position);
        panel.OnEndDrag(At(2000));
        Assert.True(scroll.activeSelf);

        Assert.False(popup.gameObject.activeSelf); // faded out in 4 steps: rose 4 x 2, grew 4 x 0.1
        Assert.Equal(new Vector3(0, 8, 0), popup.transform.position);
        Assert.Equal(1.4f, popup.transform.localScale.x, 3);
    }

    [Fact]
    public void SmallHelpersFollowMouseExpirePlayAnchorAndShowTexts()
    {
        using var game = new Game();
        FollowMouse follow = null, ui = null, marker = null; DelayAudio timer = null; AnchorInPlace anchor = null;
        GameObject floor = null; DisableAfterDay past = null, next = null; TEMPDualTextSetter error = null;
        Engine.Build(() =>
        {
            // Camera.main is looked up by this tag for the screen-to-world mapping.
            new GameObject("Cam", typeof(Camera)).tag = "MainCamera";
            follow = Game.Make<FollowMouse>("Cursor3D");
            ui = Game.Make<FollowMouse>("CursorUI"); ui.IsUIElement = true;
            // The marker places itself on raycast hits in world space, counting only layer 9.
            marker = Game.Make<FollowMouse>("Marker"); marker.RelativeToCamera = false; marker.hitLayers = 1 << 9;
            floor = Child("Floor", null, typeof(BoxCollider));
            // One event set to a day in the past and one set to a day in the coming year; only the
            // past one is switched off.
            past = Game.Make<DisableAfterDay>("Event"); past.Year = 2000; past.Month = past.Day = 1;
            next = Game.Make<DisableAfterDay>("Next"); next.Year = DateTime.UtcNow.Year + 1; next.Month = next.Day = 1;
            timer = Game.Make<DelayAudio>("Timer"); timer.timeraudio = timer.gameObject.AddComponent<AudioSource>();
            anchor = Game.Make<AnchorInPlace>("Anchor");
            anchor.transform.position = new Vector3(1, 2, 3);
            error = Game.Make<TEMPDualTextSetter>("Error");
            // One text child is inactive and the whole object is inactive; showAndSetText must
            // activate both so that the default child search finds two texts.
            Game.Make<Text>("A", error.transform).gameObject.SetActive(false); Game.Make<Text>("B", error.transform);
            error.gameObject.SetActive(false);
        });
        // At this mouse position the 3D cursor lands at x and y 0, 30 units along the camera's
        // axis, while the UI cursor keeps the pixel position with z set to 30.
        Input.mousePosition = new Vector3(960, 540, 0);
        // The queued hit on the floor at (4, 0, 4) is ignored until the floor's layer is one of
        // the marker's hit layers.
        Physics.Hits.Add(new RaycastHit { collider = floor.GetComponent<Collider>(), point = new Vector3(4, 0, 4) });
        Frame();
        Assert.Equal(new Vector3(0, 0, 30), follow.transform.position);
        Assert.Equal(new Vector3(960, 540, 30), ui.transform.position);
        Assert.Equal(Vector3.zero, marker.transform.position); // floor not on the hit layers
        floor.layer = 9;
        // An off-screen mouse position leaves the UI cursor where it was.
        Input.mousePosition = new Vector3(-5, 540, 0); // outside the game view
        Frame();
        Assert.Equal(new Vector3(960, 540, 30), ui.transform.position);
        Assert.Equal(new Vector3(4, 0, 4), marker.transform.position);
        Assert.False(past.gameObject.activeSelf);
        Assert.True(next.gameObject.activeSelf);

        // The anchor is moved away and must be back at its start position after the run.
        anchor.transform.position = Vector3.zero;
        // Just under a second of play has not started the timer's sound; the next 0.1 s crosses
        // one second and it plays.
        Engine.Run(0.9f, 0.02f);
        Assert.Equal(new Vector3(1, 2, 3), anchor.transform.position);
        Assert.False(timer.timeraudio.isPlaying);
        Engine.Run(0.1f, 0.02f);
        Assert.True(timer.timeraudio.isPlaying); // about once a second

        error.showAndSetText("Wrong password");
        Assert.Equal(2, error.GetComponentsInChildren<Text>().Length);
        Assert.All(error.GetComponentsInChildren<Text>(), t => Assert.Equal("Wrong password", t.text));
    }
}
