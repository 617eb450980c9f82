// The host's part of a start: Unity would load the first scene, the logo. This builds the logo
// scene's objects as the scene holds them, runs the engine stand-in's loop and prints what the game
// does, until the title scene has loaded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        // This stays null until SceneManager reports a loaded scene. The loop below ends on the
        // first such report, or once game time reaches 30 s.
        string loaded = null;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);

        var newLogo = new GameObject("NewLogo");
        newLogo.transform.localPosition = new Vector3(0, 2, 0);
        newLogo.AddComponent<SpriteRenderer>();
        var oldLogo = new GameObject("OldLogo");
        oldLogo.AddComponent<SpriteRenderer>();
        oldLogo.SetActive(false);

        var logo = new GameObject("LogoControl");
        // The object is kept inactive while NewLogo and OldLogo are assigned and switched on only
        // afterwards, so the component does not start without them.
        logo.SetActive(false);
        logo.AddComponent<BoxCollider2D>();
        LogoControl control = logo.AddComponent<LogoControl>();
        control.NewLogo = newLogo;
        control.OldLogo = oldLogo;
        logo.SetActive(true);
        Console.WriteLine("scene logo: LogoControl starts");

        // HashSet.Add returns false for a source already seen. A source that MgrAudio hands back
        // again while its clip still plays is therefore printed only once.
        var heard = new HashSet<AudioSource>();
        bool fading = false, logoShown = false;
        while (loaded == null && Time.time < 30)
        {
            // This is read before the frame runs, so each event is stamped with the time at which
            // its frame began.
            float now = Time.time;
            StandIn.Frame();
            GameObject app = GameObject.Find("App");
            if (app != null)
                foreach (AudioSource source in app.GetComponents<AudioSource>())
                    if (heard.Add(source))
                        Console.WriteLine($"{now,5:F2} s  sound {source.clip.name}");
            // logoShown and fading latch, so each event prints once even though its condition
            // stays true on later frames. The FadeScene object, for one, is kept across loads.
            if (!logoShown && oldLogo.activeSelf)
            {
                logoShown = true;
                Console.WriteLine($"{now,5:F2} s  OldLogo shown, NewLogo at {newLogo.transform.localPosition}");
            }
            GameObject fade = GameObject.Find("FadeScene");
            if (!fading && fade != null)
            {
                fading = true;
                Console.WriteLine($"{now,5:F2} s  load of the next scene asked for: the screen fades out");
            }
        }
        // One deltaTime (0.02 s) is taken off Time.time. This matches now, which the loop reads
        // before running the frame in which the load happens.
        Console.WriteLine($"{Time.time - Time.deltaTime,5:F2} s  scene loaded: {loaded}");
    }
}
