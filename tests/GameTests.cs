/*
 * xUnit tests that build the game with Program.Build and drive it through Engine.Step, one tenth
 * of a second per frame, with held keys as input. They then check the GameManager's states, the
 * lights and their repair areas, player movement, scene loads and sounds. Run and Into are the
 * shared stepping helpers, and FirstLitLight combines them to reach the first wave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = GameManager.GameState;

// One class: the stand-in engine is static, so these tests must not run in parallel.
public class GameTests
{
    /// <summary>
    /// Each frame is 0.1 s of game time with the same keys held, so Run(10, "d") is one second of
    /// holding d.
    /// </summary>
    static void Run(int frames, string keys = "")
    {
        for (int f = 0; f < frames; f++)
            Engine.Step(0.1f, keys);
    }

    // Steps into the first frame of the next state that fits.
    static void Into(GameManager game, State state)
    {
        // After 300 frames (30 s of game time) the assert fails the test, so a state that never
        // comes cannot hang it.
        for (int f = 0; game.currentState != state; f++)
        {
            Assert.True(f < 300);
            Run(1);
        }
        Run(1);
    }

    static GameObject FirstLitLight(GameManager game)
    {
        Into(game, State.Wave);
        // Single fails unless exactly one light is active in the first wave.
        return game.lights.Single(l => l.activeSelf);
    }

    [Fact]
    public void RoundCycle()
    {
        var (game, _) = Program.Build();
        var states = new List<State> { State.Peace };
        Run(20);
        Assert.Equal(game.ambientPeace, RenderSettings.ambientLight);
        // Only changes are recorded, so the list gives the order of states over these 16 seconds
        // whatever each one lasts.
        for (int f = 0; f < 160; f++)
        {
            Run(1);
            if (game.currentState != states.Last())
                states.Add(game.currentState);
        }
        Assert.Equal(new[] { State.Peace, State.Prewave, State.Wave, State.PostWave, State.Peace }, states);
        Assert.Equal(2, game.currentWave);
    }

    [Fact]
    public void WaveStartLightsDistinctLightsAndClearsHits()
    {
        var (game, _) = Program.Build();
        foreach (var light in game.lights)
            light.GetComponentInChildren<FixLightArea>().currentHits = 5;
        Assert.Equal(0, FirstLitLight(game).GetComponentInChildren<FixLightArea>().currentHits);

        // Later waves light one more distinct light each, up to all four.
        for (int wave = 2; wave <= 8; wave++)
        {
            Into(game, State.PostWave);
            Into(game, State.Wave);
            int lit = 0;
            // Steps through the whole wave and keeps the most lights lit at once in any of its
            // frames.
            for (; game.currentState == State.Wave; Run(1))
                lit = Math.Max(lit, game.lights.Count(l => l.activeSelf));
            // Wave 2 expects 2 lit, wave 3 expects 3, and waves 4 to 8 expect all 4.
            Assert.Equal(Math.Min(wave, 4), lit);
        }
    }

    [Fact]
    public void LitLightFlickersClimbsAndIsResetAfterTheWave()
    {
        var (game, _) = Program.Build();
        var controller = FirstLitLight(game).GetComponent<LightController>();
        var light = controller.GetComponent<Light>();
        var seen = new HashSet<bool>();
        for (int f = 1; f <= 40; f++)
        {
            Run(1);
            // Both values in the set show that the light went off and on within these four
            // seconds.
            seen.Add(light.enabled);
            // 1 a second, over the activation frame and ten more
            if (f == 10)
                Assert.Equal(controller.InitialLightIntensity + 1.1f, light.intensity, 3);
        }
        Assert.Equal(2, seen.Count);
        // The top may be passed by at most one frame's climb: 1 a second times 0.1 s.
        Assert.InRange(light.intensity, controller.MaxLightIntensity, controller.MaxLightIntensity + 0.1f);
        Assert.True(controller.timeOn < controller.initialTimeOn);

        Into(game, State.PostWave);
        // The current intensity is private, so it is read by reflection.
        var field = typeof(LightController).GetField("currentLightIntensity", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(controller.InitialLightIntensity, field.GetValue(controller));
        Assert.Equal(controller.initialTimeOn, controller.timeOn);
        Assert.Equal(controller.initialTimeOff, controller.timeOff);
    }

    [Fact]
    public void JumpsInsideTheLitAreaFixTheLight()
    {
        var (game, player) = Program.Build();
        var lit = FirstLitLight(game);
        var area = lit.GetComponentInChildren<FixLightArea>();
        // The player is still outside the area, so this Jump must add no hit.
        Run(1, "j");
        Assert.Equal(0, area.currentHits);

        // Axes are negated: a and s walk towards +X and +Z.
        bool east = lit.transform.position.x > 0, north = lit.transform.position.z > 0;
        string towards = (east ? "a" : "d") + (north ? "s" : "w"), away = (east ? "d" : "a") + (north ? "w" : "s");
        // Two seconds of walking towards the lit light, which brings the player into its area and
        // shows the button.
        Run(20, towards);
        Assert.True(player.UIButtonA.activeSelf);
        Run(5, away);
        Assert.False(player.UIButtonA.activeSelf);
        Run(5, towards);
        // Each frame holds j, and the stub's GetButtonDown is true in every such frame, so each
        // frame adds one hit.
        for (int hit = 1; hit <= area.hitsToFix; hit++)
        {
            Run(1, "j");
            Assert.Equal(hit, area.currentHits);
        }
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        // Three idle frames let the fixed light switch itself and its area off and clear the
        // button.
        Run(3);
        Assert.False(lit.activeSelf);
        Assert.False(player.UIButtonA.activeSelf);
    }

    [Fact]
    public void AxesMoveThePlayerMirroredAtItsSpeed()
    {
        var (_, player) = Program.Build();
        // Ten frames of d move x by -2, which is 2 units a second, with d towards -X. Five frames
        // of w then give -1 on z.
        Run(10, "d");
        Run(5, "w");
        Assert.Equal(-2f, player.transform.position.x, 3);
        Assert.Equal(-1f, player.transform.position.z, 3);
    }

    [Fact]
    public void DeathLoadsTheIntroSceneOnceTimeToRestartRunsOut()
    {
        var (game, _) = Program.Build();
        Run(1);
        game.SetCurrentState(State.Death);
        // At 2.5 s after death the last load is Game. By 3.5 s it is RealIntro, so the restart
        // time runs out in between.
        Run(25);
        Assert.Equal("Game", SceneManager.loadedScene);
        Run(10);
        Assert.Equal("RealIntro", SceneManager.loadedScene);
    }

    [Fact]
    public void EachSoundStartsOnce()
    {
        var output = new StringWriter();
        // AudioSource.Play in the stub writes "name: Play" to the console, so capturing it counts
        // how often each sound starts.
        Console.SetOut(output);
        var (game, _) = Program.Build();
        Into(game, State.Prewave);
        game.SetCurrentState(State.Death);
        Run(10);
        foreach (var source in new[] { "Intro", "Peace", "Death" })
            Assert.Single(output.ToString().Split('\n'), source + " sound: Play");
    }
}
