/*
 * Checks the farm's animals, the saved land-state progress and small scenery effects. Each object
 * is built inactive through Make, its fields are wired, and then it is switched on. The tests step
 * frames with StandIn and assert on states, positions, animator flags, file lines and the clip
 * names Sounds reports. At, Driver, FieldCamera and the animal builders make the shared pieces.
 * RunUntil polls a condition for a bounded simulated time. Static members such as
 * CowAnimation.CwAmList, SheepSmartAnimation.FirstRoomIsEmpty and DriverAnimation._instance
 * outlive a test, so the tests reset them and rely on the assembly running tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Animals, saved progress, and scenery and effects.</summary>
public class WorldTests : SceneTest
{
    /// <summary>
    /// Makes a bare root object, so its position and localPosition are the same. z is always 0, so
    /// checks on x alone or with Vector2.Distance are not thrown off by depth.
    /// </summary>
    static Transform At(string name, float x, float y = 0)
    {
        var t = new GameObject(name).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>The car's driver, whose reactions the animals and effects call. It is not run: its
    /// own state machine needs a car.</summary>
    static DriverAnimation Driver()
    {
        var go = new GameObject("Driver");
        go.SetActive(false);
        // Assigning the static field replaces any driver left by an earlier test, so Drivetype is
        // read from this object. Tests that check the driver's reaction call this before they
        // build the animal or effect.
        DriverAnimation._instance = go.AddComponent<DriverAnimation>();
        return DriverAnimation._instance;
    }

    /// <summary>A field scene's main camera (SceneData + CamereaTest) with the plot's car made. Its
    /// follow is switched off: no CarController is driven in these tests.</summary>
    static CamereaTest FieldCamera(int line = 1)
    {
        // All three car prefabs are registered, at Prefab/redcar, Prefab/yellowcar and
        // Prefab/bluecar. Each gets the Car tag and a CameraTarget child, so a lookup by any of
        // the three names finds a complete car.
        foreach (string name in new[] { "redcar", "yellowcar", "bluecar" })
        {
            GameObject car = StandIn.Prefab(name);
            car.tag = "Car";
            new GameObject("CameraTarget").transform.SetParent(car.transform, false);
            Resources.Add("Prefab/" + name, car);
        }
        // These fields are set in the setup action while the object is still inactive, so they are
        // already in place when Make activates it.
        CamereaTest cam = Make<CamereaTest>("Main Camera", c =>
        {
            c.tag = "MainCamera";
            c.gameObject.AddComponent<Camera>();
            c.gameObject.AddComponent<SceneData>();
            // line picks which line of LandState.txt this camera writes. The file test passes 4
            // and sees only the fourth entry change.
            c.LineNUmber = line;
            c.StartTs = At("StartTs", 0);
            c.SunGm = new GameObject("Sun");
            c.WindGm = new GameObject("Wind");
            c.RainGm = new GameObject("Rain");
        });
        // Disabled after activation, so the activation-time work has already run and the camera
        // gets no further per-frame updates.
        cam.enabled = false;
        return cam;
    }

    /// <summary>
    /// Each animal gets a SpriteRenderer, an Animator and a TweenScale at x on the y = 0 line,
    /// before the caller's setup and before activation. The TweenScale starts disabled, so it does
    /// nothing until something turns it on.
    /// </summary>
    static T Animal<T>(string name, float x, Action<T> setup = null) where T : Component => Make<T>(name, a =>
    {
        a.transform.position = new Vector3(x, 0, 0);
        a.gameObject.AddComponent<SpriteRenderer>();
        a.gameObject.AddComponent<Animator>();
        a.gameObject.AddComponent<TweenScale>().enabled = false;
        setup?.Invoke(a);
    });

    /// <summary>
    /// In the tap tests a tapped cow comes to rest at shed's x, with room on its way there.
    /// LeftLimit -2 and RightLimit 2 set the walking range given to every cow built here.
    /// </summary>
    static CowAnimation Cow(float x, Transform room, Transform shed, params SpriteRenderer[] grass) =>
        Animal<CowAnimation>("Cow", x, c =>
        {
            c.Room = room;
            c.RoomFinally = shed;
            c.GlassRenders = grass;
            c.LeftLimit = -2;
            c.RightLimit = 2;
            c.AnimationDis = 0.05f;
        });

    /// <summary>
    /// done is checked before every frame and once more after the last one. A condition that is
    /// already true returns at once, and one reached on the final frame still counts. The budget is
    /// seconds / Time.fixedDeltaTime frames: with a 0.02 step, 5 s allows 250 frames. It returns
    /// false instead of failing, so a test can also assert that something does not happen within a
    /// time.
    /// </summary>
    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Time.fixedDeltaTime; i++)
        {
            if (done()) return true;
            StandIn.Frame();
        }
        return done();
    }

    /// <summary>
    /// The base class points dataPath at the empty temp folder, so this file is absent at the start
    /// of every test.
    /// </summary>
    static string LandStateFile => Path.Combine(Application.dataPath, "StreamingAssets", "LandState.txt");

    // ---- 12. Animals ----

    [Fact]
    public void Animals_CowLiesDownSleepsGetsUpWalksAndEatsOnItsOwn()
    {
        SpriteRenderer grass = new GameObject("Grass").AddComponent<SpriteRenderer>();
        // The grass sits at x = -1. The final position check expects the cow within 0.07 of it, so
        // the cow walked to the grass before eating.
        grass.transform.position = new Vector3(-1, 0, 0);
        CowAnimation cow = Cow(0, At("Room", -5), At("RoomFinally", -6), grass);
        Animator am = cow.GetComponent<Animator>();
        StandIn.Frame();
        // Forcing DownFoot after the first frame gives the state sequence a known start.
        cow.AmState = AnimalState.DownFoot;
        var seen = new List<AnimalState> { cow.AmState };
        bool slept = false;
        // Only changes of state are recorded, until five are seen, with a cap of 1500 frames (30 s
        // at a 0.02 step) so a stuck cow fails the test instead of hanging it.
        for (int i = 0; i < 1500 && seen.Count < 5; i++)
        {
            StandIn.Frame();
            if (cow.AmState != seen.Last()) seen.Add(cow.AmState);
            // Sleep has to coincide with the animator's Sleep flag on at least one frame, not just
            // show up in the state enum.
            slept |= cow.AmState == AnimalState.Sleep && am.GetBool("Sleep");
        }
        StandIn.Frame();
        Assert.Equal(new[] { AnimalState.DownFoot, AnimalState.Sleep, AnimalState.UpFoot, AnimalState.Walk, AnimalState.Eat }, seen);
        Assert.Contains("Down", am.triggers);
        Assert.True(slept);
        Assert.True(am.GetBool("Eat"));
        // The window of -1.07 to -0.93 is the grass's x plus or minus 0.07.
        Assert.InRange(cow.transform.position.x, -1.07f, -0.93f);
    }

    [Fact]
    public void Cow_TapSendsItToTheShedAndBack_TappingAnotherCowReleasesIt()
    {
        DriverAnimation driver = Driver();
        // The door is off the cows' 0.02 grid: one stopping a hair right of it would get a zero
        // direction (normalized) and stand there.
        Transform room = At("Room", -2.01f), shed = At("RoomFinally", -3);
        CowAnimation a = Cow(0, room, shed), b = Cow(1, room, shed);
        // The static list keeps entries from earlier tests, so it is emptied before the two cows'
        // first frame.
        CowAnimation.CwAmList.Clear();
        StandIn.Frame();
        a.AmState = b.AmState = AnimalState.Walk;

        // The tap is delivered by message name, the way a click message reaches the component.
        a.SendMessage("OnClick");
        Assert.Matches("^cow_moo_[123]$", Sounds().Last());
        Assert.Equal(DriverAnimation.DriverType.Happy, driver.Drivetype);
        Assert.True(RunUntil(() => a.AmState == AnimalState.DownFoot, 5));
        // The lying cow is within 0.05 of shed's x of -3, not at the door at -2.01.
        Assert.InRange(a.transform.position.x, -3.05f, -2.95f);

        // The next cow tapped releases the one in the shed at once; it walks back to its spot.
        b.SendMessage("OnClick");
        // IsBackRoom is already true on the tap itself, before any frame runs.
        Assert.True(a.IsBackRoom);
        Assert.True(RunUntil(() => a.AmState == AnimalState.Walk, 8));
        // The released cow ends back at its own starting x of 0.
        Assert.InRange(a.transform.position.x, -0.05f, 0.05f);

        // Left alone in the shed, b comes out by itself 6 to 8 s after it got there.
        Assert.True(RunUntil(() => b.AmState == AnimalState.BackToPos, 16));
        Assert.True(RunUntil(() => b.AmState == AnimalState.Walk, 6));
        // b likewise returns to its own start, x = 1.
        Assert.InRange(b.transform.position.x, 0.95f, 1.05f);
    }

    [Fact]
    public void Cow_ReleasedCowsOldTimerDoesNotSendTheNextCowOut()
    {
        Driver();
        Transform room = At("Room", -2.01f), shed = At("RoomFinally", -3);
        CowAnimation a = Cow(0, room, shed), b = Cow(1, room, shed);
        CowAnimation.CwAmList.Clear();
        StandIn.Frame();
        a.AmState = AnimalState.Walk;
        b.AmState = AnimalState.DownFoot; // b lies where it is until it is tapped
        a.SendMessage("OnClick");
        Assert.True(RunUntil(() => a.AmState == AnimalState.DownFoot, 5));
        // a has got up in the shed, as it does 4 to 6 s after lying down, when b is tapped.
        a.AmState = AnimalState.UpFoot;
        b.SendMessage("OnClick");
        Assert.True(RunUntil(() => b.AmState == AnimalState.DownFoot, 8));
        Assert.InRange(b.transform.position.x, -3.05f, -2.95f);
        // The check stops at 5.9 s, just under the shortest 6 s stay. A return by then could only
        // come from a's leftover timer, and this asserts that none happens.
        Assert.False(RunUntil(() => b.IsBackRoom, 5.9f));
    }

    [Fact]
    public void Sheep_FirstIntoTheShedTakesSlotZeroTheNextSlotOne_BothComeOut()
    {
        Driver();
        FieldCamera();
        // The static flag survives between tests, so it is reset before any sheep is tapped. The
        // test expects it false while slot 0 is taken and true again once both sheep are out.
        SheepSmartAnimation.FirstRoomIsEmpty = true;
        Transform room = At("Room", -2.01f);
        Transform[] slots = { At("Slot0", -3), At("Slot1", -4) };
        SheepSmartAnimation[] sheep = new[] { 0f, 1f }.Select(x => Animal<SheepSmartAnimation>("Sheep", x, s =>
        {
            s.Room = room;
            s.RoomFinally = slots;
            s.GlassRenders = new SpriteRenderer[0];
            s.LeftLimit = -2;
            s.RightLimit = 2;
        })).ToArray();
        StandIn.Frame();
        // Both sheep are tapped in the same frame, the one at x = 0 first. That is why it is
        // expected in slot 0 at -3 and the other in slot 1 at -4.
        foreach (var s in sheep)
        {
            s.AmState = AnimalState.Walk;
            s.SendMessage("OnClick");
        }
        Assert.True(RunUntil(() => sheep.All(s => s.AmState == AnimalState.Sleep), 10));
        Assert.InRange(sheep[0].transform.position.x, -3.05f, -2.95f);
        Assert.InRange(sheep[1].transform.position.x, -4.05f, -3.95f);
        Assert.False(SheepSmartAnimation.FirstRoomIsEmpty);
        // Scrolling into view while asleep in the shed does not cut the stay short.
        sheep[0].SendMessage("OnBecameVisible");

        Assert.True(RunUntil(() => sheep.All(s => s.AmState == AnimalState.Walk), 20));
        Assert.True(SheepSmartAnimation.FirstRoomIsEmpty);
        // Once both are walking, neither is still marked as going to or coming back from the shed.
        Assert.All(sheep, s => Assert.False(s.IsGotoRoom || s.IsBackRoom));
    }

    [Fact]
    public void Animals_ComingIntoViewTheCowMoosTheFrogJumpsTheDuckFlies()
    {
        Driver();
        CamereaTest cam = FieldCamera();
        CowAnimation cow = Cow(0, At("Room", -5), At("RoomFinally", -6));
        Frog frog = Make<Frog>("Frog", f => f.gameObject.AddComponent<Animator>());
        DurkAnimation duck = Animal<DurkAnimation>("Duck", 3, d => { d.LeftLimt = 2; d.RightLimt = 5; });
        GameObject[] all = { cow.gameObject, frog.gameObject, duck.gameObject };
        StandIn.Frame();
        cow.AmState = AnimalState.Walk;

        // DontMoveGameObject lists the visible animals in the order they became visible, which is
        // the order of the array.
        foreach (GameObject go in all) go.SendMessage("OnBecameVisible");
        Assert.Equal(all, cam.DontMoveGameObject);
        Assert.True(cow.GetComponent<Animator>().GetBool("Call"));
        Assert.Equal("duck_fly_away", Sounds().Last());
        Assert.Equal(DurkAnimation.DurkState.CarShow, duck.durkstate);
        // After 1.7 s the cow's call has ended, the frog has jumped and the duck has landed back
        // in the water, with jump_water as the latest sound.
        StandIn.Run(1.7f);
        Assert.False(cow.GetComponent<Animator>().GetBool("Call"));
        Assert.True(frog.GetComponent<Animator>().GetBool("Scar"));
        Assert.Equal(DurkAnimation.DurkState.Swming, duck.durkstate);
        Assert.Equal("jump_water", Sounds().Last());

        foreach (GameObject go in all) go.SendMessage("OnBecameInvisible");
        // Going out of view removes each animal from the camera's list again, and the frog's Scar
        // flag is cleared.
        Assert.Empty(cam.DontMoveGameObject);
        Assert.False(frog.GetComponent<Animator>().GetBool("Scar"));
        // Out of view again before its delay ends, the frog's jump is called off.
        frog.SendMessage("OnBecameVisible");
        StandIn.Run(0.2f);
        frog.SendMessage("OnBecameInvisible");
        // 0.2 s plus 1.5 s passes the 1.7 s by which the frog had jumped before, yet Scar stays
        // off.
        StandIn.Run(1.5f);
        Assert.False(frog.GetComponent<Animator>().GetBool("Scar"));
    }

    /// <summary>
    /// border becomes both MaxLeftBorder (-border) and MaxRightBorder (+border). 50 keeps the
    /// borders out of the leap's way, while 0.9 puts one inside it.
    /// </summary>
    static DeerSmartAnimation Deer(float border) => Animal<DeerSmartAnimation>("Deer", 0, d =>
    {
        d.GlassRenders = new SpriteRenderer[0];
        d.LeftLimit = -2;
        d.RightLimit = 2;
        d.MaxLeftBorder = -border;
        d.MaxRightBorder = border;
    });

    [Fact]
    public void Deer_LeapsWhenItComesIntoView_AnswersTapsOnlyAfterThat()
    {
        Driver();
        CamereaTest cam = FieldCamera();
        DeerSmartAnimation deer = Deer(50);
        StandIn.Frame();
        AnimalState before = deer.AmState;
        // A tap before the deer has been seen leaves its state unchanged.
        deer.SendMessage("OnClick");
        Assert.Equal(before, deer.AmState);

        deer.SendMessage("OnBecameVisible");
        // The entrance leap has to start within 1.1 s of becoming visible.
        Assert.True(RunUntil(() => deer.AmState == AnimalState.Jump, 1.1f));
        deer.SendMessage("OnBecameInvisible");
        // Leaving view does not cut the leap short: it is still Jump at 0.4 s and back to Walk by
        // 0.6 s.
        StandIn.Run(0.4f);
        Assert.Equal(AnimalState.Jump, deer.AmState);
        StandIn.Run(0.2f);
        Assert.Equal(AnimalState.Walk, deer.AmState);

        // Once the entrance is done, a tap starts a leap at once. The two checks bound its length
        // to between 0.76 and 0.86 s.
        deer.SendMessage("OnClick");
        Assert.Equal(AnimalState.Jump, deer.AmState);
        StandIn.Run(0.76f);
        Assert.Equal(AnimalState.Jump, deer.AmState);
        StandIn.Run(0.1f);
        Assert.Equal(AnimalState.Walk, deer.AmState);
    }

    [Fact]
    public void Deer_EntranceLeapTurnsBackAtABorderEvenWhenItSlowsThere()
    {
        Driver();
        FieldCamera();
        DeerSmartAnimation deer = Deer(0.9f);
        StandIn.Frame();
        deer.SendMessage("OnBecameVisible");
        Assert.True(RunUntil(() => Math.Abs(deer.transform.position.x) >= 0.9f, 2));
        // The leap's animation slows it just past the border: one step back does not clear it.
        deer.SendMessage("one");
        // Within 0.2 s the deer is back inside the 0.9 border.
        Assert.True(RunUntil(() => Math.Abs(deer.transform.position.x) < 0.9f, 0.2f));
    }

    [Fact]
    public void Duck_TappedTakesAFreeNestBoxAndFreesItAfterItsNap()
    {
        Driver();
        FieldCamera();
        // Three upper boxes at y = 2 and three lower ones at y = 1, at x = 2, 3 and 4. The start
        // points sit at x = 1.
        Transform[] up = { At("Up0", 2, 2), At("Up1", 3, 2), At("Up2", 4, 2) };
        Transform[] down = { At("Down0", 2, 1), At("Down1", 3, 1), At("Down2", 4, 1) };
        DurkHouse house = Make<DurkHouse>("DurkHouse", h =>
        {
            h.UpTsAr = up;
            h.DownTsAr = down;
            h.UpPosStart = At("UpStart", 1, 2);
            h.DownPosStart = At("DownStart", 1, 1);
        });
        DurkAnimation duck = Animal<DurkAnimation>("Duck", 0, d => { d.LeftLimt = -2; d.RightLimt = 2; });
        StandIn.Frame();
        // UpTs and DownTs map each box to whether it is free. Marking these four taken leaves
        // up[1] and down[2] as the only free boxes.
        house.UpTs[up[0]] = house.UpTs[up[2]] = false;
        house.DownTs[down[0]] = house.DownTs[down[1]] = false;

        duck.SendMessage("OnClick");
        Assert.Matches("^duck_[1-5]$", Sounds().Last());
        Assert.Equal(DurkAnimation.DurkState.WaterFly, duck.durkstate);
        // The duck takes exactly one of the two free boxes. Which one can vary, so the test reads
        // the flags instead of fixing the choice.
        bool tookUp = !house.UpTs[up[1]];
        Assert.NotEqual(tookUp, !house.DownTs[down[2]]);
        Transform box = tookUp ? up[1] : down[2];

        Assert.True(RunUntil(() => duck.durkstate == DurkAnimation.DurkState.Sleep, 10));
        // The duck sleeps within 0.05 of the box it took.
        Assert.True(Vector2.Distance(box.position, duck.transform.position) <= 0.05f);
        Assert.True(RunUntil(() => duck.durkstate == DurkAnimation.DurkState.Swming, 20));
        // After the nap its box is marked free again, and the duck has swum back to within 0.06 of
        // its start at the origin.
        Assert.True(tookUp ? house.UpTs[box] : house.DownTs[box]);
        Assert.True(Vector2.Distance(Vector2.zero, duck.transform.position) <= 0.06f);
    }

    [Fact]
    public void Duck_TakesAFreeBoxPastTheThird_AndATapStillEndsWhenAllAreTaken()
    {
        Driver();
        FieldCamera();
        Transform[] up = Enumerable.Range(0, 4).Select(i => At("Up" + i, 2 + i, 2)).ToArray();
        Transform[] down = Enumerable.Range(0, 4).Select(i => At("Down" + i, 2 + i, 1)).ToArray();
        DurkHouse house = Make<DurkHouse>("DurkHouse", h =>
        {
            h.UpTsAr = up;
            h.DownTsAr = down;
            h.UpPosStart = At("UpStart", 1, 2);
            h.DownPosStart = At("DownStart", 1, 1);
        });
        DurkAnimation[] ducks = new[] { 0f, 1f }.Select(x => Animal<DurkAnimation>("Duck", x, d => { d.LeftLimt = -2; d.RightLimt = 2; })).ToArray();
        StandIn.Frame();
        // The first three boxes of each row are taken, so index 3 is the only free box in either
        // row.
        for (int i = 0; i < 3; i++) house.UpTs[up[i]] = house.DownTs[down[i]] = false;
        // A tap that never returns fails here instead of hanging the run.
        bool Tap(DurkAnimation d) => Task.Run(() => d.SendMessage("OnClick")).Wait(2000);

        Assert.True(Tap(ducks[0]));
        // Exactly one of the two fourth boxes was taken, so their flags now differ.
        Assert.NotEqual(house.UpTs[up[3]], house.DownTs[down[3]]);
        // Marking both fourth boxes taken leaves no free box at all, and the second tap must still
        // return within 2 s.
        house.UpTs[up[3]] = house.DownTs[down[3]] = false;
        Assert.True(Tap(ducks[1]));
        // Both ducks still reach Sleep, including the one tapped when every box was taken.
        Assert.True(RunUntil(() => ducks.All(d => d.durkstate == DurkAnimation.DurkState.Sleep), 15));
    }

    [Fact]
    public void WhichCowShow_TheLowerCowIsDrawnInFront()
    {
        // The cows are created at y = 1, 3 and 2, in that order.
        SpriteRenderer[] cows = new[] { 1f, 3f, 2f }.Select(y =>
        {
            var sr = new GameObject("Cow").AddComponent<SpriteRenderer>();
            sr.transform.position = new Vector3(0, y, 0);
            return sr;
        }).ToArray();
        Make<WhichCowShow>("WhichCowShow", w =>
        {
            // The component gets a copy, so whatever order it keeps its own array in does not
            // change the order the test reads back.
            w.Cow1Sp = (SpriteRenderer[])cows.Clone();
            w.CowRenderNumber = new[] { 30, 20, 10 };
        });
        StandIn.Frame();
        // The lowest cow gets the highest order: y = 1 gets 30, y = 2 gets 20 and y = 3 gets 10.
        // Read in creation order (1, 3, 2), that is 30, 10, 20.
        Assert.Equal(new[] { 30, 10, 20 }, cows.Select(c => c.sortingOrder));
        // Moving the middle entry to y = 0 makes it the lowest. Within 0.12 s the orders become
        // 20, 30, 10 in creation order.
        cows[1].transform.position = new Vector3(0, 0, 0);
        StandIn.Run(0.12f);
        Assert.Equal(new[] { 20, 30, 10 }, cows.Select(c => c.sortingOrder));
    }

    [Fact]
    public void Critters_InsectHoversByItsSpot_FishIgnoresTapsForASecondAndTurnsAtItsBorders()
    {
        // The insect's spot is x = 5.
        InsectMove bug = Make<InsectMove>("Insect", b => b.transform.position = new Vector3(5, 1, 0));
        FogSwming fish = Make<FogSwming>("Fish", f =>
        {
            f.gameObject.AddComponent<TweenScale>().enabled = false;
            f.LeftBorder = -0.5f;
            f.RightBorder = 0.5f;
        });
        StandIn.Frame();
        fish.SendMessage("OnClick");
        StandIn.Run(0.1f);
        // Within 0.1 s a tap has grown the fish past scale 1.05. A second tap in that time changes
        // nothing.
        float grown = fish.transform.localScale.x;
        Assert.True(grown > 1.05f);
        fish.SendMessage("OnClick");
        Assert.Equal(grown, fish.transform.localScale.x);
        StandIn.Run(1f);
        // After a further second a tap is answered again, and the scale reads exactly 1 right
        // after it. By then the fish has moved left of its start at 0.
        fish.SendMessage("OnClick");
        Assert.Equal(1, fish.transform.localScale.x);
        Assert.True(fish.transform.position.x < 0);

        float min = 5, max = 5;
        for (int i = 0; i < 600; i++)
        {
            StandIn.Frame();
            min = Math.Min(min, bug.transform.position.x);
            max = Math.Max(max, bug.transform.position.x);
        }
        // Over 600 frames the insect's x stays within about 0.102 of 5 and comes within 0.002 of
        // 4.9 and of 5.1.
        Assert.InRange(min, 4.898f, 4.9f);
        Assert.InRange(max, 5.1f, 5.102f);
        // Meanwhile the fish turned at its borders instead of drifting off.
        Assert.InRange(fish.transform.position.x, -0.51f, 0.51f);
    }

    // ---- 13. Saved progress ----

    [Fact]
    public void SavedProgress_DefaultsThenSavedValuesAreReadBackAfterARestart()
    {
        // Built with no setup, so before anything is stored it reports the default states, seeds
        // and land name.
        SceneData data = Make<SceneData>("Main Camera");
        Assert.Equal(new[] { "Waste", "Pesticide", "harvest", "Already" }, new[] { data.Scene1LandState, data.Scene2LandState, data.Scene3LandState, data.Scene4LandState });
        Assert.Equal(new[] { "Corn", "Soybean", "Sunflower", "Corn" }, new[] { data.Scene1SeedName, data.Scene2SeedName, data.Scene3SeedName, data.Scene4SeedName });
        Assert.Equal("OrangeSoilLand1", data.Scene1LandName);

        data.Scene1LandState = "Already";
        data.Scene2LandState = "harvest";
        data.Scene2SeedName = "Sunflower";
        data.Scene1LandName = "BlueSoilLand1";
        // Clearing between the two builds acts as the restart. The new SceneData reads back the
        // values the setters stored.
        StandIn.Clear();
        data = Make<SceneData>("Main Camera");
        Assert.Equal("Already", data.Scene1LandState);
        Assert.Equal("harvest", data.Scene2LandState);
        Assert.Equal("Sunflower", data.Scene2SeedName);
        Assert.Equal("BlueSoilLand1", data.Scene1LandName);
    }

    [Fact]
    public void SavedProgress_AnUnknownStoredStateReadsAsWaste()
    {
        // The keys are written directly, before SceneData reads them in Awake.
        PlayerPrefs.SetString("scene1LandState", "Flooded");
        // A lowercase spelling is checked along with an unknown word, and both read as Waste.
        PlayerPrefs.SetString("scene3LandState", "waste");
        SceneData data = Make<SceneData>("Main Camera");
        Assert.Equal("Waste", data.Scene1LandState);
        Assert.Equal("Waste", data.Scene3LandState);
    }

    [Fact]
    public void LandStateFile_MadeWithFourWasteLines_WriteAdvancesOnlyThePlotsLine()
    {
        CamereaTest cam = FieldCamera(4);
        Assert.False(File.Exists(LandStateFile));
        cam.WriteLandState();
        Assert.Equal(new[] { "Waste", "Waste", "Waste", "Already" }, File.ReadAllLines(LandStateFile));
        var next = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            cam.WriteLandState();
            next.Add(File.ReadAllLines(LandStateFile)[3]);
        }
        Assert.Equal(new[] { "Pesticide", "harvest", "Waste" }, next);

        File.WriteAllLines(LandStateFile, new[] { "Already", "Pesticide", "harvest", "Flooded" });
        cam.WriteLandState();
        Assert.Equal(new[] { "Already", "Pesticide", "harvest", "Waste" }, File.ReadAllLines(LandStateFile));

        // On an Android device the file is kept in the writable persistentDataPath.
        Application.platform = RuntimePlatform.Android;
        cam.WriteLandState();
        Assert.Equal(new[] { "Waste", "Waste", "Waste", "Already" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "LandState.txt")));
    }

    [Fact]
    public void MapPlot_GetLandStateShowsItsLineOfTheFile()
    {
        // A tagged main camera with SceneData, without FieldCamera's cars, for the plot to find.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<SceneData>();
        GameObject[] crops = { new GameObject("Corn"), new GameObject("Soybean") };
        SeleceLandState plot = Make<SeleceLandState>("Plot2", p =>
        {
            p.LineNumber = 2;
            p.Waste = new GameObject("Waste");
            p.Already = new GameObject("Already");
            p.Pesticide = new GameObject("Pesticide");
            p.harvest = new GameObject("harvest");
            p.PesticidePlant = new GameObject[0];
            p.harvestPlant = crops;
        });
        StandIn.Frame();
        // With no file yet, after the first frame the plot shows Pesticide, which matches
        // SceneData's default for the second scene.
        Assert.True(plot.Pesticide.activeSelf);

        // GetLandState creates the file with four Waste lines when it is missing, and switches the
        // shown object to Waste.
        plot.GetLandState();
        Assert.Equal(new[] { "Waste", "Waste", "Waste", "Waste" }, File.ReadAllLines(LandStateFile));
        Assert.Equal(LandState.Waste, plot.landstate);
        Assert.True(plot.Waste.activeSelf);
        Assert.False(plot.Pesticide.activeSelf);

        File.WriteAllLines(LandStateFile, new[] { "Waste", "harvest", "Waste", "Waste" });
        plot.GetLandState();
        Assert.Equal(LandState.harvest, plot.landstate);
        Assert.True(plot.harvest.activeSelf);
        Assert.False(plot.Waste.activeSelf);
        Assert.Equal(new[] { false, true }, crops.Select(c => c.activeSelf));

        Application.platform = RuntimePlatform.Android;
        // On Android the plot reads the file in persistentDataPath. It is missing, so it is
        // created with Waste lines and the plot shows Waste again.
        plot.GetLandState();
        Assert.Equal(new[] { "Waste", "Waste", "Waste", "Waste" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "LandState.txt")));
        Assert.True(plot.Waste.activeSelf);
    }

    // ---- 15. Scenery and effects ----

    [Fact]
    public void Scenery_CloudsDriftRightAndWrapToTheLeftBorder()
    {
        // far starts 0.01 left of the right border. near starts at 0 with y = 2.
        Transform far = At("Cloud1", 4.99f, 3), near = At("Cloud2", 0, 2);
        Make<Cloud>("Clouds", c =>
        {
            c.Clouds = new[] { far, near };
            c.LeftBorder = -5;
            c.RightBorder = 5;
        });
        StandIn.Run(0.2f);
        // far has crossed 5, reappeared from the left border at -5 and drifted on from there,
        // keeping its y of 3.
        Assert.InRange(far.localPosition.x, -4.96f, -4.83f);
        Assert.Equal(3, far.localPosition.y);
        // near has moved right by between 0.059 and 0.181 in the same 0.2 s.
        Assert.InRange(near.localPosition.x, 0.059f, 0.181f);
    }

    [Fact]
    public void Water_SplashPlaysOneOfFiveSounds_WaterfallScaresAndStops_LoopPlaysInView()
    {
        // A seed whose first two splashes draw different sounds (the same sound twice is one
        // source), so the count below does not depend on what earlier tests drew.
        UnityEngine.Random.InitState(1);
        DriverAnimation driver = Driver();
        WaterSplash Splash(string name, bool isFall) => Make<WaterSplash>(name, w =>
        {
            w.IsWaterFall = isFall;
            ParticleSystem ps = new GameObject("Ps").AddComponent<ParticleSystem>();
            ps.loop = false; // a puddle's burst; WaterSplash makes a waterfall's loop
            ps.transform.SetParent(w.transform, false);
        });
        WaterSplash fall = Splash("Waterfall", true), pond = Splash("Pond", false);
        ParticleSystem fallPs = fall.GetComponentInChildren<ParticleSystem>(), pondPs = pond.GetComponentInChildren<ParticleSystem>();
        StandIn.Frame();
        // The wheel has no tag, the body is tagged ToughCar, and the soil is named SoilSpwan.
        Collider2D wheel = new GameObject("Wheel").AddComponent<CircleCollider2D>();
        Collider2D body = new GameObject("Body") { tag = "ToughCar" }.AddComponent<BoxCollider2D>();
        Collider2D soil = new GameObject("SoilSpwan").AddComponent<BoxCollider2D>();

        // Neither the tagged body nor the soil collider makes the waterfall play a sound.
        fall.SendMessage("OnTriggerEnter2D", body);
        fall.SendMessage("OnTriggerEnter2D", soil);
        Assert.Empty(Sounds());
        // A wheel in the pond starts the pond's particles but leaves the driver Idle.
        pond.SendMessage("OnTriggerEnter2D", wheel);
        pond.SendMessage("OnTriggerExit2D", wheel);
        Assert.True(pondPs.isPlaying);
        Assert.Equal(DriverAnimation.DriverType.Idle, driver.Drivetype);

        // Each wheel entry into the waterfall plays a splash, so two entries give two sources. The
        // waterfall also loops its particles and scares the driver.
        fall.SendMessage("OnTriggerEnter2D", wheel);
        fall.SendMessage("OnTriggerEnter2D", wheel);
        Assert.Equal(2, Sounds().Length);
        Assert.True(fallPs.isPlaying && fallPs.loop);
        Assert.Equal(DriverAnimation.DriverType.Scare, driver.Drivetype);
        // Sixty more exits and entries are enough for every one of the five splash names to
        // appear.
        for (int i = 0; i < 60; i++)
        {
            fall.SendMessage("OnTriggerExit2D", wheel);
            fall.SendMessage("OnTriggerEnter2D", wheel);
        }
        Assert.Equal(Enumerable.Range(1, 5).Select(n => "water_splash_" + n), Sounds().Distinct().OrderBy(s => s));

        WaterFullAudio loop = Make<WaterFullAudio>("WaterfallSound");
        loop.SendMessage("OnBecameInvisible");
        loop.SendMessage("OnBecameVisible");
        // The looping clip is the newest source on MgrAudio. It plays while in view and stops when
        // the object goes out of view.
        AudioSource au = App.MgrAudio.GetComponents<AudioSource>().Last();
        Assert.Equal("Audio/water_fall_loop", au.clip.name);
        Assert.True(au.loop && au.isPlaying);
        loop.SendMessage("OnBecameInvisible");
        Assert.False(au.isPlaying);

        int splashes = Sounds().Length;
        StandIn.Run(7f); // the puddle's 5 s burst, then its particles' 2 s lifetime
        pond.SendMessage("OnTriggerEnter2D", wheel);
        // Once its burst has ended, the pond splashes again: one more sound, and its particles
        // play again.
        Assert.Equal(splashes + 1, Sounds().Length);
        Assert.True(pondPs.isPlaying);
    }

    [Fact]
    public void Star_PlaysTheCoinSoundAndIsGoneAfter062s()
    {
        DriverAnimation driver = Driver();
        Star star = Make<Star>("Star", s => s.gameObject.AddComponent<Animator>());
        // An untagged wheel does not collect the star.
        star.SendMessage("OnTriggerEnter2D", new GameObject("Wheel").AddComponent<CircleCollider2D>());
        Assert.Empty(Sounds());

        // A collider tagged Star collects it: coin_magic plays, the Dispeer flag is set and the
        // driver turns Happy.
        star.SendMessage("OnTriggerEnter2D", new GameObject("Collector") { tag = "Star" }.AddComponent<BoxCollider2D>());
        Assert.Equal(new[] { "coin_magic" }, Sounds());
        Assert.True(star.GetComponent<Animator>().GetBool("Dispeer"));
        Assert.Equal(DriverAnimation.DriverType.Happy, driver.Drivetype);
        StandIn.Run(0.6f);
        // Unity's overloaded == reports a destroyed object as null. The star still exists at 0.6 s
        // and is gone by 0.66 s.
        Assert.False(star == null);
        StandIn.Run(0.06f);
        Assert.True(star == null);
    }

    [Fact]
    public void Hose_MakesDistanceOverPrecisionHingedPointsFromAToB()
    {
        // The hose point prefab carries the Rigidbody2D and HingeJoint2D that every point copied
        // from it will have.
        GameObject point = StandIn.Prefab("HPoint");
        point.AddComponent<Rigidbody2D>();
        point.AddComponent<HingeJoint2D>();
        Rigidbody2D a = At("A", 1, 1).gameObject.AddComponent<Rigidbody2D>();
        Rigidbody2D b = At("B", 3, 1).gameObject.AddComponent<Rigidbody2D>();
        Hose hose = Make<Hose>("Hose", h =>
        {
            h.A = a.transform;
            h.B = b.transform;
            h.HPoint = point;
        });
        StandIn.Frame();
        Transform[] points = Enumerable.Range(0, hose.transform.childCount).Select(hose.transform.GetChild).ToArray();
        // A to B is 2 units, laid out as 10 points 0.2 apart. The first is at x = 1.2 and the last
        // sits exactly on B.
        Assert.Equal(10, points.Length);
        Assert.True(points[0].position == new Vector3(1.2f, 1, 0));
        Assert.True(points[9].position == b.transform.position);
        // The first point is hinged to A, and each later point is hinged to the one before it. The
        // last point has a second hinge, to B.
        Assert.Same(a, points[0].GetComponent<HingeJoint2D>().connectedBody);
        for (int i = 1; i < 10; i++)
            Assert.Same(points[i - 1].GetComponent<Rigidbody2D>(), points[i].GetComponent<HingeJoint2D>().connectedBody);
        Assert.Same(b, points[9].GetComponents<HingeJoint2D>()[1].connectedBody);
    }

    [Fact]
    public void Effects_WoodCrashesOnce_SeedsShowOnlyInView_WheelsTurnTogether()
    {
        WoodAudio wood = Make<WoodAudio>("Wood");
        // Two collisions give a single wood_crash.
        wood.SendMessage("OnCollisionEnter2D", new Collision2D());
        wood.SendMessage("OnCollisionEnter2D", new Collision2D());
        Assert.Equal(new[] { "wood_crash" }, Sounds());

        GameObject seeds = new GameObject("Seeds");
        SeedShow show = Make<SeedShow>("SeedPlot", s => s.Seeds = seeds);
        // The seeds are hidden while the plot is out of view and shown again when it comes into
        // view.
        show.SendMessage("OnBecameInvisible");
        Assert.False(seeds.activeSelf);
        show.SendMessage("OnBecameVisible");
        Assert.True(seeds.activeSelf);

        Transform driven = At("Wheel", 0);
        CloserLidiWheel wheel = Make<CloserLidiWheel>("CloserWheel", w => w.AnotherWhell = driven);
        driven.localEulerAngles = new Vector3(0, 0, 40);
        // After one frame the wheel's z angle matches the driven wheel's 40 degrees, to 2 decimal
        // places.
        StandIn.Frame();
        Assert.Equal(40, wheel.transform.localEulerAngles.z, 2);
    }
}
