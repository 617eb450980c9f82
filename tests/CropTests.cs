/*
 * Drives the crop scripts through a whole field visit in three phases: sowing with a tractor tool,
 * spraying by plane and harvesting with a cutter. Every test first calls Field, either directly or
 * through SowingField, PlaneField or HarvestStarted; the helpers above Field build the tool or
 * plane it is given. Inputs are sent as Unity messages such as OnTriggerEnter2D, OnFingerDown and
 * OnClick, and time moves only through StandIn.Frame and StandIn.Run, so each assertion is pinned
 * to a frame or to a window in seconds. The land state read back from SceneData goes from Already
 * to Pesticide, from Pesticide to harvest and from harvest to Waste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sowing an Already plot, spraying a Pesticide plot by plane, and harvesting.
/// Each test builds the field scene as it is held (camera with SceneData and CamereaTest, the plot's
/// end record, shade, seed parents) and the vehicle prefab that CamereaTest creates in Awake.
/// </summary>
public class CropTests : SceneTest
{
    // ---- scene and prefab builders ----

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local values, so the localPosition set next places
        // it at (x, y) relative to the parent instead of being reworked from world values.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // The callback runs after AddComponent, so it sets fields on the live component; a null
        // callback leaves the defaults.
        set?.Invoke(c);
        return c;
    }

    /// <summary>A tween as scenes hold them: switched off until a script plays it.</summary>
    static T Tween<T>(GameObject go, float duration = 1, Action<T> set = null) where T : UITweener =>
        Add<T>(go, t => { t.duration = duration; t.enabled = false; set?.Invoke(t); });

    /// <summary>A tagged trigger placed in the field, as the scene's markers are.</summary>
    static Collider2D Marker(string tag, float x, float y = 0)
    {
        var go = new GameObject(tag) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        // The collider is returned because tests pass it as the argument of OnTriggerEnter2D
        // messages; its game object carries the tag and the world position.
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Clip names carry the Audio/ prefix, so Playing("tractor-sowing_loop") looks for a source
    /// whose clip is Audio/tractor-sowing_loop and which is playing now; a source that has finished
    /// does not count.
    /// </summary>
    static bool Playing(string clip) =>
        App.MgrAudio.GetComponents<AudioSource>().Any(s => s.clip.name == "Audio/" + clip && s.isPlaying);

    /// <summary>
    /// Camera.main finds the object tagged MainCamera, which Field creates, so this reads the
    /// SceneData of the current test's scene.
    /// </summary>
    static SceneData Data => Camera.main.GetComponent<SceneData>();

    /// <summary>
    /// The field scene for a plot in the given state: BG, shade, seed parents, the plot's end record
    /// at x = 12 (saving to SceneData, as the map reads it) and the camera.
    /// </summary>
    SoilParentPosRecord Field(string state, GameObject vehicle, Action<SceneData> data = null, Action<SoilParentPosRecord> record = null)
    {
        // DriveTo and PlaneField set UICamera.currentObject to this BG object before touches are
        // sent.
        new GameObject("BG").AddComponent<BoxCollider2D>();
        var shade = new GameObject("SpriteShade");
        shade.AddComponent<SpriteRenderer>();
        // The shade tween goes from alpha 0 to 0.4 over 0.5 s and starts disabled, like every
        // tween built by Tween.
        Tween<TweenAlpha>(shade, 0.5f, t => { t.from = 0; t.to = 0.4f; });
        // Builds the path ToolGm/LandSeedShow/Land1SeedShow, which the sowing tests look up to
        // count the sown seeds.
        Child(Child(new GameObject("ToolGm"), "LandSeedShow"), "Land1SeedShow");
        var fill = new GameObject("GroundFill");
        fill.SetActive(false);
        SoilParentPosRecord end = Make<SoilParentPosRecord>("SoilParent", r =>
        {
            r.gameObject.AddComponent<BoxCollider2D>();
            r.transform.position = new Vector3(12, 0, 0);
            r.recoremodel = SoilParentPosRecord.RecoreMode.PlayerPrefabs;
            r.LiDiVictory = StandIn.Prefab("LidiVictory");
            r.Cultivate = StandIn.Prefab("CultivateVictory");
            r.GetVictory = StandIn.Prefab("GetVictory");
            r.OrangeLand = StandIn.Prefab("OrangeSoilLand");
            r.GroundFill = fill;
            // The three land arrays share one empty array here; HarvestStarted replaces only
            // HarvestLand.
            r.harvestLand = r.HarvestLand = r.PasteicLand = new GameObject[0];
            // Runs after every default above, so a caller's value wins, as HarvestStarted's
            // HarvestLand does.
            record?.Invoke(r);
        });

        // plane1 matches the key that the next line uses for any state other than Already and
        // harvest.
        App.MgrData.PlaneName = "plane1";
        // Already registers the vehicle as Prefab/yellowcar, harvest as Prefab/bluecar, and any
        // other state, Pesticide included, as Prefab/plane1.
        Resources.Add("Prefab/" + (state == "Already" ? "yellowcar" : state == "harvest" ? "bluecar" : "plane1"), vehicle);
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera stays inactive while its components are added, so by Unity's rule their Awake
        // waits for the SetActive(true) below and sees every field set here.
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        // The camera's intro moves it from (0, 0, -10) to (4, 0, -10) over 1 s; the take-off test
        // checks that it ends at (4, 0, -10).
        Tween<TweenPosition>(cam, 1, t => { t.from = new Vector3(0, 0, -10); t.to = new Vector3(4, 0, -10); });
        // The land state is written before activation, so scripts that start when the camera is
        // activated read it.
        Add<SceneData>(cam, d => { d.Scene1LandState = state; data?.Invoke(d); });
        Add<CamereaTest>(cam, c =>
        {
            c.StartTs = new GameObject("StartPos").transform;
            c.SunGm = new GameObject("Sun");
            c.WindGm = new GameObject("Wind");
            c.RainGm = new GameObject("Rain");
            // Only the fade's start alpha is set; it runs for 0.5 s.
            c.TA = Tween<TweenAlpha>(new GameObject("Fade"), 0.5f, t => t.from = 0);
            c.PastVictoryGm = StandIn.Prefab("PastVictory");
        });
        cam.SetActive(true);
        return end;
    }

    static void Driver(GameObject vehicle, bool inCar)
    {
        GameObject driver = Child(vehicle, "Driver");
        driver.AddComponent<Animator>();
        driver.AddComponent<SpriteRenderer>();
        // IsCarDriver is true for the tractor and false for the plane; the seat sprite hangs on
        // its own child of the driver.
        Add<DriverAnimation>(driver, d => { d.IsCarDriver = inCar; d.YiziSp = Child(driver, "Seat").AddComponent<SpriteRenderer>(); });
    }

    /// <summary>The tractor prefab: body, two wheels, driver and the tool that <paramref name="tool"/> builds.</summary>
    static GameObject Tractor(Action<GameObject> tool)
    {
        GameObject car = StandIn.Prefab("car");
        car.tag = "Car";
        Child(car, "CameraTarget");
        car.AddComponent<BoxCollider2D>();
        // The wheels sit at x = -1 and 1 under the car, and each gets a rigid body and, on the
        // next line, a circle collider.
        Rigidbody2D[] wheels = { Child(car, "Wheel1", -1).AddComponent<Rigidbody2D>(), Child(car, "Wheel2", 1).AddComponent<Rigidbody2D>() };
        foreach (Rigidbody2D w in wheels) w.gameObject.AddComponent<CircleCollider2D>();
        Add<CarController>(car, c =>
        {
            c.CarBody = car.AddComponent<Rigidbody2D>();
            c.Masscenter = Child(car, "Masscenter").transform;
            c.Wheels = wheels;
            // 10 is the speed the tests expect back after a plot; over the plot they see 2 while
            // sowing, 5 with the sprite harvester and 4 with the particle harvester.
            c.MaxSpeed = 10;
            c.MaxForce = 50;
            c.RightDragCars = c.LeftDragCars = new GameObject[0];
        });
        Driver(car, true);
        // The tool is built last, on a car that already has its controller and driver.
        tool(car);
        return car;
    }

    /// <summary>
    /// Drives with a finger held right (or left, when x is behind the tool) until the tool passes x,
    /// then lifts the finger and stops. The car moves at 1.5, the wheels' push that the stand-in
    /// does not simulate; the tool stays in the plot's trigger while it is given.
    /// </summary>
    static void DriveTo(GameObject tool, float x, Collider2D plot = null)
    {
        CarController car = CarController._instance;
        // The sign of v is the direction of travel: right when the tool is left of x, otherwise
        // left.
        float v = tool.transform.position.x < x ? 1.5f : -1.5f;
        UICamera.currentObject = GameObject.Find("BG");
        // The touch is at screen x 1900 to drive right or at 20 to drive left, both at height 500.
        car.SendMessage("OnFingerDown", new FingerEvent { Position = new Vector2(v > 0 ? 1900 : 20, 500) });
        // Runs while the tool has not yet reached x in the direction of travel, for at most 2000
        // frames. With the tool at 0, x = 6 and v = 1.5 the product is -9, so the loop goes on; it
        // stops once the tool is at or past 6.
        for (int i = 0; i < 2000 && (tool.transform.position.x - x) * v < 0; i++)
        {
            car.CarBody.velocity = new Vector2(v, 0);
            // While a plot is given, the stay message is repeated every frame, as it would be for
            // a tool resting in the plot's trigger.
            if (plot != null) tool.SendMessage("OnTriggerStay2D", plot);
            StandIn.Frame();
        }
        // Lifting the finger and zeroing the velocity leave the car still, so the next DriveTo
        // starts from rest.
        car.SendMessage("OnFingerUp", new FingerEvent());
        car.CarBody.velocity = Vector2.zero;
    }

    // ---- sowing ----

    static readonly Color Corn = new Color(1, 0.5f, 0, 1), Wheat = new Color(1, 0.9f, 0.2f, 1);

    static GameObject SeedPrefab(string name, Color color)
    {
        GameObject seed = StandIn.Prefab(name);
        Add<SpriteRenderer>(seed, s => s.color = color);
        seed.AddComponent<Rigidbody2D>();
        // Each seed prefab carries a sprite tinted with its colour, a rigid body and the Seed
        // script.
        seed.AddComponent<Seed>();
        return seed;
    }

    /// <summary>The sower on the car, tagged Grow, with its seed box that takes the seed's tint.</summary>
    static GameObject SowerTool(GameObject car, string name)
    {
        GameObject tool = Child(car, name);
        // The Grow tag is how the tests find the tool with FindGameObjectWithTag.
        tool.tag = "Grow";
        tool.AddComponent<BoxCollider2D>();
        GameObject box = Child(tool, "SeedBox");
        // Tagged SeedTexture; once a seed is picked, its sprite colour is checked against Wheat.
        box.tag = "SeedTexture";
        box.AddComponent<SpriteRenderer>();
        // The first sowing test checks that this particle system is playing once the fade is over.
        Child(box, "Puff").AddComponent<ParticleSystem>();
        return tool;
    }

    static void YellowSower(GameObject car)
    {
        GameObject tool = SowerTool(car, "YellowGrowSeedTool");
        // The seeder arm slides to (0, -2.5, 0) in 0.2 s.
        TweenPosition arm = Tween<TweenPosition>(Child(tool, "Seeder"), 0.2f, t => t.to = new Vector3(0, -2.5f, 0));
        Add<YellowGrowSeedCar>(tool, s =>
        {
            s.Tps = new[] { arm };
            // The two outlets sit 0.2 to either side of the tool and 2 below it.
            s.OutSeed1 = Child(tool, "Out1", -0.2f, -2).transform;
            s.OutSeed2 = Child(tool, "Out2", 0.2f, -2).transform;
        });
    }

    /// <summary>Green, LightBlue, Blue or Purple, by the tool's name.</summary>
    static void OtherSower(GameObject car, string name)
    {
        GameObject tool = SowerTool(car, name);
        // Each call of Out or Arm adds a new child, so a sower gets separate outlets and its own
        // arm.
        Transform Out(float x) => Child(tool, "Out", x, -2).transform;
        TweenRotation Arm() => Tween<TweenRotation>(Child(tool, "Arm"), 0.3f, t => { t.from = new Vector3(0, 0, -10); t.to = new Vector3(0, 0, 10); });
        // Names are tested by prefix in this order. GreenGrowSeedTool and PurpleGrowSeedTool match
        // their own branches, LightBlueGrowSeedTool matches Light, and BlueGrowSeedTool matches
        // none and falls to the last branch.
        if (name.StartsWith("Green"))
            Add<GreenCarGrowSeed>(tool, s => { s.Tps = new[] { Arm() }; s.OutSeed1 = Out(-0.2f); s.OutSeed2 = Out(0.2f); });
        else if (name.StartsWith("Purple"))
            Add<PurpleCarGrowSeed>(tool, s => { s.Tps = new[] { Arm() }; s.OutSeed1 = Out(-0.2f); s.OutSeed2 = Out(0.2f); });
        else if (name.StartsWith("Light"))
            Add<LightBlueCarGrowSeed>(tool, s =>
            {
                s.Tp = Tween<TweenPosition>(Child(tool, "Arm"), 0.3f, t => t.to = new Vector3(0, -2, 0));
                s.OutPOss = new[] { Out(-0.2f), Out(0.2f) };
            });
        else
        {
            GameObject wheel = Child(tool, "SeedWheel");
            // Two cups, Cup0 and Cup1, each with a disabled 1 s alpha tween and a sprite renderer,
            // hang on the seed wheel.
            for (int i = 0; i < 2; i++)
                Tween<TweenAlpha>(Child(wheel, "Cup" + i)).gameObject.AddComponent<SpriteRenderer>();
            Add<BlueCarGrowSeed>(tool, s =>
            {
                s.CilunSeedParent = wheel.transform;
                // One drop point, 2 below the tool; the two outlets are at x 0 and 0.1.
                s.GrowPos = new[] { Child(tool, "Drop", 0, -2).transform };
                s.OutPOss = new[] { Out(0), Out(0.1f) };
            });
        }
    }

    static SelectSeed SeedButton(string seed)
    {
        var panel = new GameObject("SeedPanel");
        // Make is given the seed's name, and each call builds its own SeedPanel, whose scale and
        // position tweens become the button's ts and tp.
        return Make<SelectSeed>(seed, b =>
        {
            Tween<TweenScale>(b.gameObject);
            Tween<TweenPosition>(b.gameObject);
            b.SceneID = "1";
            b.ts = Tween<TweenScale>(panel);
            b.tp = Tween<TweenPosition>(panel);
        });
    }

    /// <summary>The soil plot, from x = 2 to 8.</summary>
    static Collider2D Plot() => Make<SoilLand>("SoilGround", l =>
    {
        l.tag = "SoilGround";
        l.gameObject.AddComponent<BoxCollider2D>();
        l.LeftTriggerTs = Child(l.gameObject, "Left", 2).transform;
        l.RightTriggerTs = Child(l.gameObject, "Right", 8).transform;
    }).GetComponent<Collider2D>();

    SoilParentPosRecord SowingField(Action<GameObject> tool) =>
        Field("Already", Tractor(tool), d => d.GrowSeed = new[] { SeedPrefab("Corn", Corn), SeedPrefab("Wheat", Wheat) });

    /// <summary>The car at the plot's start, Wheat picked and the fade over: sowing is on.</summary>
    GameObject SowingStarted(Action<GameObject> sower, out Collider2D plot)
    {
        SowingField(sower);
        SelectSeed wheat = SeedButton("Wheat");
        plot = Plot();
        StandIn.Frame();
        GameObject tool = GameObject.FindGameObjectWithTag("Grow");
        // The tool enters the plot and then the SpwanSoil marker at x = 0, before any seed is
        // picked.
        tool.SendMessage("OnTriggerEnter2D", plot);
        tool.SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", 0));
        wheat.SendMessage("OnClick");
        // 0.56 s outlasts the 0.5 s fade and shade tweens that Field builds.
        StandIn.Run(0.56f);
        return tool;
    }

    [Fact]
    public void Sowing_PickedSeedIsSownOverThePlotThenItBecomesPesticide()
    {
        SoilParentPosRecord end = SowingField(YellowSower);
        SelectSeed wheat = SeedButton("Wheat");
        Collider2D plot = Plot();
        StandIn.Frame();
        CarController car = CarController._instance;
        GameObject tool = GameObject.FindGameObjectWithTag("Grow");
        tool.SendMessage("OnTriggerEnter2D", plot);
        tool.SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", 0));
        // Reaching the start marker puts the car into GrowSeed before any seed is picked.
        Assert.Equal(CarState.GrowSeed, car.carstate);

        wheat.SendMessage("OnClick");
        Assert.Equal("Wheat", Data.Scene1SeedName);
        Assert.Equal("Wheat", App.MgrData.SeedName);
        StandIn.Run(0.56f);
        Assert.NotEqual(CarState.GrowSeed, car.carstate);
        Assert.Equal(Wheat, GameObject.Find("SeedBox").GetComponent<SpriteRenderer>().color);
        Assert.True(GameObject.Find("Puff").GetComponent<ParticleSystem>().isPlaying);

        Transform sown = GameObject.Find("ToolGm/LandSeedShow/Land1SeedShow").transform;
        DriveTo(tool, 6, plot);
        // Over the plot the car's top speed is 2.
        Assert.Equal(2f, car.MaxSpeed);
        Assert.True(Playing("tractor-sowing_loop"));
        // At least six seeds must be sown between the start and x = 6, each named after the picked
        // seed.
        Assert.True(sown.childCount >= 6, "seeds sown: " + sown.childCount);
        Assert.All(sown.Cast<Transform>(), s => Assert.Equal("Wheat", s.name));

        DriveTo(tool, 8, plot);
        // The stop marker at x = 8, the plot's right end, ends sowing: driving on to 11 adds no
        // seed and gives top speed 10 again.
        tool.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 8));
        int seeds = sown.childCount;
        DriveTo(tool, 11);
        Assert.Equal(seeds, sown.childCount);
        Assert.Equal(10f, car.MaxSpeed);
        Assert.False(Playing("tractor-sowing_loop"));

        // The end record at x = 12 gets the car's collider as its trigger.
        end.SendMessage("OnTriggerEnter2D", car.GetComponent<Collider2D>());
        Assert.Equal(CarState.LoseControl, car.carstate);
        Assert.Equal("Pesticide", Data.Scene1LandState);
        // The scene change must land between 5.1 and 5.3 s after the end trigger; until then the
        // active scene name is empty.
        StandIn.Run(5.1f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("selectscene", ActiveScene);
    }

    /// <summary>SelectSeed starts the sower its tool's name says ("LightBlue" before "Blue").</summary>
    [Theory]
    [InlineData("GreenGrowSeedTool")]
    [InlineData("LightBlueGrowSeedTool")]
    [InlineData("BlueGrowSeedTool")]
    [InlineData("PurpleGrowSeedTool")]
    public void Sowing_EachSowerIsStartedByItsNameAndSowsThePickedSeed(string name)
    {
        // At least four seeds are required here; the stop marker at 6 ends sowing before the drive
        // on to 9.
        GameObject tool = SowingStarted(car => OtherSower(car, name), out Collider2D plot);
        Transform sown = GameObject.Find("ToolGm/LandSeedShow/Land1SeedShow").transform;
        DriveTo(tool, 6, plot);
        Assert.Equal(2f, CarController._instance.MaxSpeed);
        Assert.True(sown.childCount >= 4, "seeds sown: " + sown.childCount);
        Assert.All(sown.Cast<Transform>(), s => Assert.Equal("Wheat", s.name));
        tool.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 6));
        int seeds = sown.childCount;
        DriveTo(tool, 9);
        Assert.Equal(seeds, sown.childCount);
        Assert.Equal(10f, CarController._instance.MaxSpeed);
    }

    [Fact]
    public void Sowing_SecondSeedClickDuringTheFadeIsIgnored()
    {
        SowingField(YellowSower);
        SelectSeed wheat = SeedButton("Wheat"), corn = SeedButton("Corn");
        StandIn.Frame();
        // Only the start marker is sent; the tool enters no plot.
        GameObject.FindGameObjectWithTag("Grow").SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", 0));
        wheat.SendMessage("OnClick");
        StandIn.Run(0.2f);
        // The Corn click and the second Wheat click come 0.2 s into the 0.5 s fade; after 0.6 s in
        // all, the seed is still Wheat and one select sound has played.
        corn.SendMessage("OnClick");
        wheat.SendMessage("OnClick");
        StandIn.Run(0.4f);
        Assert.Equal("Wheat", Data.Scene1SeedName);
        Assert.Single(Sounds(), "select-button");
        Assert.Equal(Wheat, GameObject.Find("SeedBox").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void Sowing_BackingOutOfThePlotGivesBackSpeedWithOneSpeedUpSound()
    {
        GameObject tool = SowingStarted(YellowSower, out Collider2D plot);
        // Driving to x = 1, still left of the plot's left marker at 2, already gives top speed 2.
        // Backing to -0.6, behind the start marker at 0, gives 10, and driving forward to 0.5
        // gives 2 again.
        DriveTo(tool, 1, plot);
        Assert.Equal(2f, CarController._instance.MaxSpeed);
        DriveTo(tool, -0.6f);
        Assert.Equal(10f, CarController._instance.MaxSpeed);
        // The finger's own speed-up sound plays at pitch 1.25, the sower's at 1.
        Assert.Single(App.MgrAudio.GetComponents<AudioSource>(), a => a.clip.name == "Audio/tractor_speed_up" && a.pitch == 1);
        DriveTo(tool, 0.5f);
        Assert.Equal(2f, CarController._instance.MaxSpeed);
    }

    // ---- spraying by plane ----

    /// <summary>The chosen plane's prefab; it waits (WatchPaste) until the camera's intro hands it over.</summary>
    static GameObject Plane()
    {
        GameObject plane = StandIn.Prefab("plane1");
        plane.tag = "Plane";
        foreach (string p in new[] { "CameraTarget", "EnginePos", "UpPos", "DownPos" }) Child(plane, p);
        plane.AddComponent<CircleCollider2D>();
        // Kinematic with a fixed angle, so forces and torques neither move nor turn the body.
        Add<Rigidbody2D>(plane, r => { r.isKinematic = true; r.fixedAngle = true; });
        GameObject wheel = Child(plane, "Wheel");
        Add<ExPlane>(plane, p =>
        {
            p.Am = plane.AddComponent<Animator>();
            p.PSt = Child(plane, "Trail").AddComponent<ParticleSystem>();
            p.PtColor = Wheat;
            p.planeState = ExPlaneState.WatchPaste;
            p.Masscenter = Child(plane, "Masscenter").transform;
            // The wheel's tweens lift it to (0, 0.5, 0) and turn it to 90 degrees in 0.3 s; the
            // take-off test checks the lifted position.
            p.WheelsTs = new[] { Tween<TweenPosition>(wheel, 0.3f, t => t.to = new Vector3(0, 0.5f, 0)) };
            p.WheelsTr = new[] { Tween<TweenRotation>(wheel, 0.3f, t => t.to = new Vector3(0, 0, 90)) };
        });
        Driver(plane, false);
        return plane;
    }

    ExPlane PlaneField()
    {
        // Pesticide makes Field register this plane as Prefab/plane1, the same name as
        // App.MgrData.PlaneName.
        Field("Pesticide", Plane());
        UICamera.currentObject = GameObject.Find("BG");
        // The instance is cast to ExPlane, the script that Plane adds.
        return (ExPlane)ExPlaneParent._instance;
    }

    [Fact]
    public void Spraying_FingerTakesOffWheelsRetractAbove8AndLandingMarksHarvest()
    {
        ExPlane plane = PlaneField();
        // A touch 1 s in, before the intro ends, does not start a take-off: after 3.1 s in all the
        // camera is at its intro end and the plane is still PlaneIdel.
        StandIn.Run(1f);
        plane.SendMessage("OnFingerDown", new FingerEvent());
        StandIn.Run(2.1f);
        Assert.Equal(new Vector3(4, 0, -10), Camera.main.transform.position);
        Assert.Equal(ExPlaneState.PlaneIdel, plane.planeState);
        var finger = new FingerGestures.Finger { Position = new Vector2(1500, 540) };
        // The finger stays in FingerGestures.Touches until the list is cleared just before the
        // finger-up message.
        FingerGestures.Touches.Add(finger);
        plane.SendMessage("OnFingerDown", new FingerEvent { Position = finger.Position });
        Assert.Equal(ExPlaneState.Uping, plane.planeState);

        Rigidbody2D body = plane.GetComponent<Rigidbody2D>();
        // For up to 500 frames, while horizontal speed is 8 or less, the trail must stay off; on
        // the frame after speed passes 8, the trail plays and the plane is under control.
        for (int i = 0; i < 500 && body.velocity.x <= 8; i++)
        {
            Assert.False(plane.PSt.isPlaying);
            StandIn.Frame();
        }
        StandIn.Frame();
        Assert.True(plane.PSt.isPlaying);
        Assert.Equal(ExPlaneState.controller, plane.planeState);
        Assert.Equal(1, Sounds().Count(s => s == "airplane_start")); // asked every step, played once
        StandIn.Run(0.4f);
        // 0.4 s outlasts the wheel's 0.3 s tween.
        Assert.Equal(new Vector3(0, 0.5f, 0), plane.WheelsTs[0].transform.localPosition);
        // Under control the camera keeps its sideways offset from the plane.
        CamereaTest cam = Camera.main.GetComponent<CamereaTest>();
        Assert.True(cam.transform.position.x < cam.Targets.position.x + cam.follow.x - 0.5f, "camera x " + cam.transform.position.x);

        FingerGestures.Touches.Clear();
        plane.SendMessage("OnFingerUp");
        // Cruising level, as lift and drag would hold it, into the runway's trigger whose end point
        // lies 6 ahead and 1 below.
        body.velocity = new Vector2(10, 0);
        Vector3 at = plane.transform.position;
        plane.SendMessage("OnTriggerEnter2D", Marker("PlaneLoading", at.x + 6, at.y - 1));
        Assert.Equal(ExPlaneState.Landing, plane.planeState);
        Assert.False(plane.PSt.isPlaying);
        // Allows up to 600 frames for the landing to come to a stop.
        for (int i = 0; i < 600 && plane.planeState != ExPlaneState.Stop; i++) StandIn.Frame();
        Assert.Equal(ExPlaneState.Stop, plane.planeState);
        // The land state reads harvest 0.54 s after the stop, and the scene change lands between
        // 6.2 and 6.34 s after it.
        StandIn.Run(0.54f);
        Assert.Equal("harvest", Data.Scene1LandState);
        Assert.Contains("end_cheers", Sounds());
        StandIn.Run(5.66f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.14f);
        Assert.Equal("selectscene", ActiveScene);
    }

    /// <summary>
    /// Maps a z Euler angle in 0 to 360 onto -180 to 180, so a dip reads as negative: 350 gives
    /// -10.
    /// </summary>
    static float Pitch(Transform t) => t.eulerAngles.z > 180 ? t.eulerAngles.z - 360 : t.eulerAngles.z;

    [Fact]
    public void Spraying_FingerAboveThePlaneLiftsTheNoseAndBelowDipsIt()
    {
        ExPlane plane = PlaneField();
        // Waits the same 3.1 s as the take-off test; the finger-down then starts the take-off, and
        // the loop allows up to 200 frames to reach control.
        StandIn.Run(3.1f);
        var finger = new FingerGestures.Finger();
        FingerGestures.Touches.Add(finger);
        plane.SendMessage("OnFingerDown", new FingerEvent());
        for (int i = 0; i < 200 && plane.planeState != ExPlaneState.controller; i++) StandIn.Frame();
        Assert.Equal(ExPlaneState.controller, plane.planeState);
        UICamera.currentObject = null; // no UI element under the finger

        float before = Pitch(plane.transform);
        foreach (float dy in new[] { 300f, -300f })
        {
            for (int i = 0; i < 15; i++)
            {
                Camera cam = Camera.main;
                Vector3 at = cam.WorldToScreenPoint(plane.transform.position - new Vector3(0, 0, cam.transform.position.z));
                // Each frame the finger sits 300 px ahead of the plane on screen, first 300 px
                // above it, then 300 px below.
                finger.Position = new Vector2(at.x + 300, at.y + dy);
                StandIn.Frame();
            }
            float now = Pitch(plane.transform);
            // Fifteen frames above must raise the pitch by more than 5 degrees, and the next
            // fifteen below must lower it by more than 5 from there.
            Assert.True(dy > 0 ? now > before + 5 : now < before - 5, $"pitch {before} -> {now}");
            before = now;
        }
    }

    // ---- harvesting ----

    /// <summary>A pooled crop sprite: its tween flies it out and, when the tween ends, it drops.</summary>
    static GameObject CropSprite(string name)
    {
        GameObject sprite = StandIn.Prefab(name);
        sprite.AddComponent<SpriteRenderer>();
        // The sprite flies to (0, 1, 0) over 0.3 s.
        Tween<TweenPosition>(sprite, 0.3f, t => t.to = new Vector3(0, 1, 0));
        Add<GetCorn>(sprite, g => g.CornPs = Child(sprite, "Bits").AddComponent<ParticleSystem>());
        return sprite;
    }

    /// <summary>The plot's old crops that the end record builds for the saved seed: one at x = 3.</summary>
    static GameObject OldCrops(string seed)
    {
        // Named Old plus the seed, for example OldSoybean; its one crop is tagged OldSeed and
        // carries SeedBeget.
        GameObject land = StandIn.Prefab("Old" + seed);
        GameObject crop = Child(land, "Crop", 3);
        crop.tag = "OldSeed";
        crop.AddComponent<BoxCollider2D>();
        // The Animator starts disabled; the harvest test checks that it is enabled once the cutter
        // reaches the crop.
        Add<Animator>(crop, a => a.enabled = false);
        crop.AddComponent<SeedBeget>();
        return land;
    }

    /// <summary>The harvester's cutter, tagged GetSeed, on the tool 收割1.</summary>
    static GameObject Cutter(GameObject car)
    {
        GameObject cutter = Child(Child(car, "收割1"), "Cutter");
        cutter.tag = "GetSeed";
        cutter.AddComponent<BoxCollider2D>();
        return cutter;
    }

    static void SpriteHarvester(GameObject car)
    {
        GameObject cutter = Cutter(car);
        // Harvested sprites go under Out, 1 above the cutter, and the tests count its children.
        Add<YellowGetSeed>(cutter, h => h.Ts = Child(cutter, "Out", 0, 1).transform);
    }

    /// <summary>The harvester on the soil, past the plot's start marker.</summary>
    GameObject HarvestStarted(string seed, Action<GameObject> tool, out Collider2D ground, out SoilParentPosRecord end)
    {
        end = Field("harvest", Tractor(tool), d =>
        {
            d.Scene1SeedName = seed;
            // Two sprite prefabs, GetCorn and Get plus the seed; for Corn both are GetCorn.
            d.SecondToolGetSeeds = new[] { CropSprite("GetCorn"), CropSprite("Get" + seed) };
        }, r => r.HarvestLand = new[] { OldCrops(seed) });
        StandIn.Frame();
        GameObject cutter = GameObject.FindGameObjectWithTag("GetSeed");
        // The ground here is a plain SoilGround marker at x = 0, not the sowing plot; the tests
        // check that the stop marker deactivates it.
        ground = Marker("SoilGround", 0);
        cutter.SendMessage("OnTriggerEnter2D", ground);
        cutter.SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", 0));
        return cutter;
    }

    [Fact]
    public void Harvesting_CropsGiveRecycledSpritesWithTheCarSlowedThenThePlotBecomesWaste()
    {
        GameObject cutter = HarvestStarted("Soybean", SpriteHarvester, out Collider2D ground, out SoilParentPosRecord end);
        CarController car = CarController._instance;
        GameObject crop = GameObject.FindGameObjectWithTag("OldSeed");
        Transform outlet = cutter.transform.Find("Out");
        DriveTo(cutter, crop.transform.position.x);
        // Over the soil the sprite harvester cuts the top speed to 5.
        Assert.Equal(5f, car.MaxSpeed);
        // Both sides get the trigger; afterwards the crop is a child of the cutter, its animation
        // runs and the harvester loop plays.
        cutter.SendMessage("OnTriggerEnter2D", crop.GetComponent<Collider2D>());
        crop.SendMessage("OnTriggerEnter2D", cutter.GetComponent<Collider2D>());
        Assert.Same(cutter.transform, crop.transform.parent);
        Assert.True(crop.GetComponent<Animator>().enabled);
        Assert.True(Playing("tractor-havester_loop"));

        DriveTo(cutter, 4);
        Assert.True(outlet.childCount >= 3, "sprites: " + outlet.childCount);
        // Only GetSoybean sprites come out, named as Instantiate names its clones.
        Assert.All(outlet.Cast<Transform>(), t => Assert.Equal("GetSoybean(Clone)", t.name));
        GameObject first = outlet.GetChild(0).gameObject;
        // CornDrop hides the sprite and plays its bits; within 40 frames the sprite is inactive
        // and back in the pool under its clone name.
        first.SendMessage("CornDrop");
        Assert.False(first.GetComponent<SpriteRenderer>().enabled);
        Assert.True(first.GetComponent<GetCorn>().CornPs.isPlaying);
        for (int i = 0; i < 40 && first.activeSelf; i++) StandIn.Frame();
        Assert.Contains(first, cutter.GetComponent<YellowGetSeed>().PoolList["GetSoybean(Clone)"]);
        int made = outlet.childCount;
        // Within 60 more frames the same object is reused: its sprite shows again and no new child
        // appears under Out.
        for (int i = 0; i < 60 && !first.activeSelf; i++) StandIn.Frame();
        Assert.True(first.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(made, outlet.childCount);
        // Unity's == reports a destroyed object as null, so this checks that the crop is gone.
        Assert.True(crop == null);

        DriveTo(cutter, 6);
        cutter.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 6));
        Assert.False(Playing("tractor-havester_loop"));
        Assert.False(ground.gameObject.activeSelf);
        DriveTo(cutter, 8);
        Assert.Equal(10f, car.MaxSpeed);

        end.SendMessage("OnTriggerEnter2D", car.GetComponent<Collider2D>());
        // A second end trigger plays no second cheer.
        end.SendMessage("OnTriggerEnter2D", car.GetComponent<Collider2D>());
        Assert.Single(Sounds(), "end_cheers");
        Assert.Equal("Waste", Data.Scene1LandState);
        // The scene change lands between 4.9 and 5.1 s after the end trigger.
        StandIn.Run(4.9f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("selectscene", ActiveScene);
    }

    [Fact]
    public void Harvesting_WheatStopsAfterThePlotAndGivesTheCarItsSpeedBack()
    {
        GameObject cutter = HarvestStarted("Wheat", SpriteHarvester, out _, out _);
        Transform outlet = cutter.transform.Find("Out");
        DriveTo(cutter, 3);
        cutter.SendMessage("OnTriggerEnter2D", GameObject.FindGameObjectWithTag("OldSeed").GetComponent<Collider2D>());
        DriveTo(cutter, 4);
        Assert.Equal(5f, CarController._instance.MaxSpeed);
        Assert.True(outlet.childCount >= 2, "sprites: " + outlet.childCount);

        // After the stop marker at 4, the outlet still gains sprites while the car drives on to 9
        // at full speed, then stays the same over 1 s of standing still.
        cutter.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 4));
        int made = outlet.childCount;
        DriveTo(cutter, 9);
        Assert.Equal(10f, CarController._instance.MaxSpeed);
        Assert.True(outlet.childCount > made);
        made = outlet.childCount;
        StandIn.Run(1f);
        Assert.Equal(made, outlet.childCount);
    }

    [Fact]
    public void Harvesting_ParticleHarvesterEmitsOverCropsAndDrainsAtTheEnd()
    {
        // The particle harvester gets WheatPs, then CornPs; with Corn saved, only CornPs plays.
        GameObject cutter = HarvestStarted("Corn", car => Add<GetSeed>(Cutter(car), g => g.PsList = new List<ParticleSystem>
            { Child(g.gameObject, "WheatPs").AddComponent<ParticleSystem>(), Child(g.gameObject, "CornPs").AddComponent<ParticleSystem>() }),
            out Collider2D ground, out _);
        ParticleSystem corn = GameObject.Find("CornPs").GetComponent<ParticleSystem>();
        // Speed 4 applies right after the start, before any crop is reached.
        Assert.Equal(4f, CarController._instance.MaxSpeed);
        DriveTo(cutter, 3);
        cutter.SendMessage("OnTriggerEnter2D", GameObject.FindGameObjectWithTag("OldSeed").GetComponent<Collider2D>());
        DriveTo(cutter, 3.5f);
        Assert.True(corn.isPlaying);
        Assert.False(GameObject.Find("WheatPs").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(corn.emissionRate > 2, "rate " + corn.emissionRate);
        Assert.True(Playing("tractor-havester_loop"));

        // The stop marker gives speed 10 at once and deactivates the ground; by x = 8, CornPs
        // emission is 0 and the harvester loop is silent.
        cutter.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 3.5f));
        Assert.Equal(10f, CarController._instance.MaxSpeed);
        Assert.False(ground.gameObject.activeSelf);
        DriveTo(cutter, 8);
        Assert.Equal(0f, corn.emissionRate);
        Assert.False(Playing("tractor-havester_loop"));
    }

    [Fact]
    public void Harvesting_ScarecrowInViewFliesToItsTargetAndVanishes()
    {
        HarvestStarted("Corn", SpriteHarvester, out _, out _);
        var away = new GameObject("Away");
        away.transform.position = new Vector3(4, 6, 0);
        Scarecrow crow = Make<Scarecrow>("ScareCrow", s => s.TargetTs = away.transform);
        StandIn.Frame();
        // Becoming visible switches the driver to Scare. The ding sounds between 0.96 and 1.52 s,
        // the whoosh by 1.52 s, the crow is within 1 of its target at (4, 6) by 1.96 s and is
        // destroyed by 2.06 s.
        crow.SendMessage("OnBecameVisible");
        Assert.Equal(DriverAnimation.DriverType.Scare, DriverAnimation._instance.Drivetype);
        StandIn.Run(0.96f);
        Assert.DoesNotContain("blink-appear-ding", Sounds());
        StandIn.Run(0.56f);
        Assert.Contains("blink-appear-ding", Sounds());
        Assert.Contains("whoosh_fly_away", Sounds());
        StandIn.Run(0.44f);
        Assert.True(Vector3.Distance(crow.transform.position, away.transform.position) < 1, "at " + crow.transform.position);
        StandIn.Run(0.1f);
        Assert.True(crow == null);
    }
}
