using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program on an empty PlayerPrefs store and plays typed commands.</summary>
public class GameTests
{
    static readonly string prefs = Path.Combine(AppContext.BaseDirectory, "test-prefs.txt");

    public GameTests()
    {
        File.Delete(prefs);
        Program.Start(prefs);
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Program.Do(command);
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++) Engine.Frame();
    }

    static GameObject Get(string name) => Program.Get(name);
    static string Text(string name) => Get(name).GetComponent<TMP_Text>().text;
    static bool Shown(string name) => Get(name).activeInHierarchy;
    static float Volume(string name) => Get(name).GetComponent<AudioSource>().volume;
    static float PlayerX => Get("Player").transform.position.x;
    static bool Exploded => !Get("Player").GetComponent<MeshRenderer>().enabled;
    static GameObject[] Live(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    static SpawnObstacle Spawner => Get("Spawner").GetComponent<SpawnObstacle>();

    [Fact]
    public void PlayLoadsTheGameAndExitQuits()
    {
        Play("click play");
        Assert.Equal("Scenes/Game", SceneManager.activeScene);
        Program.Start(prefs);
        Play("click exit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SteeringMovesThePlayerWithinTheBounds()
    {
        Play("click play", "right 0.2");
        Assert.InRange(PlayerX, 0.1f, 5);
        Play("right 2");
        Assert.Equal(15, PlayerX);
        Play("left 5");
        Assert.Equal(-15, PlayerX);
    }

    [Fact]
    public void ScoreIsTimeTimesAHundredAndTheBarFills()
    {
        Play("click play", "wait 2");
        Assert.Equal("200", Text("Score"));
        Assert.InRange(Get("ProgressBar").GetComponent<Slider>().value, 0.1f, 0.2f);
    }

    [Fact]
    public void AnObstacleReachingThePlayerEndsTheRun()
    {
        Play("click play");
        RunUntil(() => Exploded);
        string score = Text("Score");
        Assert.False(Get("Soundtrack").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.25f, Time.timeScale);
        Assert.False(Shown("GameOverMenu"));
        Play("wait 2.1");
        Assert.Equal(score, Text("Score"));
        Assert.True(Shown("GameOverMenu"));
        Assert.Equal(0, Time.timeScale);
    }
}
