/*
 * Tests the game's menu scenes in order (logo, title, plot map, car assembly, plane hangar and a
 * locked field map) by building each scene's objects by hand, stepping time and checking sounds,
 * active objects, positions and the active scene. Builders such as MakeLogo, MakeTitle, Plot,
 * MakeYard and Plane wire components the way each test then drives them, with SendMessage calls in
 * place of clicks, presses and trigger hits. Time moves through StandIn.Run in seconds and
 * StandIn.Frame for one frame, so each asserted timing is the running sum of those steps. Shared
 * state sits in App.MgrData, App.MgrAudio, App.MgrLevel, Store.Billing and the static
 * ToolsDragAndPress.IsPinjie.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    LogoControl MakeLogo()
    {
        // The new logo starts active and the old one inactive; the intro test checks that the old
        // one switches on partway through.
        var newLogo = new GameObject("NewLogo");
        var oldLogo = new GameObject("OldLogo");
        oldLogo.SetActive(false);
        return Make<LogoControl>("LogoControl", l =>
        {
            // The collider lets the click test check that an accepted click disables input on the
            // logo.
            l.gameObject.AddComponent<BoxCollider2D>();
            l.OldLogo = oldLogo;
            l.NewLogo = newLogo;
        });
    }

    [Fact]
    public void Logo_PlaysIntroThenLoadsTitleAfterFade()
    {
        // Running totals: at 1.0 s both intro sounds have played; at 4.18 s the old logo is still
        // hidden, and at 4.22 s it shows while the new logo sits at y -8.9; by 7.32 s the whoosh
        // has played; title is not loaded at 9.22 s but is at 9.42 s, and its cover fades from
        // over half opacity to clear within 0.6 s.
        LogoControl logo = MakeLogo();
        StandIn.Run(1.0f);
        Assert.Equal(new[] { "fenrivex_idea", "fenrivex_aha" }, Sounds());
        StandIn.Run(3.18f);
        Assert.False(logo.OldLogo.activeSelf);
        StandIn.Run(0.04f);
        Assert.True(logo.OldLogo.activeSelf);
        Assert.Equal(new Vector3(0, -8.9f, 0), logo.NewLogo.transform.localPosition);
        StandIn.Run(3.1f);
        Assert.Equal("human_whoosh_2", Sounds().Last());
        Assert.Equal("", ActiveScene);
        StandIn.Run(1.9f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("title", ActiveScene);
        SpriteRenderer cover = GameObject.Find("FadeScene").GetComponent<SpriteRenderer>();
        Assert.True(cover.color.a > 0.5f);
        StandIn.Run(0.6f);
        Assert.Equal(0, cover.color.a);
    }

    [Fact]
    public void Logo_ClickBefore35IsIgnoredLaterClickLoadsOnce()
    {
        // A click at 3.0 s is ignored, since nothing loads by 3.2 s, while one at 3.6 s is taken:
        // it disables the collider and loads title within two frames. Eight more seconds add no
        // sound, so the timed intro path neither plays nor loads again.
        LogoControl logo = MakeLogo();
        StandIn.Run(3.0f);
        logo.SendMessage("OnClick");
        StandIn.Run(0.2f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.4f);
        logo.SendMessage("OnClick");
        Assert.False(logo.GetComponent<Collider2D>().enabled);
        StandIn.Frame();
        StandIn.Frame();
        Assert.Equal("title", ActiveScene);
        int sounds = Sounds().Length;
        StandIn.Run(8f);
        Assert.Equal(sounds, Sounds().Length);
    }

    [Fact]
    public void Logo_ClickJustBeforeTheTimedLoadStopsTheTimedLoad()
    {
        // At 7.3 s the click comes just before the whoosh that otherwise plays by 7.32 s, and the
        // load it starts keeps that sound from playing at all.
        LogoControl logo = MakeLogo();
        StandIn.Run(7.3f);
        logo.SendMessage("OnClick");
        StandIn.Run(0.04f);
        Assert.Equal("title", ActiveScene);
        Assert.DoesNotContain("human_whoosh_2", Sounds());
    }

    // ---- shared builders ----

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps a zero local position under its parent, so
        // builders can set localPosition afterwards relative to that parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activation is set after parenting, so a child asked to be inactive has activeSelf false
        // whatever its parent's state.
        go.SetActive(active);
        return go;
    }

    static Rigidbody2D Wheel(Transform car, string name)
    {
        GameObject w = Child(name, car);
        // The Rigidbody2D is returned because tests read angularVelocity and fixedAngle from each
        // wheel.
        w.AddComponent<CircleCollider2D>().radius = 0.5f;
        return w.AddComponent<Rigidbody2D>();
    }

    static Collider2D Trigger(string tag)
    {
        // The object is both named and tagged with the tag, so the collider passed to
        // OnTriggerEnter2D tells the receiver which trigger was hit. Unity rejects a tag that is
        // not defined in the project.
        var go = new GameObject(tag) { tag = tag };
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Passes when the two vectors differ by less than 0.001 in length; for example 3.3805 against
    /// 3.38 passes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");

    /// <summary>Stands in for the loaded scene's objects: any later scene load destroys it.</summary>
    static GameObject SceneContent() => new GameObject("SceneContent");

    static void InLanguage(string culture, Action body)
    {
        // The previous UI culture is restored in finally, so a failing body cannot leave later
        // tests running in another language.
        CultureInfo was = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try { body(); }
        finally { CultureInfo.CurrentUICulture = was; }
    }

    // ---- 2. Title screen ----

    class Title
    {
        /// <summary>
        /// Holds what MakeTitle builds so tests can reach the camera, car, plough, soil holder,
        /// start button and exhaust.
        /// </summary>
        public TitleCamera Cam;
        public TitleCar Car;
        public TitleSoilSpwan Plough;
        public Transform SoilParent;
        public TitleButtonClick Button;
        public ParticleSystem Smoke;
    }

    static Title MakeTitle()
    {
        var t = new Title();
        // SoilParent is a trigger holding TitleSoilParent; the tests show that a Car-tagged
        // collider entering it clears all laid soil, while other colliders do not.
        GameObject soilParent = Child("SoilParent", null);
        soilParent.AddComponent<BoxCollider2D>().isTrigger = true;
        soilParent.AddComponent<TitleSoilParent>();
        t.SoilParent = soilParent.transform;
        t.Car = Make<TitleCar>("TitleCar", c =>
        {
            // The soil holder checks for the Car tag before clearing. MaxSpeed 8 is the value the
            // plough halves to 4 and later restores.
            c.tag = "Car";
            c.MaxSpeed = 8;
            c.gameObject.AddComponent<BoxCollider2D>();
            c.CarBody = c.gameObject.AddComponent<Rigidbody2D>();
            c.Wheels = new[] { Wheel(c.transform, "BackWheel"), Wheel(c.transform, "FrontWheel") };
            GameObject plough = Child("Plough", c.transform);
            // The plough's sprite starts hidden and its particle system idle until a SpwanSoil
            // trigger reaches it.
            t.Plough = plough.AddComponent<TitleSoilSpwan>();
            t.Plough.AnRender = plough.AddComponent<SpriteRenderer>();
            t.Plough.AnRender.enabled = false;
            t.Plough.LandPs = plough.AddComponent<ParticleSystem>();
            t.Plough.MaxSpeed = 8;
            t.Plough.Soil2 = StandIn.Prefab("Soil2");
            GameObject smoke = Child("Smoke", c.transform);
            t.Smoke = smoke.AddComponent<ParticleSystem>();
            // These are the starting exhaust values; the title test expects them to ramp to 50 and
            // 0.4 while the car moves.
            t.Smoke.emissionRate = 20;
            t.Smoke.startLifetime = 0.5f;
            smoke.AddComponent<TitleSmoke>();
        });
        // Both banners start inactive, and TitleCamera turns on the one matching CurrentUICulture.
        GameObject chinese = Child("Chinese", null, false), english = Child("English", null, false);
        t.Cam = Make<TitleCamera>("Main Camera", c =>
        {
            // The camera starts at (0, 1, -10), and the tests expect it to sit 2.8 units ahead of
            // the car in x after a frame.
            c.transform.position = new Vector3(0, 1, -10);
            c.Targets = t.Car.transform;
            c.Chinese = chinese;
            c.English = english;
        });
        t.Button = Make<TitleButtonClick>("StartButton");
        return t;
    }

    [Fact]
    public void Title_MusicBannerCarLaysSoilAndButtonLoadsSelectSceneOnce()
    {
        Title t = null;
        InLanguage("en-US", () =>
        {
            // The scene is built inside InLanguage so that the culture is en-US when the camera
            // picks its banner during the first frame.
            t = MakeTitle();
            StandIn.Frame();
        });
        Assert.Equal(new[] { "loop_1_2_8bitdino" }, Sounds());
        Assert.True(App.MgrAudio.GetComponent<AudioSource>().loop);
        Assert.True(t.Cam.English.activeSelf);
        Assert.False(t.Cam.Chinese.activeSelf);
        Near(new Vector3(2.8f, 1, -10), t.Cam.transform.position);
        // After one frame every wheel has been given clockwise spin, which shows as a negative
        // angular velocity.
        Assert.All(t.Car.Wheels, w => Assert.True(w.angularVelocity < 0));

        t.Car.CarBody.velocity = new Vector2(5, 0); // the wheels' push, which the stand-in does not simulate
        t.Plough.SendMessage("OnTriggerEnter2D", Trigger("SpwanSoil"));
        // The SpwanSoil trigger halves the car's speed cap from 8 to 4 and shows the plough's
        // sprite.
        Assert.Equal(4, t.Car.MaxSpeed);
        Assert.True(t.Plough.AnRender.enabled);
        StandIn.Run(0.9f); // 4.5 units: a soil at the start and one each unit after
        Assert.Equal(5, t.SoilParent.childCount);
        Assert.All(t.SoilParent.Cast<Transform>(), s => Assert.Equal("Soil2", s.name));
        Near(t.Car.transform.position + new Vector3(2.8f, 1, -10), t.Cam.transform.position);

        // The car's own collider entering the soil holder clears every laid soil by the next
        // frame.
        t.SoilParent.SendMessage("OnTriggerEnter2D", t.Car.GetComponent<Collider2D>());
        StandIn.Frame();
        Assert.Equal(0, t.SoilParent.childCount);
        StandIn.Run(2.5f);
        Assert.Equal(50, t.Smoke.emissionRate); // the exhaust ramps up to its moving rate
        Assert.Equal(0.4f, t.Smoke.startLifetime, 3);

        // Three quick clicks must give one press sound and one load: selectscene is absent at 0.9
        // s and present at 1.1 s.
        for (int i = 0; i < 3; i++) t.Button.SendMessage("OnClick");
        StandIn.Run(0.9f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("selectscene", ActiveScene);
        // If a second load fired, it would destroy this object within the next 2 s.
        GameObject next = SceneContent();
        StandIn.Run(2f);
        Assert.True(next != null);
        Assert.Equal(1, Sounds().Count(s => s == "button_press"));
    }

    [Fact]
    public void Title_ChineseSystemShowsChineseBanner()
    {
        Title t = null;
        // A zh-CN culture makes the camera show the Chinese banner instead of the English one.
        InLanguage("zh-CN", () =>
        {
            t = MakeTitle();
            StandIn.Frame();
        });
        Assert.True(t.Cam.Chinese.activeSelf);
        Assert.False(t.Cam.English.activeSelf);
    }

    [Fact]
    public void Title_SpeedCapHoldsUntilStopTriggerWhichEndsSoil_OnlyCarClearsIt()
    {
        Title t = MakeTitle();
        StandIn.Frame();
        t.Car.CarBody.velocity = new Vector2(5, 0);
        t.Plough.SendMessage("OnTriggerEnter2D", Trigger("SpwanSoil"));
        StandIn.Run(0.3f);
        // Speed 5 is above the halved cap of 4, so the next frame adds no torque and the wheel
        // spin stays the same.
        float spin = t.Car.Wheels[0].angularVelocity;
        StandIn.Frame();
        Assert.Equal(spin, t.Car.Wheels[0].angularVelocity); // above the cap of 4: no torque

        int laid = t.SoilParent.childCount;
        // StopSpwanSoil lays one final soil at once, restores MaxSpeed to 8, hides the plough
        // sprite and stops its particles.
        t.Plough.SendMessage("OnTriggerEnter2D", Trigger("StopSpwanSoil"));
        Assert.Equal(laid + 1, t.SoilParent.childCount);
        Assert.Equal(8, t.Car.MaxSpeed);
        Assert.False(t.Plough.AnRender.enabled);
        Assert.False(t.Plough.LandPs.isPlaying);
        StandIn.Run(1f);
        Assert.Equal(laid + 1, t.SoilParent.childCount);
        // With the cap back at 8 the wheels get torque again, so their clockwise spin grows and
        // the value drops below the earlier one.
        Assert.True(t.Car.Wheels[0].angularVelocity < spin);

        // A collider tagged Untagged leaves the soil in place, unlike the car's.
        t.SoilParent.SendMessage("OnTriggerEnter2D", Trigger("Untagged"));
        StandIn.Frame();
        Assert.Equal(laid + 1, t.SoilParent.childCount);
    }

    // ---- 3. Map of plots ----

    static SceneData MapCamera() => Make<SceneData>("Main Camera", d =>
    {
        // SceneData reads each plot's saved strings, such as Scene1LandState and Scene1SeedName,
        // from this camera object.
        d.tag = "MainCamera";
        d.gameObject.AddComponent<Camera>();
    });

    /// <summary>A plot button named after its field scene, with its state objects, crops and weather.</summary>
    static RandomWheater Plot(int line) => Make<RandomWheater>("scene" + line, w =>
    {
        // LineNumber picks which SceneNLandState and SceneNSeedName pair the plot reads; for
        // example, 3 reads Scene3LandState.
        SeleceLandState s = w.gameObject.AddComponent<SeleceLandState>();
        s.LineNumber = line;
        // Waste starts shown and the other state objects hidden; the saved state changes which one
        // is active.
        s.Waste = Child("Waste", w.transform);
        s.Already = Child("Already", w.transform, false);
        s.Pesticide = Child("Pesticide", w.transform, false);
        s.harvest = Child("harvest", w.transform, false);
        s.PesticidePlant = new[] { Child("Corn", s.Pesticide.transform, false), Child("Sunflower", s.Pesticide.transform, false) };
        // The harvest crops start active so the tests can see every crop but the saved seed's
        // being hidden.
        s.harvestPlant = new[] { Child("Corn", s.harvest.transform), Child("Sunflower", s.harvest.transform) };
        w.SceneLandState = s;
        w.SunGm = Child("Sun", w.transform);
        w.WindGm = Child("Wind", w.transform);
        w.RainGm = Child("Rain", w.transform);
    });

    /// <summary>
    /// (int)wheater indexes this array, so the tests assume sun, wind and rain follow the enum's
    /// order.
    /// </summary>
    static GameObject[] Weathers(RandomWheater w) => new[] { w.SunGm, w.WindGm, w.RainGm };

    [Fact]
    public void Map_PlotShowsSavedStateAndClickLoadsPlaneSelectForPesticide()
    {
        SceneData data = MapCamera();
        // The saved string "Pesticide" becomes LandState.Pesticide for plot 1, and the Sunflower
        // seed selects the second crop under the Pesticide object.
        data.Scene1LandState = "Pesticide";
        data.Scene1SeedName = "Sunflower";
        RandomWheater plot = Plot(1), other = Plot(4);
        StandIn.Frame();
        SeleceLandState state = plot.SceneLandState;
        Assert.Equal(LandState.Pesticide, state.landstate);
        Assert.Equal(new[] { false, false, true, false },
            new[] { state.Waste, state.Already, state.Pesticide, state.harvest }.Select(g => g.activeSelf));
        Assert.Equal(new[] { false, true }, state.PesticidePlant.Select(g => g.activeSelf));
        Assert.Equal(new[] { Weathers(plot)[(int)plot.wheater] }, Weathers(plot).Where(g => g.activeSelf));

        // Once one plot is clicked, clicks on other plots are ignored: only one click sound plays,
        // and App.MgrData keeps plot 1's weather, state and scene name.
        plot.SendMessage("OnClick");
        other.SendMessage("OnClick");
        StandIn.Frame();
        other.SendMessage("OnClick");
        Assert.Equal(new[] { "click_touch_cartoon" }, Sounds());
        Assert.Equal(plot.wheater, App.MgrData.wheater);
        Assert.Equal(LandState.Pesticide, App.MgrData.landState);
        Assert.Equal("scene1", App.MgrData.SceneName);
        StandIn.Run(1.38f); // 1 s wait, then a 0.5 s fade
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("planeselect", ActiveScene);
        GameObject next = SceneContent();
        StandIn.Run(2f);
        Assert.True(next != null);
    }

    [Fact]
    public void Map_HarvestPlotShowsOnlyItsCropAndLoadsCarAssembly()
    {
        SceneData data = MapCamera();
        // Plot 3's saved harvest state shows only the Corn crop, and its click leads to the car
        // assembly scene instead of plane selection.
        data.Scene3LandState = "harvest";
        data.Scene3SeedName = "Corn";
        RandomWheater plot = Plot(3);
        StandIn.Frame();
        SeleceLandState state = plot.SceneLandState;
        Assert.Equal(LandState.harvest, state.landstate);
        Assert.True(state.harvest.activeSelf);
        Assert.False(state.Waste.activeSelf);
        Assert.Equal(new[] { true, false }, state.harvestPlant.Select(g => g.activeSelf));

        plot.SendMessage("OnClick");
        StandIn.Run(1.6f);
        Assert.Equal(LandState.harvest, App.MgrData.landState);
        Assert.Equal("carassembly", ActiveScene);
    }

    [Fact]
    public void Map_EachPlotDrawsOneOfAllThreeWeathers()
    {
        MapCamera();
        // A fixed seed makes the 20 plots' weather draws repeatable; with it all three weathers
        // appear, and each plot shows exactly the one it drew.
        UnityEngine.Random.InitState(7);
        // 1 + i % 4 cycles the plot numbers 1 to 4, so several plots share a field scene name.
        RandomWheater[] plots = Enumerable.Range(0, 20).Select(i => Plot(1 + i % 4)).ToArray();
        StandIn.Frame();
        Assert.All(plots, p => Assert.Equal(new[] { Weathers(p)[(int)p.wheater] }, Weathers(p).Where(g => g.activeSelf)));
        Assert.Equal(3, plots.Select(p => p.wheater).Distinct().Count());
    }

    // ---- 4. Car assembly ----

    /// <summary>An assembly car prefab: body, wheels and a LinkSign socket with its arrow.</summary>
    static GameObject AssemblyCarPrefab(string name)
    {
        // Each prefab carries a trigger tagged LinkSign with an Arrow child; the assembly test
        // expects the arrow to stay hidden until the belt arrives.
        GameObject car = StandIn.Prefab(name);
        CarController c = car.AddComponent<CarController>();
        c.CarBody = car.AddComponent<Rigidbody2D>();
        c.Masscenter = Child("Masscenter", car.transform).transform;
        c.Wheels = new[] { Wheel(car.transform, "BackWheel"), Wheel(car.transform, "FrontWheel") };
        GameObject link = Child("LinkSign", car.transform);
        link.tag = "LinkSign";
        link.AddComponent<BoxCollider2D>().isTrigger = true;
        Child("Arrow", link.transform);
        return car;
    }

    class Yard
    {
        public Transfer Belt;
        public GOClick Go;
        public ToolsShow Display;
        public GameObject Fire;
        public ToolsDragAndPress Plough, Harrow;
    }

    /// <summary>
    /// These are the Go button's tween ends: it slides from x 12 to x 7 once a tool is fitted, and
    /// back when clicked or when a fit is undone.
    /// </summary>
    static readonly Vector3 GoHidden = new Vector3(12, -4, 0), GoShown = new Vector3(7, -4, 0);

    static ToolsDragAndPress Tool(string name, Transform group, bool free, float x) => Make<ToolsDragAndPress>(name, t =>
    {
        t._IsStay = false; // as the scene holds the tools on the belt
        t.LinkPos = new Vector3(3.4f, 3.3f, 0);
        t.transform.localPosition = new Vector3(x, -3, 0);
        // IsFree decides whether fitting this tool needs the store's answer first; the tweens
        // start disabled so that only the code under test starts them.
        t.gameObject.AddComponent<MgrCarTools>().IsFree = free;
        t.gameObject.AddComponent<DragObject>();
        t.gameObject.AddComponent<TweenScale>().enabled = false;
        t.gameObject.AddComponent<TweenPosition>().enabled = false;
        t.gameObject.AddComponent<SpriteRenderer>();
        t.gameObject.AddComponent<BoxCollider2D>();
    }, group);

    static Yard MakeYard(LandState state)
    {
        // IsPinjie is static, so it is cleared here to keep one test's fitted state from reaching
        // the next.
        ToolsDragAndPress.IsPinjie = false;
        App.MgrData.landState = state;
        App.MgrData.SceneName = "scene1";
        // The three car prefabs are registered under Prefab/ paths, and the land state decides
        // which one the scene spawns, as the theory test checks.
        foreach (string car in new[] { "amredcar", "amyellowcar", "ambluecar" })
            Resources.Add("Prefab/" + car, AssemblyCarPrefab(car));
        var y = new Yard();
        y.Fire = Child("Fire", null, false);
        y.Fire.AddComponent<FirePs>();
        y.Display = Make<ToolsShow>("ToolsShow", s =>
        {
            s.Tools = new[] { Child("Plough", s.transform, false), Child("Harrow", s.transform, false) };
            s.FireShows = new[] { y.Fire };
        });
        y.Go = Make<GOClick>("Go", g =>
        {
            g.transform.localPosition = GoHidden;
            var tp = g.gameObject.AddComponent<TweenPosition>();
            tp.enabled = false;
            tp.from = GoHidden;
            tp.to = GoShown;
            tp.duration = 0.3f;
            var ts = g.gameObject.AddComponent<TweenScale>();
            ts.enabled = false;
            ts.to = new Vector3(1.2f, 1.2f, 1);
            ts.duration = 0.2f;
        });
        // Only the red car's tool group gets tools: Plough is free and Harrow is paid, placed on
        // the belt at x -5 and -2.
        GameObject red = Child("RedCarTool", null, false);
        y.Plough = Tool("Plough", red.transform, true, -5);
        y.Harrow = Tool("Harrow", red.transform, false, -2);
        y.Belt = Make<Transfer>("Transfer", t =>
        {
            var tp = t.gameObject.AddComponent<TweenPosition>(); // the belt slides in as the scene opens
            tp.from = new Vector3(0, -6, 0);
            tp.duration = 0.5f;
            t.Go = y.Go.gameObject;
            t.RedCarTool = red;
            t.YellowCarTool = Child("YellowCarTool", null, false);
            t.BlueTool = Child("BlueTool", null, false);
        });
        return y;
    }

    static void Fit(ToolsDragAndPress tool, GameObject car)
    {
        // A press followed by a trigger stay against the car's LinkSign is how a dragged tool is
        // dropped onto the car.
        tool.SendMessage("OnPress", true);
        tool.SendMessage("OnTriggerStay2D", car.transform.Find("LinkSign").GetComponent<Collider2D>());
    }

    [Fact]
    public void Assembly_FreeToolSnapsOnAndGoDrivesCarToFieldScene()
    {
        App.MgrLevel.StartCoroutine(FadeScene.FadeOut(0)); // the map left the screen dark
        Yard y = MakeYard(LandState.Waste);
        StandIn.Frame();
        GameObject car = GameObject.Find("amredcar");
        // For a Waste plot the red car spawns at (3.38, 2.84).
        Near(new Vector3(3.38f, 2.84f, 0), car.transform.position);
        Assert.Equal("factory_conveyor1", Sounds()[0]);
        Assert.True(y.Plough.gameObject.activeInHierarchy);
        GameObject arrow = car.transform.Find("LinkSign/Arrow").gameObject;
        Assert.False(arrow.activeSelf);
        StandIn.Run(0.6f);
        Assert.True(arrow.activeSelf); // the belt has arrived
        // By 0.6 s the cover has faded to clear, undoing the dark screen the test started with.
        Assert.Equal(0, GameObject.Find("FadeScene").GetComponent<SpriteRenderer>().color.a);

        Fit(y.Plough, car);
        Assert.Equal("factory_press", Sounds().Last());
        // After 0.56 s the snap is done: the tool name is saved, Plough shows on the display, the
        // welding sound and fire start, and the tool hides. 0.6 s later the fire is gone and Go
        // has slid in.
        StandIn.Run(0.56f);
        Assert.Equal("Plough", App.MgrData.ToolName);
        Assert.Equal(new[] { true, false }, y.Display.Tools.Select(g => g.activeSelf));
        Assert.Contains("welding_short", Sounds());
        Assert.True(y.Fire.activeSelf);
        Assert.False(y.Plough.gameObject.activeSelf);
        StandIn.Run(0.6f);
        Assert.False(y.Fire.activeSelf);
        Near(GoShown, y.Go.transform.localPosition);

        UICamera.currentObject = y.Go.gameObject;
        // Two clicks give one select-button sound; the LinkSign hides, Go slides back out and the
        // car switches to AutoMove.
        y.Go.SendMessage("OnClick");
        y.Go.SendMessage("OnClick");
        Assert.False(car.transform.Find("LinkSign").gameObject.activeSelf);
        StandIn.Run(0.6f);
        Near(GoHidden, y.Go.transform.localPosition);
        Assert.Equal(CarState.AutoMove, car.GetComponent<CarController>().carstate);
        Assert.Equal(1, Sounds().Count(s => s == "select-button"));
        car.GetComponent<Rigidbody2D>().velocity = new Vector2(20, 0); // the wheels' push
        StandIn.Run(1.1f); // x = 25.4
        // From x 3.38 at 20 units a second, 1.1 s gives about 25.4. scene1 is still absent 0.5 s
        // later and present 0.2 s after that.
        StandIn.Run(0.5f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("scene1", ActiveScene);
        GameObject next = SceneContent();
        StandIn.Run(2f);
        Assert.True(next != null);
    }

    [Theory]
    [InlineData(LandState.Already, "amyellowcar", 3.26f, 2.58f, "YellowCarTool")]
    [InlineData(LandState.harvest, "ambluecar", -2.55f, 2.71f, "BlueTool")]
    public void Assembly_PlotStatePicksCarAndToolSet(LandState state, string carName, float x, float y, string tools)
    {
        Yard yard = MakeYard(state);
        StandIn.Frame();
        GameObject car = GameObject.Find(carName);
        Near(new Vector3(x, y, 0), car.transform.position);
        // Only the chosen car is spawned, so exactly one LinkSign exists.
        Assert.Single(GameObject.FindGameObjectsWithTag("LinkSign"));
        // Exactly one tool group is active, and it is the one named for the chosen car.
        Assert.Equal(new[] { tools }, new[] { yard.Belt.RedCarTool, yard.Belt.YellowCarTool, yard.Belt.BlueTool }
            .Where(g => g.activeSelf).Select(g => g.name));
    }

    [Fact]
    public void Assembly_PaidToolUnpaidGoesBackWithFittedToolAndHidesGo_PaidFits()
    {
        Yard y = MakeYard(LandState.Waste);
        StandIn.Run(0.6f);
        GameObject car = GameObject.Find("amredcar");
        Vector3 ploughStart = y.Plough.transform.localPosition, harrowStart = y.Harrow.transform.localPosition;
        // The free plough fits first, which brings Go in.
        Fit(y.Plough, car);
        StandIn.Run(1f);
        Near(GoShown, y.Go.transform.localPosition);

        Fit(y.Harrow, car);
        StandIn.Run(2.1f); // 0.5 s snap, the store's answer 1 s later, then 0.5 s back
        // Unpaid, the harrow fit is undone: ToolName stays Plough, the display clears, the arrow
        // returns, both tools go back to their belt spots and Go hides.
        Assert.Equal("Plough", App.MgrData.ToolName);
        Assert.All(y.Display.Tools, g => Assert.False(g.activeSelf));
        Assert.True(car.transform.Find("LinkSign/Arrow").gameObject.activeSelf);
        Assert.True(y.Harrow.gameObject.activeSelf);
        Assert.True(y.Plough.gameObject.activeSelf);
        Near(harrowStart, y.Harrow.transform.localPosition);
        Near(ploughStart, y.Plough.transform.localPosition);
        Near(GoHidden, y.Go.transform.localPosition);

        // Once paid, the same fit holds within 1 s and replaces the plough as the fitted tool.
        Store.Billing.SetPaid(true);
        Fit(y.Harrow, car);
        StandIn.Run(1f);
        Assert.Equal("Harrow", App.MgrData.ToolName);
        Assert.Equal(new[] { false, true }, y.Display.Tools.Select(g => g.activeSelf));
        Assert.False(y.Harrow.gameObject.activeSelf);
        Near(GoShown, y.Go.transform.localPosition);
    }

    // ---- 5. Plane hangar ----

    static PlaneBeSelected Plane(string name, bool free) => Make<PlaneBeSelected>(name, p =>
    {
        // PlaneIsFree marks whether choosing the plane needs the store; the scale tween starts
        // disabled.
        p.gameObject.AddComponent<PlaneIsFree>().IsFree = free;
        TweenScale ts = p.gameObject.AddComponent<TweenScale>();
        ts.enabled = false;
        ts.to = new Vector3(1.2f, 1.2f, 1);
        ts.duration = 0.2f;
    });

    [Fact]
    public void Hangar_EarlyClickIgnoredFreePlaneLoadsFieldSceneOnce()
    {
        App.MgrData.SceneName = "scene2";
        PlaneBeSelected plane = Plane("RedPlane", true), other = Plane("BluePlane", true);
        // A click at 0.26 s is ignored with no sound, while one at 0.32 s is taken, and the second
        // plane's click after it is ignored. The load lands between 1.02 s and 1.22 s.
        StandIn.Run(0.26f);
        plane.SendMessage("OnClick");
        Assert.Empty(Sounds());
        StandIn.Run(0.06f);
        plane.SendMessage("OnClick");
        other.SendMessage("OnClick");
        Assert.Equal(new[] { "select-button" }, Sounds());
        Assert.Equal("RedPlane", App.MgrData.PlaneName);
        StandIn.Run(0.7f); // a 0.8 s fade
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("scene2", ActiveScene);
    }

    [Fact]
    public void Hangar_PaidPlaneLoadsNothingUnpaidAndLoadsOncePaid()
    {
        App.MgrData.SceneName = "scene2";
        PlaneBeSelected plane = Plane("JetPlane", false);
        StandIn.Run(0.4f);
        // Unpaid, the click plays select-button but sets no plane name and loads nothing, and the
        // button's scale returns to one.
        plane.SendMessage("OnClick");
        StandIn.Run(1.1f); // the store answers 1 s after the click, when the button's tween has ended
        Assert.Equal(Vector3.one, plane.transform.localScale);
        Assert.Equal("", ActiveScene);
        Assert.Equal("", App.MgrData.PlaneName);

        Store.Billing.SetPaid(true);
        // After SetPaid(true) the same click records JetPlane and loads scene2 within 1 s.
        plane.SendMessage("OnClick");
        Assert.Equal(new[] { "select-button", "select-button" }, Sounds());
        Assert.Equal("JetPlane", App.MgrData.PlaneName);
        StandIn.Run(1f);
        Assert.Equal("scene2", ActiveScene);
    }

    // ---- 14. Locked maps ----

    static CarController FieldCar() => Make<CarController>("redcar", c =>
    {
        c.CarBody = c.gameObject.AddComponent<Rigidbody2D>();
        c.Masscenter = Child("Masscenter", c.transform).transform;
        c.Wheels = new[] { Wheel(c.transform, "BackWheel"), Wheel(c.transform, "FrontWheel") };
        // The field car starts in RightMove with a cap of 8; the tests set its velocity directly.
        c.MaxSpeed = 8;
        c.carstate = CarState.RightMove;
    });

    [Fact]
    public void LockedMap_UnpaidStopsCarThreeSecondsAfterStart()
    {
        CarController car = FieldCar();
        // With IsFree left unset and the store unpaid, mgrExp stops the car at 3 s: it is still in
        // RightMove at 2.96 s, and by 3.02 s it is in LoseControl with zero velocity and fixed
        // wheels.
        Make<mgrExp>("mgrExp");
        car.CarBody.velocity = new Vector2(3, 0);
        StandIn.Run(2.96f);
        Assert.Equal(CarState.RightMove, car.carstate);
        StandIn.Run(0.06f);
        Assert.Equal(CarState.LoseControl, car.carstate);
        Assert.Equal(Vector2.zero, car.CarBody.velocity);
        Assert.All(car.Wheels, w => Assert.True(w.fixedAngle));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void LockedMap_FreeMapOrPaidGameLeavesCarDriving(bool free, bool paid)
    {
        // Either a free map or a paid game leaves the car in RightMove with its velocity unchanged
        // after 4 s.
        Store.Billing.SetPaid(paid);
        CarController car = FieldCar();
        Make<mgrExp>("mgrExp", m => m.IsFree = free);
        car.CarBody.velocity = new Vector2(3, 0);
        StandIn.Run(4f);
        Assert.Equal(CarState.RightMove, car.carstate);
        Assert.Equal(new Vector2(3, 0), car.CarBody.velocity);
    }
}
