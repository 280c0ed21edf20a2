// The host's part of the engine: the scenes and level templates, with the names, tags, components and
// inspector references that the game's scripts use. Art is blank: named materials, no meshes or textures.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Gathers each button built since the last TakeButtons, so a scene builder can hand a group of
    /// them to one script's collider array; Menu and Gameplay start it afresh.
    /// </summary>
    static List<ObserverCollider> buttons;

    public static void Register()
    {
        // Only the builders are stored here; each one runs later, when the engine swaps to that
        // scene.
        EngineHost.RegisterScene("splash", () => new GameObject("splash").AddComponent<splash>());
        EngineHost.RegisterScene("menu", Menu);
        EngineHost.RegisterScene("gameplay", Gameplay);
        for (int i = 0; i < Common.totalLevels; i++)
        {
            // Copied into a local because the for loop's variable is shared, and each lambda must
            // keep its own level number rather than the final value.
            int level = i;
            // A template is built only when first asked for. Level N sits N*100 along x with a
            // finish trigger 50 ahead, so level 3 is at x 300 with its finish at world z 50, in
            // line with the start point Gameplay gives it.
            EngineHost.RegisterTemplate("levels/level" + level, () =>
            {
                var root = Obj("level" + level, null, level * 100, 0, 0);
                var finish = Obj("finish", root.transform, 0, 0, 50);
                finish.AddComponent<Collider>();
                finish.AddComponent<levelclear>();
                return root;
            });
        }
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the given coordinates local to the parent; a null parent makes a
        // root object.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        // An object made inactive here gets no Start or Update, and neither do its children, until
        // something activates it.
        go.SetActive(active);
        return go;
    }

    static Renderer Paint(GameObject go, string material)
    {
        var r = go.AddComponent<Renderer>();
        r.material = new Material(material);
        return r;
    }

    /// <summary>A touchable button: a collider with the touch observer, listed in the current list.</summary>
    static GameObject Button(string name, Transform parent, float x, float y, float z = 4)
    {
        var go = Obj(name, parent, x, y, z);
        // A thin square 0.3 across; touches reach it through its collider.
        go.transform.localScale = new Vector3(.3f, .3f, .01f);
        Paint(go, "button");
        go.AddComponent<Collider>();
        // Button may only be called while a scene builder runs, after that builder has set up the
        // buttons list.
        buttons.Add(go.AddComponent<ObserverCollider>());
        return go;
    }

    static ObserverCollider[] TakeButtons()
    {
        // Returns the group gathered so far and starts an empty one. In Menu the first group holds
        // 43 buttons: 6 on the main panel, 4 for trucks, 3 for level navigation and 30 levels.
        var list = buttons.ToArray();
        buttons = new List<ObserverCollider>();
        return list;
    }

    static Transform Positioned(GameObject go)
    {
        // Only controls passed through here get AutomaticPositioning, which scales their x for
        // screens wider or narrower than 16:9; the others keep their x.
        go.AddComponent<AutomaticPositioning>();
        return go.transform;
    }

    static void Menu()
    {
        buttons = new List<ObserverCollider>();
        new GameObject("Common").AddComponent<Common>();
        var cam = Obj("Main Camera", null, 0, 2, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The menu script, its two sounds, the sound materials and all panels hang off the camera,
        // and mainCamPos is the camera's own transform.
        var m = cam.AddComponent<menu>();
        m.auClick = cam.AddComponent<AudioSource>();
        m.auWhoosh = cam.AddComponent<AudioSource>();
        m.soundOn = new Material("soundOn");
        m.soundOff = new Material("soundOff");
        m.mainCamPos = cam.transform;

        m.MenuObject = Obj("MenuObject", cam.transform);
        var ui = m.MenuObject.transform;
        Button("btnPlay", ui, 0, 0);
        var sound = Button("btnSound", ui, 1.3f, .8f);
        // The sound button's img child starts painted soundOn.
        Paint(Obj("img", sound.transform), "soundOn");
        m.objSound = sound;
        m.trBtnSound = sound.transform;
        Button("btnprivacy", ui, -1.3f, -.8f);
        Button("btnLederBoard", ui, -.5f, -.8f);
        Button("btnMoreGames", ui, .5f, -.8f);
        Button("btnRateAs", ui, 1.3f, -.8f);

        // The truck and level panels start hidden while the main panel shows.
        m.TruckObject = Obj("TruckObject", cam.transform, active: false);
        ui = m.TruckObject.transform;
        m.trBtnGo = Positioned(Button("btnGo", ui, 1.23f, .8f));
        m.trbtnTruckNext = Positioned(Button("btnTNext", ui, 1.3f, 0));
        m.trbtnTruckPrev = Positioned(Button("btnTPrev", ui, -1.3f, 0));
        m.trbtnTruckBack = Positioned(Button("btnTBack", ui, -1.3f, .8f));

        m.LevelObject = Obj("LevelObject", cam.transform, active: false);
        ui = m.LevelObject.transform;
        m.trbtnLevelsNext = Positioned(Button("btnLNext", ui, 1.3f, 0));
        m.trbtnLevelsPrev = Positioned(Button("btnLPrev", ui, -1.3f, 0));
        m.trbtnLevelsBack = Positioned(Button("btnLBack", ui, -1.3f, .8f));
        // Two level pages, the second placed 3 to the right of the first.
        m.levelPages = new[] { Obj("page0", ui), Obj("page1", ui, 3) };
        m.levels = new GameObject[Common.totalLevels];
        for (int i = 0; i < Common.totalLevels; i++)
        {
            // Each page holds 15 levels in 3 rows of 5. Slot k gives x −1 + (k % 5) * .5 and y .4
            // − (k / 5) * .4, so level 22 is slot 7 on page 1, at x 0, y 0. A count above 30 would
            // index past the two pages.
            int k = i % 15;
            var level = Button(i.ToString(), m.levelPages[i / 15].transform, -1 + k % 5 * .5f, .4f - k / 5 * .4f);
            level.tag = "level";
            Paint(Obj("lock", level.transform), "lock");
            Paint(Obj("unlock", level.transform), "unlock");
            m.levels[i] = level;
        }
        m.allColliders = TakeButtons();

        m.popupLoading = Obj("popupLoading", cam.transform, active: false);
        m.popupGE = Obj("popupGE", cam.transform, active: false);
        Button("btnExitYes", m.popupGE.transform, -.5f, 0);
        Button("btnExitNo", m.popupGE.transform, .5f, 0);
        m.popupUL = Obj("popupUL", cam.transform, active: false);
        Button("btnULYes", m.popupUL.transform, -.5f, 0);
        Button("btnULNo", m.popupUL.transform, .5f, 0);
        m.popupNoAds = Obj("popupNoAds", cam.transform, active: false);
        Button("btnNoAdsOk", m.popupNoAds.transform, 0, 0);
        m.PopupColliders = TakeButtons();

        // One camera stop per truck, 40 apart along x at the menu camera's height and depth, so
        // truck 2 is at x 80; they are roots, not under the camera.
        m.truckPos = Enumerable.Range(0, Common.totalPlayerTrucks).Select(t => Obj("truckPos" + t, null, t * 40, 2, -10).transform).ToArray();
    }

    static void Gameplay()
    {
        buttons = new List<ObserverCollider>();
        new GameObject("Common").AddComponent<Common>();
        var script = new GameObject("scriptObject");
        var g = script.AddComponent<gameplay>();
        g.auButton = script.AddComponent<AudioSource>();
        var s = script.transform;

        // All popups hang under scriptObject and start hidden, so their buttons cannot be touched
        // until shown.
        g.popupGameOver = Obj("popupGameOver", s, active: false);
        g.tmLFTotal = Obj("tmLFTotal", g.popupGameOver.transform).AddComponent<TextMesh>();
        Button("btnLFHome", g.popupGameOver.transform, -.5f, 0);
        Button("btnLFLevels", g.popupGameOver.transform, 0, 0);
        Button("btnLFRestart", g.popupGameOver.transform, .5f, 0);
        g.popupLevelClear = Obj("popupLevelClear", s, active: false);
        g.tmLCRatings = Obj("tmLCRatings", g.popupLevelClear.transform).AddComponent<TextMesh>();
        g.tmLCTotal = Obj("tmLCTotal", g.popupLevelClear.transform).AddComponent<TextMesh>();
        Button("btnLCHome", g.popupLevelClear.transform, -.75f, 0);
        Button("btnLCLevels", g.popupLevelClear.transform, -.25f, 0);
        Button("btnLCRestart", g.popupLevelClear.transform, .25f, 0);
        Button("btnLCNextLevel", g.popupLevelClear.transform, .75f, 0);
        g.popupgameend = Obj("popupgameend", s, active: false);
        Button("btnGEHome", g.popupgameend.transform, -.5f, 0);
        Button("btnGERestart", g.popupgameend.transform, 0, 0);
        Button("btnGELevel", g.popupgameend.transform, .5f, 0);
        g.popupLoading = Obj("popupLoading", s, active: false);
        // The three popups give one group of 10 buttons: 3 on game over, 4 on level clear and 3 on
        // game end.
        g.allColliders = TakeButtons();
        g.objSnow = Obj("snow", s);
        // One start point per level, 100 apart on x, matching where each level template is placed.
        g.levelStartPos = Enumerable.Range(0, Common.totalLevels).Select(i => Obj("start" + i, s, i * 100, 0, 0).transform).ToArray();

        g.playerTrucks = new GameObject[Common.totalPlayerTrucks];
        for (int t = 0; t < Common.totalPlayerTrucks; t++)
        {
            // Every truck is built as an inactive root tagged tagplayer, so none runs Car until
            // one is activated.
            var truck = Obj("Player" + t, null, active: false);
            truck.tag = "tagplayer";
            truck.AddComponent<Car>();
            // FreezeAll keeps the rigidbody from moving the truck; Car moves the transform
            // directly.
            truck.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            truck.AddComponent<AudioSource>();
            truck.AddComponent<Collider>();
            Obj("Left_Light", truck.transform, -1, 1, -3).AddComponent<Light>().enabled = false;
            Obj("Right_Light", truck.transform, 1, 1, -3).AddComponent<Light>().enabled = false;
            // The bed with the gameover trigger and the cargo tagged delivery are children, so
            // they move with the truck.
            var bed = Obj("cargoBed", truck.transform, 0, 1.5f, -1);
            bed.AddComponent<Collider>();
            bed.AddComponent<gameover>();
            var cargo = Obj("cargo", truck.transform, 0, 2, -1);
            cargo.tag = "delivery";
            cargo.AddComponent<Collider>();
            g.playerTrucks[t] = truck;
        }

        var mainCam = Obj("Main Camera", null, 0, 8, -17);
        mainCam.tag = "MainCamera";
        var follow = mainCam.AddComponent<SmoothFollow>();
        follow.camMain = mainCam.AddComponent<Camera>();
        // The top camera starts disabled; the controls script is given both cameras.
        var topCam = Obj("TopCamera", null, 0, 20, 10).AddComponent<Camera>();
        topCam.enabled = false;

        // The GUI camera is not tagged MainCamera, so Camera.main stays the follow camera; the
        // controls hang under it.
        var guiCam = new GameObject("GUICamera").AddComponent<Camera>();
        var ui = Obj("controlsUI", guiCam.transform);
        var c = ui.AddComponent<controls>();
        c.camMain = follow.camMain;
        c.camTop = topCam;
        c.auGear = ui.AddComponent<AudioSource>();
        c.auTruckReverse = ui.AddComponent<AudioSource>();
        c.auHorn = ui.AddComponent<AudioSource>();
        c.auButton = ui.AddComponent<AudioSource>();
        c.arrMats = new[] { "white", "orange", "soundOn", "soundOff", "gearForward", "gearReverse", "optionOff", "optionOn" }.Select(n => new Material(n)).ToArray();
        var u = ui.transform;
        c.trAcc = Positioned(Button("btnAccelerate", u, 1.3f, -.487f, 5));
        c.trBrake = Positioned(Button("btnBrake", u, .9f, -.54f, 5));
        c.trLeft = Positioned(Button("btnLeft", u, -1.32f, -.5f, 5));
        c.trRight = Positioned(Button("btnRight", u, -.8f, -.5f, 5));
        c.trGear = Positioned(Button("btnGearBox", u, 1.366f, .2f, 5));
        c.trPause = Positioned(Button("btnPause", u, 1.3f, .8f, 5));
        c.trHorn = Positioned(Button("btnhorn", u, -1.16f, -.46f, 5));
        // The camera button gets no AutomaticPositioning, unlike the other controls.
        c.trcam = Button("btncam", u, .9f, .8f, 5).transform;
        // Set a little further back at z 5.5 and hidden from the start, so it takes no touch until
        // shown.
        c.goResetBtn = Button("btnReset", u, .95f, .8f, 5.5f);
        c.goResetBtn.SetActive(false);
        c.trReset = c.goResetBtn.transform;
        // These 9 control buttons form the controls' collider group.
        c.allColliders = TakeButtons();

        // The wheel has no collider or observer and sits where the horn button does. Since it is
        // active from the start, Car steers by the wheel's angle rather than the turn buttons
        // until the wheel is hidden.
        var wheel = Obj("btnSteering", u, -1.16f, -.46f, 5);
        wheel.transform.localScale = new Vector3(.6f, .6f, .01f);
        Paint(wheel, "wheel");
        Positioned(wheel);
        c.trSteering = wheel.transform;
        wheel.AddComponent<SteeringControl>().camGUI = guiCam;

        c.tmDispTime = Obj("tmTime", u, 0, .8f, 5).AddComponent<TextMesh>();
        c.dispLevel = Obj("tmLevel", u, -.9f, .8f, 5).AddComponent<TextMesh>();

        c.popupSettings = Obj("popupSettings", u, active: false);
        var p = c.popupSettings.transform;
        string[] names = { "btnResume", "btnRestart", "btnHome", "btnLevels", "btnControl0", "btnControl1", "btnControl2", "btnSide0", "btnSide1", "btnPlus", "btnMins" };
        // Eleven settings buttons, six to a row: index i goes to x −1.25 + (i % 6) * .5, with y .5
        // for the first six and 0 for the rest, so btnPlus, index 9, sits at x 0.25, y 0.
        for (int i = 0; i < names.Length; i++) Button(names[i], p, -1.25f + i % 6 * .5f, i < 6 ? .5f : 0, 5);
        // A twelfth button, btnSound, ends the lower row at x 1.25; all twelve form
        // popupColliders.
        Paint(Obj("img", Button("btnSound", p, 1.25f, 0, 5).transform), "soundOn");
        c.popupColliders = TakeButtons();
        c.trSensitivityBar = Obj("sensitivityBar", p, 0, -.5f, 5).transform;
        // Ten white segments .1 apart, from x −.45 to .45 under the bar.
        for (int i = 0; i < 10; i++) Paint(Obj("segment" + i, c.trSensitivityBar, -.45f + i * .1f, 0), "white");
    }
}
