/*
 * Builds a small field scene by hand and checks how the field, the driving and the ploughing
 * respond to it. BuildField seeds Unity's random generator and registers the three car prefabs and
 * the plane prefab with Resources. It then creates the named scene objects, the plot and its end
 * record, and creates the main camera last, with its CamereaTest fields filled in the setup
 * callback. Each test sets the tool name, the weather or the saved PlayerPrefs before it calls
 * BuildField. It then advances time with StandIn.Frame or StandIn.Run, sends triggers, collisions
 * and finger events through SendMessage, and reads the results from the CarController and
 * DriverAnimation singletons, from Sounds(), from PlayerPrefs and from the children of SoilParent.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Field setup, driving and ploughing a Waste plot. BuildField makes a field scene
/// the way the scene and the Resources prefabs hold it: the main camera with CamereaTest and
/// SceneData, the weather scenery, the terrain, the left border, the plot (SoilLand, the end
/// record), and the vehicle prefabs that CamereaTest asks MgrPrefab for.
/// </summary>
public class FieldTests : SceneTest
{
    /// <summary>
    /// Names of the orange plough's soil pieces. The same names are registered as SceneData.Soil
    /// prefabs. The orange test reads its expected laying order (O0 to O4, then O2, O4) against
    /// this list.
    /// </summary>
    static readonly string[] OrangeNames = { "O0", "O1", "O2", "O3", "O4" };
    /// <summary>
    /// Names of the green plough's soil pieces, also registered in SceneData.Soil. The
    /// animated-plough test expects the first laid piece to appear as "G0(Clone)" and the last as
    /// "G2".
    /// </summary>
    static readonly string[] GreenNames = { "G0", "G1", "G2", "G3" };

    /// <summary>
    /// Handles that BuildField stores so that tests can check weather activation, terrain setup,
    /// border and record positions, and the plot collider afterwards.
    /// </summary>
    CamereaTest cam;
    GameObject bg, sun, wind, rain, rainDrops, groundFill, leftBox;
    Collider2D soilGround;
    Ferr2DT_PathTerrain terrain;
    SoilParentPosRecord record;

    /// <summary>
    /// Reads the static singleton, so it refers to the vehicle the scene spawned, not to the prefab
    /// held in Resources.
    /// </summary>
    static CarController Car => CarController._instance;
    static Collider2D CarCollider => Car.GetComponent<Collider2D>();
    static Transform SoilParent => GameObject.Find("SoilParent").transform;
    /// <summary>
    /// Child names under SoilParent in sibling order. This is the order in which soil was laid, so
    /// tests can compare whole sequences as well as counts.
    /// </summary>
    static string[] Laid => SoilParent.Cast<Transform>().Select(t => t.name).ToArray();

    // ---- prefabs ----

    static GameObject Child(GameObject parent, string name, Vector3 pos = default, bool active = true)
    {
        // When a parent is given, worldPositionStays is false, so pos is local to that parent. At
        // the scene root the local position equals the world position. Activation comes last, so
        // inactive objects still get their position.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        go.SetActive(active);
        return go;
    }

    static Rigidbody2D Wheel(GameObject car, string name, float radius)
    {
        // CarController.Wheels holds the returned Rigidbody2D. Tests read its angularVelocity sign
        // and its fixedAngle flag to tell driving from braking.
        GameObject w = Child(car, name);
        w.AddComponent<CircleCollider2D>().radius = radius;
        return w.AddComponent<Rigidbody2D>();
    }

    /// <summary>
    /// typeof(T).GetField with NonPublic only finds private fields declared on T itself, so T must
    /// be the class that declares the field. That is why the Name2 call uses SoilSpwan and the
    /// First call uses OrangeSoliSpwan. A missing field makes GetField return null, and SetValue
    /// then throws.
    /// </summary>
    static void SetPrivate<T>(T target, string field, object value) =>
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Creates an inactive plough child tagged LidiTool with a trigger collider, a hidden
    /// SpriteRenderer, an Animator and a Dust particle child. It then adds the requested SoilSpwan
    /// type. The plough is appended to show.Tools, so the list order is the order in which ploughs
    /// are created.
    /// </summary>
    static T Plough<T>(ExToolShow show, string name) where T : SoilSpwan
    {
        GameObject p = Child(show.gameObject, name, active: false);
        p.tag = "LidiTool";
        p.AddComponent<BoxCollider2D>().isTrigger = true;
        SpriteRenderer sr = p.AddComponent<SpriteRenderer>();
        sr.enabled = false;
        Animator am = p.AddComponent<Animator>();
        Child(p, "Dust").AddComponent<ParticleSystem>();
        T t = p.AddComponent<T>();
        t.AnRender = sr;
        // An empty array rather than null.
        t.GouTs = new TweenRotation[0];
        // Only the orange plough gets the Animator through _AM.
        if (t is OrangeSoliSpwan o) o._AM = am;
        show.Tools.Add(p);
        return t;
    }

    /// <summary>A tractor as the Resources prefab holds it: body, wheels, driver and the ploughs.</summary>
    static GameObject CarPrefab(string name, bool cameraTarget = true)
    {
        // Builds a tractor tagged Car on layer 9. The ploughing tests read the (MaxForce,
        // MaxSpeed) of (50, 8) back as (25, 4) between the spawn and stop triggers, and as (50, 8)
        // again afterwards.
        GameObject car = StandIn.Prefab(name);
        car.tag = "Car";
        car.layer = 9;
        car.AddComponent<BoxCollider2D>();
        var cc = car.AddComponent<CarController>();
        cc.CarBody = car.AddComponent<Rigidbody2D>();
        cc.ISExCar = true;
        (cc.MaxForce, cc.MaxSpeed) = (50, 8);
        cc.Masscenter = Child(car, "Masscenter").transform;
        // Leaving out CameraTarget is how the second field-setup test checks that the camera stays
        // where it was created.
        if (cameraTarget) Child(car, "CameraTarget", new Vector3(0, 1, 0));
        cc.Wheels = new[] { Wheel(car, "BigWheel", 0.6f), Wheel(car, "SmallWheel", 0.4f) };
        Child(car, "BigWheelTrigger");
        Child(car, "SmallWheelTrigger");
        cc.RightDragCars = new[] { Child(car, "RightDragCar", active: false) };
        cc.LeftDragCars = new[] { Child(car, "LeftDragCar", active: false) };
        GameObject driver = Child(car, "Driver");
        driver.AddComponent<Animator>();
        driver.AddComponent<DriverAnimation>();
        ExToolShow show = car.AddComponent<ExToolShow>();
        // Name2 "Soil2" is the piece the first ploughing test sees laid seven times. "Soil2" is
        // also the first SceneData.Soil prefab.
        SetPrivate<SoilSpwan>(Plough<SoilSpwan>(show, "犁工具1"), "Name2", "Soil2");
        // 犁工具2 is a bare inactive child with no plough component. It keeps the Tools list at five
        // entries in the order 犁工具1 to 犁工具5.
        show.Tools.Add(Child(car, "犁工具2", active: false));
        BlueSoliSpwan blue = Plough<BlueSoliSpwan>(show, "犁工具3");
        (blue.Normal, blue.End, blue.Ydis) = ("BlueN", "BlueE", 0.3f);
        Plough<GreenSoilSpwan>(show, "犁工具4").SoilNames = GreenNames;
        OrangeSoliSpwan orange = Plough<OrangeSoliSpwan>(show, "犁工具5");
        orange.SoilNames = OrangeNames;
        // First is private and declared on OrangeSoliSpwan, so it is set by reflection on that
        // type.
        SetPrivate<OrangeSoliSpwan>(orange, "First", 2);
        return car;
    }

    static GameObject[] Prefabs(params string[] names) => names.Select(StandIn.Prefab).ToArray();

    /// <summary>
    /// Buried-tool prefab with a hidden renderer and a disabled TweenScale. The buried-tool test
    /// expects the renderer to turn on when a plough enters and the scale tween to start after the
    /// pop.
    /// </summary>
    static GameObject BuriedTool(string name)
    {
        GameObject t = StandIn.Prefab(name);
        t.tag = "UnderGroundTool";
        t.AddComponent<BoxCollider2D>();
        t.AddComponent<SpriteRenderer>().enabled = false;
        t.AddComponent<TweenScale>().enabled = false;
        t.AddComponent<UnderLandTool>();
        return t;
    }

    // ---- the field scene ----

    CamereaTest BuildField(float leftPos = -100, bool cameraTarget = true)
    {
        // A fixed seed makes the scene's random draws repeat from run to run, such as the
        // placement of one or two buried tools.
        UnityEngine.Random.InitState(3);
        // Registers the cars under the Prefab/ paths. The saved-state theory maps "" and "Junk" to
        // redcar, "Already" to yellowcar and "harvest" to bluecar.
        foreach (string car in new[] { "redcar", "yellowcar", "bluecar" })
            Resources.Add("Prefab/" + car, CarPrefab(car, cameraTarget));
        // The plane is tagged Plane and named through MgrData.PlaneName. This lets the "Pesticide"
        // state load Prefab/plane2.
        GameObject plane = StandIn.Prefab("plane2");
        plane.tag = "Plane";
        Child(plane, "CameraTarget");
        plane.AddComponent<ExPlaneParent>();
        Resources.Add("Prefab/plane2", plane);
        App.MgrData.PlaneName = "plane2";
        // Scene-root objects that are found by name. SoilParent receives laid soil and ToolsBag
        // receives tapped tools. LeftSpwanTrigger starts at x 1, which the tool theory expects to
        // stay for 犁工具1 and to become 0.3 for 犁工具3.
        Child(null, "SoilParent");
        Child(null, "ToolsBag", new Vector3(-3, 5, 0));
        Child(null, "LeftSpwanTrigger", new Vector3(1, 0, 0));
        // Touch tests set UICamera.currentObject to bg so that a finger counts as driving. The end
        // of a plot is checked to disable this collider.
        bg = Child(null, "BG");
        bg.AddComponent<BoxCollider2D>();
        (sun, wind, rain) = (Child(null, "SunGm"), Child(null, "WindGm"), Child(null, "RainGm"));
        rainDrops = Child(null, "Rain", active: false);
        new GameObject("mgrExp").AddComponent<mgrExp>().IsFree = true;
        // The terrain starts disabled and with a material. The first test expects it enabled, with
        // physicsMaterial2D null, after one frame.
        terrain = new GameObject("Terrain").AddComponent<Ferr2DT_PathTerrain>();
        terrain.physicsMaterial2D = new PhysicsMaterial2D();
        terrain.enabled = false;
        terrain.gameObject.AddComponent<PhysicsMaterialChange>();
        // LeftBox sits at world x -2. In the harvest case it is expected at -0.5, that is 1.5
        // further right.
        GameObject border = Child(null, "LeftBorder", new Vector3(-2, 0, 0));
        leftBox = Child(border, "LeftBox");
        border.AddComponent<LeftBorder>().LeftBox = leftBox;
        // The plot at world x 5, tagged SoilGround. Its collider is what the orange and animated
        // ploughs are sent first.
        GameObject land = Child(null, "SoilLand", new Vector3(5, 0, 0));
        land.tag = "SoilGround";
        soilGround = land.AddComponent<BoxCollider2D>();
        SoilLand soil = land.AddComponent<SoilLand>();
        soil.SaveRandomIndex = new System.Collections.Generic.List<int>();
        // Slot local x is x - 5, so the three slots land at world x 4, 5.5 and 7 with y -1. The
        // left and right triggers below sit at world x 2 and 8.
        soil.ToolTs = new[] { 4f, 5.5f, 7f }.Select(x => Child(land, "Slot", new Vector3(x - 5, -1, 0)).transform).ToList();
        soil.LeftTriggerTs = Child(land, "LeftTrigger", new Vector3(-3, 0, 0)).transform;
        soil.RightTriggerTs = Child(land, "RightTrigger", new Vector3(3, 0, 0)).transform;
        // GroundFill starts inactive. A harvest plot is expected to turn it on, together with the
        // stubble.
        groundFill = Child(null, "GroundFill", active: false);
        // The end record starts at x 10. A harvest plot is expected to move it to x 5.
        record = Child(null, "SoilParentPosRecord", new Vector3(10, 0, 0)).AddComponent<SoilParentPosRecord>();
        (record.LiDiVictory, record.Starts, record.GroundFill) = (StandIn.Prefab("LiDiVictory"), StandIn.Prefab("Stars"), groundFill);
        record.harvestLand = new[] { Child(null, "Stubble", active: false) };
        // Soil-land prefabs in the order Red, Purple, Blue, Orange, Green. Crop prefabs follow as
        // Corn and Wheat, with OldCorn and OldWheat for harvest. The harvest test finds clones of
        // exactly the saved pair.
        GameObject[] lands = Prefabs("RedSoilLand", "PurpleSoilLand", "BlueSoilLand", "OrangeSoilLand", "GreenSoilLand");
        (record.RedLand, record.PurpleSoilLand, record.BlueLand, record.OrangeLand, record.GreenLand) = (lands[0], lands[1], lands[2], lands[3], lands[4]);
        (record.PasteicLand, record.HarvestLand) = (Prefabs("Corn", "Wheat"), Prefabs("OldCorn", "OldWheat"));
        // Disabled fade tween, handed to the camera as TA.
        TweenAlpha fade = Child(null, "Fade").AddComponent<TweenAlpha>();
        fade.enabled = false;
        // Vehicles are expected to appear here: at (0, 1, 0), or at y 0.7 for the harvest car.
        Transform start = Child(null, "StartTs", new Vector3(0, 1, 0)).transform;
        // The camera is made last, so every object and prefab above already exists when its
        // components run. Its y of 3 and z of -10 are the height and depth the follow checks
        // expect.
        return cam = Make<CamereaTest>("Main Camera", c =>
        {
            c.tag = "MainCamera";
            c.transform.position = new Vector3(0, 3, -10);
            c.gameObject.AddComponent<Camera>();
            SceneData data = c.gameObject.AddComponent<SceneData>();
            // Twelve soil prefabs: Soil2, BlueN, BlueE, G0 to G3, then O0 to O4.
            data.Soil = Prefabs(new[] { "Soil2", "BlueN", "BlueE" }.Concat(GreenNames).Concat(OrangeNames).ToArray());
            data.UnderLandTool = new[] { "Coin", "Key", "Ring", "Screw", "Screwdriver", "Trowel", "Wood" }.Select(BuriedTool).ToArray();
            data.ScareCrow = StandIn.Prefab("ScareCrow");
            // The plane case expects the camera to sit at this tween's from position, (-6, 3,
            // -10), after the first frame.
            TweenPosition tp = c.gameObject.AddComponent<TweenPosition>();
            tp.enabled = false;
            tp.from = new Vector3(-6, 3, -10);
            c.StartTs = start;
            (c.SunGm, c.WindGm, c.RainGm, c.Rian) = (sun, wind, rain, rainDrops);
            (c.SunCloud, c.WindCloud, c.RainCloud) = (StandIn.Prefab("SunCloud"), StandIn.Prefab("WindCloud"), StandIn.Prefab("RainCloud"));
            // While the car counts as left (IsBeLeft), the camera is held at x = leftPos. With
            // leftPos 3 the first test expects (3, 3, -10).
            c.leftPos = leftPos;
            c.TA = fade;
        });
    }

    /// <summary>
    /// A trigger marker whose name and tag are both the given tag, placed on the x axis. Passing
    /// "Untagged" gives a collider that no tag check matches.
    /// </summary>
    static Collider2D Marker(string tag, float x)
    {
        GameObject go = Child(null, tag, new Vector3(x, 0, 0));
        go.tag = tag;
        Collider2D c = go.AddComponent<BoxCollider2D>();
        c.isTrigger = true;
        return c;
    }

    /// <summary>A finger put down at screen x (FingerGestures tells the car), and lifted again.</summary>
    static void Down(float x)
    {
        // The finger is added to Touches before the car hears OnFingerDown, so the car can see it
        // as a current touch. Screen x 300 is used as left of centre and 1500 as right.
        FingerGestures.Touches.Add(new FingerGestures.Finger { Position = new Vector2(x, 300) });
        Car.SendMessage("OnFingerDown", new FingerEvent { Position = new Vector2(x, 300) });
    }

    static void Up()
    {
        // Removes the most recently added finger and reports its position, so every Down must be
        // paired with a later Up.
        FingerGestures.Finger finger = FingerGestures.Touches.Last();
        FingerGestures.Touches.Remove(finger);
        Car.SendMessage("OnFingerUp", new FingerEvent { Position = finger.Position });
    }

    /// <summary>
    /// Passes when the two points are less than 0.001 apart, and prints both points on failure.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) =>
        Assert.True(Vector3.Distance(want, got) < 1e-3f, $"want ({want.x}, {want.y}, {want.z}) got ({got.x}, {got.y}, {got.z})");

    /// <summary>
    /// How many times one clip name appears in Sounds(), used to check that a sound played exactly
    /// once.
    /// </summary>
    static int Count(string clip) => Sounds().Count(s => s == clip);

    static DriverAnimation.DriverType Driver => DriverAnimation._instance.Drivetype;

    // ---- field setup ----

    [Fact]
    public void FieldSetup_WastePlotMakesRedCarSunSceneryAndCameraFollowsToLeftPos()
    {
        // A tool name of 犁工具1 and leftPos 3. The car is checked before any frame, and the camera
        // after one.
        App.MgrData.ToolName = "犁工具1";
        BuildField(leftPos: 3);
        GameObject car = GameObject.FindGameObjectWithTag("Car");
        Assert.Equal("redcar", car.name);
        Near(new Vector3(0, 1, 0), car.transform.position);
        Assert.NotNull(GameObject.Find("SunCloud(Clone)"));
        Assert.True(sun.activeSelf && !wind.activeSelf && !rain.activeSelf);
        // The loop music is matched by prefix and suffix only.
        Assert.Contains(Sounds(), s => s.StartsWith("loop1") && s.EndsWith("_8bit-dino"));
        StandIn.Frame();
        Assert.True(car.transform.Find("犁工具1").gameObject.activeSelf);
        Assert.False(car.transform.Find("犁工具2").gameObject.activeSelf);
        Assert.True(terrain.enabled);
        Assert.Null(terrain.physicsMaterial2D);
        Near(new Vector3(3, 3, -10), cam.transform.position);   // scene height kept, held at leftPos
        Assert.True(Car.IsBeLeft);
        // Rolling right at 4 units per second takes the car out of the left hold. After 2.6 s the
        // camera is expected at the target offset (0, 1, -7). After CarStop and 2 s more it is
        // expected at (0, 1, -10).
        Car.carstate = CarState.Normal;
        Car.CarBody.velocity = new Vector2(4, 0);
        StandIn.Run(2.6f);                                      // 1 s, then zooms in to -7
        Transform target = car.transform.Find("CameraTarget");
        Near(target.position + new Vector3(0, 1, -7), cam.transform.position);
        Assert.False(Car.IsBeLeft);
        Car.CarStop();
        StandIn.Run(2f);
        Near(target.position + new Vector3(0, 1, -10), cam.transform.position);
    }

    [Fact]
    public void FieldSetup_CarWithoutCameraTargetLeavesTheCameraInPlace()
    {
        // With no CameraTarget on the car, the camera stays at (0, 3, -10) after a frame.
        BuildField(cameraTarget: false);
        StandIn.Frame();
        Near(new Vector3(0, 3, -10), cam.transform.position);
    }

    [Theory]
    [InlineData("", "redcar")]
    [InlineData("Junk", "redcar")]
    [InlineData("Already", "yellowcar")]
    [InlineData("harvest", "bluecar")]
    [InlineData("Pesticide", "plane2")]
    public void FieldSetup_SavedPlotStateChoosesTheVehicle(string saved, string vehicle)
    {
        // The state must be saved before BuildField, because the vehicle is chosen while the scene
        // is built. Only the plane case also checks the camera and the plane loop sound.
        PlayerPrefs.SetString("scene1LandState", saved);
        BuildField();
        StandIn.Frame();
        bool plane = vehicle == "plane2";
        GameObject made = GameObject.FindGameObjectWithTag(plane ? "Plane" : "Car");
        Assert.Equal(vehicle, made.name);
        Near(new Vector3(0, saved == "harvest" ? 0.7f : 1, 0), made.transform.position);
        if (plane)
        {
            Near(new Vector3(-6, 3, -10), cam.transform.position);
            Assert.Contains("airplane_highspeed_loop", Sounds());
        }
    }

    [Fact]
    public void FieldSetup_RainShowsRainSceneryAndStartsRainLoopAfter08s()
    {
        // The weather is set before the scene is built. The rain loop is absent at 0.7 s and
        // present by 0.9 s.
        App.MgrData.wheater = WheaterType.Rain;
        BuildField();
        Assert.NotNull(GameObject.Find("RainCloud(Clone)"));
        Assert.Null(GameObject.Find("SunCloud(Clone)"));
        Assert.True(rain.activeSelf && rainDrops.activeSelf && !sun.activeSelf && !wind.activeSelf);
        StandIn.Run(0.7f);
        Assert.DoesNotContain("rain_loop", Sounds());
        StandIn.Run(0.2f);
        Assert.Contains("rain_loop", Sounds());
    }

    [Theory]
    [InlineData("", "犁工具1", 1f)]
    [InlineData("犁工具3", "犁工具3", 0.3f)]
    public void FieldSetup_ChosenToolIsShownAndThirdOrFourthMovesLeftSpawnTrigger(string chosen, string shown, float triggerX)
    {
        // An empty name falls back to 犁工具1. Exactly one tool is active, and 犁工具3 moves
        // LeftSpwanTrigger from x 1 to 0.3.
        App.MgrData.ToolName = chosen;
        BuildField();
        StandIn.Frame();
        Assert.Equal(shown, App.MgrData.ToolName);
        Assert.Equal(new[] { shown }, Car.GetComponent<ExToolShow>().Tools.Where(t => t.activeSelf).Select(t => t.name));
        Assert.Equal(triggerX, GameObject.Find("LeftSpwanTrigger").transform.position.x, 3);
    }

    [Fact]
    public void FieldSetup_HarvestPlotIsRebuiltFromSavedSoilAndCrop()
    {
        // Harvest rebuilds from the saved land and seed names. Of the five candidate names, only
        // BlueSoilLand and OldWheat are expected as clones.
        PlayerPrefs.SetString("scene1LandState", "harvest");
        PlayerPrefs.SetString("Scene1LandName", "BlueSoilLand");
        PlayerPrefs.SetString("Scene1SeedName", "Wheat");
        BuildField();
        StandIn.Frame();
        string[] built = { "RedSoilLand", "BlueSoilLand", "OrangeSoilLand", "OldCorn", "OldWheat" };
        Assert.Equal(new[] { "BlueSoilLand", "OldWheat" }, built.Where(n => GameObject.Find(n + "(Clone)") != null));
        Assert.True(groundFill.activeSelf && record.harvestLand[0].activeSelf);
        Assert.Equal(5, record.transform.position.x, 3);
        Assert.Equal(-0.5f, leftBox.transform.position.x, 3);   // the border starts 1.5 further right
    }

    [Fact]
    public void FieldSetup_AtTheLeftEdgeTheSplitFollowsTheCarAndTheBorderBlocksLeftDriving()
    {
        // With leftPos 5 the car is still left. Screen x 700 lies left of mid-screen but to the
        // right of the car, so it drives right.
        BuildField(leftPos: 5);
        StandIn.Frame();
        UICamera.currentObject = bg;
        Assert.True(Car.IsBeLeft);
        Down(700);                       // left of mid-screen, but right of the car on screen
        Assert.Equal(CarState.RightMove, Car.carstate);
        Up();
        // Touching LeftBox puts the car into DrafCar and scares the driver. Left touches are then
        // ignored until the collision ends, after which x 300 drives left.
        leftBox.SendMessage("OnCollisionEnter2D", new Collision2D { collider = CarCollider });
        Assert.Equal(CarState.DrafCar, Car.carstate);
        Assert.Equal(DriverAnimation.DriverType.Scare, Driver);
        Down(300);
        Assert.Equal(CarState.DrafCar, Car.carstate);
        Up();
        leftBox.SendMessage("OnCollisionExit2D", new Collision2D { collider = CarCollider });
        Down(300);
        Assert.Equal(CarState.LeftMove, Car.carstate);
    }

    // ---- driving ----

    [Fact]
    public void Driving_FingerSideDrivesWheelsFingerAgainstMotionBrakesLiftingCoasts()
    {
        // A right touch spins both wheels clockwise, so angularVelocity is below 0. Lifting the
        // finger gives Normal, then Idel on the next frame while the car is at rest.
        BuildField();
        StandIn.Frame();
        UICamera.currentObject = bg;
        Rigidbody2D[] wheels = Car.Wheels;
        Down(1500);
        Assert.Equal(CarState.RightMove, Car.carstate);
        StandIn.Frame();
        Assert.All(wheels, w => Assert.True(w.angularVelocity < 0));
        Up();
        Assert.Equal(CarState.Normal, Car.carstate);
        StandIn.Frame();
        Assert.Equal(CarState.Idel, Car.carstate);
        // Zeroing the spin lets the next check see only the sign produced by the left drive.
        foreach (Rigidbody2D w in wheels) w.angularVelocity = 0;
        Down(300);
        Assert.Equal(CarState.LeftMove, Car.carstate);
        StandIn.Frame();
        Assert.All(wheels, w => Assert.True(w.angularVelocity > 0));
        Up();
        // A touch against the direction of motion brakes: DrafCar with fixed wheels. No air-brake
        // sound and no drag marker appear, because no wheel trigger has reported ground yet.
        Car.CarBody.velocity = new Vector2(3, 0);   // rolling right
        StandIn.Frame();
        Assert.Equal(CarState.Normal, Car.carstate);
        Down(300);
        Assert.Equal(CarState.DrafCar, Car.carstate);
        StandIn.Frame();
        Assert.All(wheels, w => Assert.True(w.fixedAngle));
        Up();
        Assert.Equal(CarState.DrafCar, Car.carstate);
        Assert.DoesNotContain("tractor_air_brakes", Sounds());   // wheels off the ground: silent
        Assert.False(Car.RightDragCars[0].activeSelf);
        Down(1500);                                              // the next touch drives again
        Assert.Equal(CarState.RightMove, Car.carstate);
        Up();
        // Once the wheel triggers report contact with bg, braking while rolling left plays the air
        // brakes exactly once and shows the left drag marker.
        foreach (string t in new[] { "BigWheelTrigger", "SmallWheelTrigger" })
            GameObject.Find(t).SendMessage("OnTriggerStay2D", bg.GetComponent<Collider2D>());
        Car.CarBody.velocity = new Vector2(-3, 0);               // rolling left
        Down(1500);
        Assert.Equal(CarState.DrafCar, Car.carstate);
        Assert.Equal(1, Count("tractor_air_brakes"));
        Assert.True(Car.LeftDragCars[0].activeSelf);
    }

    [Fact]
    public void Driving_TouchesOnFanToolAnimalHomeOrAfterStopAreIgnored()
    {
        // Touches on objects tagged AirFan, UnderGroundTool or Animal, or on an object named Home,
        // leave the car in Idel. A null object under the finger drives, and a touch after CarStop
        // yields LoseControl.
        BuildField();
        StandIn.Frame();
        foreach (string tag in new[] { "AirFan", "UnderGroundTool", "Animal" })
        {
            UICamera.currentObject = new GameObject(tag) { tag = tag };
            Down(1500);
            Assert.Equal(CarState.Idel, Car.carstate);
        }
        UICamera.currentObject = new GameObject("Home");
        Down(1500);
        Assert.Equal(CarState.Idel, Car.carstate);
        UICamera.currentObject = null;                           // nothing under the finger: it drives
        Down(1500);
        Assert.Equal(CarState.RightMove, Car.carstate);
        UICamera.currentObject = bg;
        Car.CarStop();
        Down(1500);
        Assert.Equal(CarState.LoseControl, Car.carstate);
    }

    [Fact]
    public void Driving_SteepTiltScaresTheDriverAtMostOnceIn4s()
    {
        // A tilt of 20 degrees is not enough, while 30 degrees scares the driver and fires the
        // Scare trigger. With the tilt held, the scare has ended by 3.5 s and comes back by 4.2 s.
        BuildField();
        StandIn.Frame();
        Car.transform.rotation = Quaternion.Euler(0, 0, -20);
        StandIn.Frame();
        Assert.Equal(DriverAnimation.DriverType.Idle, Driver);
        Car.transform.rotation = Quaternion.Euler(0, 0, -30);
        StandIn.Frame();
        Assert.Equal(DriverAnimation.DriverType.Scare, Driver);
        Assert.Equal(new[] { "Scare" }, DriverAnimation._instance.GetComponent<Animator>().triggers);
        StandIn.Run(3.5f);
        Assert.NotEqual(DriverAnimation.DriverType.Scare, Driver);
        StandIn.Run(0.7f);
        Assert.Equal(DriverAnimation.DriverType.Scare, Driver);
    }

    [Fact]
    public void Driving_UpBridgeCarriesTheCarUpThenHandsBackControl()
    {
        // The base tweens from x 20 to 22 and the platform rises 3, each over 0.5 s. The car
        // starts at (20, 1), so it is expected to end at (22, 4) once it is unparented.
        BuildField();
        GameObject bridge = Child(null, "BridgeBase", new Vector3(20, 0, 0));
        TweenPosition hor = bridge.AddComponent<TweenPosition>();
        GameObject pt = Child(bridge, "Platform");
        TweenPosition ver = pt.AddComponent<TweenPosition>();
        hor.enabled = ver.enabled = false;
        hor.duration = ver.duration = 0.5f;
        (hor.from, hor.to, ver.to) = (new Vector3(20, 0, 0), new Vector3(22, 0, 0), new Vector3(0, 3, 0));
        UpBridge up = bridge.AddComponent<UpBridge>();
        (up.HorTp, up.VerTp, up.PT) = (hor, ver, pt.transform);
        (up.Left, up.Right) = (Child(null, "Left", active: false), Child(null, "Right"));
        StandIn.Frame();
        Car.transform.position = new Vector3(20, 1, 0);
        Car.CarBody.velocity = new Vector2(2, 0);
        // Entering Right parents the car to the platform, takes away control, zeroes its velocity
        // and hides Right. Control returns once Left is shown and the wheels are free.
        up.Right.SendMessage("OnTriggerEnter2D", CarCollider);
        Assert.Equal(pt.transform, Car.transform.parent);
        Assert.Equal(CarState.LoseControl, Car.carstate);
        Assert.Equal(Vector2.zero, Car.CarBody.velocity);
        Assert.False(up.Right.activeSelf);
        StandIn.Run(0.52f);
        Assert.Contains("bridge_change", Sounds());
        StandIn.Run(1.1f);
        Assert.Null(Car.transform.parent);
        Near(new Vector3(22, 4, 0), Car.transform.position);     // across, then up
        Assert.True(up.Left.activeSelf);
        Assert.All(Car.Wheels, w => Assert.False(w.fixedAngle));
        UICamera.currentObject = bg;
        Down(1500);                                              // the finger drives again
        Assert.Equal(CarState.RightMove, Car.carstate);
    }

    [Fact]
    public void Driving_SkyBridgeCollapsesAndCapsTheFallFor2s()
    {
        // The planks start kinematic. The bridge is expected to drop them as triggers, to cut the
        // fall of (7, -20) to (6.9, -8), and to stop capping after 2 s, when -20 passes through.
        BuildField();
        GameObject sky = Child(null, "SkyBridge");
        SkyBridge sb = sky.AddComponent<SkyBridge>();
        sb.BridgeRender = sky.AddComponent<SpriteRenderer>();
        GameObject plank = Child(sky, "Plank");
        plank.AddComponent<BoxCollider2D>();
        sb.Rgs = new[] { plank.AddComponent<Rigidbody2D>() };
        sb.Rgs[0].isKinematic = true;
        StandIn.Frame();
        Car.CarBody.velocity = new Vector2(7, -20);
        sky.SendMessage("OnTriggerEnter2D", CarCollider);
        Assert.All(sb.Rgs, rb => Assert.True(!rb.isKinematic && rb.GetComponent<BoxCollider2D>().isTrigger));
        Near(new Vector2(6.9f, -8), Car.CarBody.velocity);      // fall capped, fast car slowed
        Assert.Equal(DriverAnimation.DriverType.Scare, Driver);
        StandIn.Run(2.1f);
        Car.CarBody.velocity = new Vector2(0, -20);
        StandIn.Frame();
        Assert.Equal(-20, Car.CarBody.velocity.y, 3);
    }

    [Fact]
    public void Driving_LandTranslateMovesTheNextLandOncePer2s()
    {
        // Any collider tagged Car is enough here. Each accepted entry moves NextLand 100 further
        // in x and shows SpwanSoil, and a second entry within 2 s changes nothing.
        LandTranslate lt = new GameObject("LandTranslate").AddComponent<LandTranslate>();
        lt.TransLateTs = new GameObject("NextLand").transform;
        lt.SoilTrigger = new[] { Child(null, "SpwanSoil", active: false) };
        Collider2D car = new GameObject("car") { tag = "Car" }.AddComponent<BoxCollider2D>();
        StandIn.Frame();
        lt.SendMessage("OnTriggerEnter2D", car);
        Assert.Equal(100, lt.TransLateTs.position.x);
        Assert.True(lt.SoilTrigger[0].activeSelf);
        lt.SoilTrigger[0].SetActive(false);
        lt.SendMessage("OnTriggerEnter2D", car);                 // again within 2 s: ignored
        Assert.Equal(100, lt.TransLateTs.position.x);
        Assert.False(lt.SoilTrigger[0].activeSelf);
        StandIn.Run(2.1f);
        lt.SendMessage("OnTriggerEnter2D", car);
        Assert.Equal(200, lt.TransLateTs.position.x);
    }

    // ---- ploughing a Waste plot ----

    [Fact]
    public void Ploughing_LaysSoilBetweenTriggersAtCappedSpeedThenSavesAlreadyAndLoadsSelect()
    {
        // The car starts at x 0 and rolls at 4 units per second, so the plough passes the spawn
        // marker at 1.5 and the stop marker at 8 as the run times in the comments below.
        App.MgrData.ToolName = "犁工具1";
        BuildField();
        StandIn.Frame();
        GameObject plough = Car.transform.Find("犁工具1").gameObject;
        Collider2D spawn = Marker("SpwanSoil", 1.5f), stop = Marker("StopSpwanSoil", 8);
        Car.carstate = CarState.RightMove;
        Car.CarBody.velocity = new Vector2(4, 0);
        StandIn.Run(0.5f);                                   // plough at x 2
        plough.SendMessage("OnTriggerEnter2D", spawn);
        Assert.False(spawn.gameObject.activeSelf);
        // Between the markers speed and force are halved from (8, 50) to (4, 25), and one piece is
        // laid per unit travelled.
        Assert.Equal((4f, 25f), (Car.MaxSpeed, Car.MaxForce));
        StandIn.Run(1.5f);                                   // plough at x 8
        Assert.Equal(6, Laid.Length);                        // one each unit
        plough.SendMessage("OnTriggerEnter2D", stop);
        Assert.Equal((8f, 50f), (Car.MaxSpeed, Car.MaxForce));
        StandIn.Run(0.5f);
        Assert.Equal(Enumerable.Repeat("Soil2", 7), Laid);   // none after the stop trigger
        // The car reaching the end record stops it, disables bg's collider, cheers, saves
        // "Already" and the land name, and puts the victory object in front of the camera.
        // FadeScene stays clear until about 6 s, then fades, and selectscene is loaded by 6.7 s.
        record.SendMessage("OnTriggerEnter2D", CarCollider);
        Assert.Equal(CarState.LoseControl, Car.carstate);
        Assert.Equal(Vector2.zero, Car.CarBody.velocity);
        Assert.False(bg.GetComponent<Collider2D>().enabled);
        Assert.Contains("end_cheers", Sounds());
        Assert.Equal("Already", PlayerPrefs.GetString("scene1LandState"));
        Assert.Equal("RedSoilLand", PlayerPrefs.GetString("Scene1LandName"));
        Near(new Vector3(0, 0.25f, 10), cam.transform.Find("LiDiVictory(Clone)").localPosition);
        StandIn.Run(6.0f);
        Assert.Equal(0, GameObject.Find("FadeScene").GetComponent<SpriteRenderer>().color.a);
        StandIn.Run(0.2f);
        Assert.True(GameObject.Find("FadeScene").GetComponent<SpriteRenderer>().color.a > 0);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.5f);
        Assert.Equal("selectscene", ActiveScene);
    }

    [Fact]
    public void Ploughing_PlotEndTakesOnlyTheCarOnceAndAnUnknownToolSavesNoSoil()
    {
        // "Seeder" matches none of the five ploughs. A collider that is not the car is ignored,
        // and a second car entry does not cheer or spawn again. The state is still saved, but no
        // land name is.
        App.MgrData.ToolName = "Seeder";
        BuildField();
        StandIn.Frame();
        record.SendMessage("OnTriggerEnter2D", Marker("Untagged", 10));
        Assert.Equal(CarState.Idel, Car.carstate);
        Assert.DoesNotContain("end_cheers", Sounds());
        record.SendMessage("OnTriggerEnter2D", CarCollider);
        record.SendMessage("OnTriggerEnter2D", CarCollider);
        Assert.Equal(1, Count("end_cheers"));
        Assert.Single(cam.transform.Cast<Transform>(), t => t.name == "LiDiVictory(Clone)");
        Assert.Equal("Already", PlayerPrefs.GetString("scene1LandState"));
        Assert.False(PlayerPrefs.HasKey("Scene1LandName"));
    }

    [Fact]
    public void Ploughing_BuriedToolPopsOutWhenPloughPassesAndFliesToBagWhenTapped()
    {
        // After 0.2 s the buried tools are placed under TooParent, one or two of them, each at its
        // own x.
        BuildField();
        StandIn.Run(0.2f);
        UnderLandTool[] buried = GameObject.Find("TooParent").GetComponentsInChildren<UnderLandTool>();
        Assert.InRange(buried.Length, 1, 2);
        Assert.Equal(buried.Length, buried.Select(t => t.transform.position.x).Distinct().Count());
        UnderLandTool tool = buried[0];
        Vector3 start = tool.transform.position;
        Collider2D plough = Car.transform.Find("犁工具1").GetComponent<Collider2D>();
        // A passing plough reveals the tool and scares the driver. After 1.1 s the tool has moved
        // by (-1, -0.3) and is scaling, and a later stay plays item_jump only once.
        tool.SendMessage("OnTriggerEnter2D", plough);
        Assert.True(tool.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(DriverAnimation.DriverType.Scare, Driver);
        StandIn.Run(1.1f);
        Near(start + new Vector3(-1, -0.3f, 0), tool.transform.position);
        Assert.True(tool.GetComponent<TweenScale>().enabled);
        tool.SendMessage("OnTriggerStay2D", plough);
        Assert.Equal(1, Count("item_jump"));
        UICamera.currentObject = tool.gameObject;
        Vector3 popped = tool.transform.position;
        // Tapping reparents the tool to ToolsBag. After 0.1 s it is 0.5 to 2.5 away from where it
        // popped, and after 1.1 s it is destroyed, with the collect sound and a happy driver.
        tool.SendMessage("OnClick");
        Assert.Equal("ToolsBag", tool.transform.parent.name);
        Assert.Contains("item_click_3", Sounds());
        StandIn.Run(0.1f);
        Assert.InRange(Vector3.Distance(popped, tool.transform.position), 0.5f, 2.5f);   // on its way, shaking
        StandIn.Run(1f);
        // Unity's overloaded == reports a destroyed object as null even while the C# reference
        // remains.
        Assert.True(tool == null);
        Assert.Contains("item_collect_1", Sounds());
        Assert.Equal(DriverAnimation.DriverType.Happy, Driver);
    }

    [Fact]
    public void Ploughing_OrangePloughCyclesItsSoilPiecesAndEndsWithTheLast()
    {
        // The plough first meets the plot collider, then a spawn marker at -0.5. About six units
        // later the stop marker gives the seven-piece cycle checked below.
        App.MgrData.ToolName = "犁工具5";
        BuildField();
        StandIn.Frame();
        GameObject plough = Car.transform.Find("犁工具5").gameObject;
        plough.SendMessage("OnTriggerEnter2D", soilGround);
        Car.carstate = CarState.RightMove;
        Car.CarBody.velocity = new Vector2(4, 0);
        plough.SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", -0.5f));
        StandIn.Run(1.5f);                                   // 6 units
        plough.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 6));
        Assert.Equal(new[] { "O0", "O1", "O2", "O3", "O4", "O2", "O4" }, Laid);
    }

    [Theory]
    [InlineData("犁工具3", "AnimationSpwan", 0.3f, "BlueN", "BlueE")]
    [InlineData("犁工具4", "AnimationStarSpwan", 0.28f, "G0(Clone)", "G2")]
    public void Ploughing_AnimatedPloughsLayOnlyFromTheAnimationEvent(string tool, string animationEvent, float below, string first, string last)
    {
        // The spawn trigger starts the "Lidi" animation but lays nothing by itself. Only the named
        // animation event lays a piece, at plough y minus 0.3 for blue or 0.28 for green, with the
        // speed halved to 4 until the stop marker restores 8.
        App.MgrData.ToolName = tool;
        BuildField();
        StandIn.Frame();
        GameObject plough = Car.transform.Find(tool).gameObject;
        plough.SendMessage("OnTriggerEnter2D", soilGround);
        plough.SendMessage("OnTriggerEnter2D", Marker("SpwanSoil", -0.5f));
        Assert.Equal("Lidi", plough.GetComponent<Animator>().playing);
        StandIn.Run(0.2f);
        Assert.Empty(Laid);
        plough.SendMessage(animationEvent);
        Assert.Equal(new[] { first }, Laid);
        Assert.Equal(plough.transform.position.y - below, SoilParent.GetChild(0).position.y, 3);
        Assert.Equal(4, Car.MaxSpeed);
        Car.carstate = CarState.RightMove;
        Car.CarBody.velocity = new Vector2(4, 0);
        StandIn.Run(1f);
        plough.SendMessage("OnTriggerEnter2D", Marker("StopSpwanSoil", 6));
        Assert.True(Laid.Length >= 4);
        Assert.Equal(last, Laid.Last());
        Assert.Equal(8, Car.MaxSpeed);
    }
}
