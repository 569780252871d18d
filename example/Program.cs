// The start: does the host's part, building the objects that the game's scene would hold and
// running frames of the stand-in engine from typed input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Build fills in the fields a scene would set, and Main then drives the engine from typed lines
/// until the scene named RealIntro is loaded or input ends.
/// </summary>
public static class Program
{
    /// <summary>Loads an empty scene and builds the game's objects in it, set as the scene's inspector would.</summary>
    public static (GameManager game, Player player) Build()
    {
        SceneManager.LoadScene("Game");
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.lights = new GameObject[4];
        for (int n = 0; n < 4; n++)
        {
            // A (-5, -5), B (5, -5), C (-5, 5), D (5, 5)
            var light = new GameObject("ABCD"[n].ToString());
            // Even n puts the light at x = -5 and odd n at x = 5, while n below 2 puts it at z =
            // -5; for example, n = 2 gives (-5, 5).
            light.transform.position = new Vector3(n % 2 == 0 ? -5 : 5, 0, n < 2 ? -5 : 5);
            light.AddComponent<Light>();
            var controller = light.AddComponent<LightController>();
            controller.InitialLightIntensity = 1;
            controller.MaxLightIntensity = 3;
            // The current intensity is non-public, so it is set through reflection to start at the
            // initial value of 1.
            Set(controller, "currentLightIntensity", controller.InitialLightIntensity);
            var area = new GameObject("Area " + light.name);
            area.transform.parent = light.transform;
            // The area is placed at the light, so its trigger sphere of radius 2 is centred on the
            // light.
            area.transform.position = light.transform.position;
            var collider = area.AddComponent<SphereCollider>();
            collider.isTrigger = true;
            collider.radius = 2;
            controller.thisArea = area.AddComponent<FixLightArea>();
            controller.thisArea.hitsToFix = 3;
            // FixLightArea writes isFixed on this controller once enough hits land, so this link
            // must be set before any frame runs.
            controller.thisArea.lightController = controller;
            game.lights[n] = light;
        }
        game.lightA = game.lights[0];
        game.lightB = game.lights[1];
        game.lightC = game.lights[2];
        game.lightD = game.lights[3];
        // The sources come in the order Intro, Peace and Death, at indexes 0 to 2.
        game.audioList = new[] { "Intro", "Peace", "Death" }.Select(s => new GameObject(s + " sound").AddComponent<AudioSource>()).ToArray();
        game.ambientPeace = new Color(0.5f, 0.5f, 0.5f);
        game.ambientPreWave = new Color(0.25f, 0.25f, 0.5f);
        game.timeBetweenWaves = 3;
        game.timePrewave = 2;
        game.waveTime = 10;
        game.timePostWave = 2;
        game.TimeToRestart = 3;

        var body = new GameObject("Player");
        body.AddComponent<CharacterController>();
        body.AddComponent<AudioSource>();
        var player = body.AddComponent<Player>();
        Set(player, "speed", 2f);
        player.UIButtonA = new GameObject("UIButtonA");
        return (game, player);
    }

    /// <summary>
    /// GetField returns null for a misspelled or public field name, so SetValue then throws a
    /// NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Each line: the keys held (w a s d, j for Jump, x for the player's death) and how many frames of 0.1 s.</summary>
    public static void Main()
    {
        var (game, player) = Build();
        string line;
        while (SceneManager.loadedScene != "RealIntro" && (line = Console.ReadLine()) != null)
        {
            var parts = line.Split(' ');
            // An x anywhere in the keys forces Death before any frame of the line runs.
            if (parts[0].Contains('x'))
                game.SetCurrentState(GameManager.GameState.Death);
            // The frame count defaults to 1, and a count that isn't a number makes int.Parse
            // throw.
            int frames = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            for (int f = 0; f < frames && SceneManager.loadedScene != "RealIntro"; f++)
                Engine.Step(0.1f, f == 0 ? parts[0] : parts[0].Replace("j", ""));
            var at = player.transform.position;
            // The hits field stays empty until the player has entered some area, because
            // player.area is null until then.
            Console.WriteLine($"{Time.time:0.0}s {game.currentState} wave {game.currentWave} lights on [{string.Join(" ", game.lights.Where(l => l.activeSelf).Select(l => l.name))}]" +
                $" player ({at.x:0.0}, {at.z:0.0}) UIButtonA {(player.UIButtonA.activeSelf ? "shown" : "hidden")} hits {player.area?.currentHits}");
        }
    }
}
