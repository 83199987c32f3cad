/*
 * Drives the program the way a typed session would, through Program.Start and Program.Do, then
 * checks the scene's objects, components and PlayerPrefs by name. The constructor deletes the
 * prefs file before each Start, so every test begins on the main menu with an empty store.
 * Parallel runs are turned off because Engine, Time, Input, PlayerPrefs and Program keep static
 * state that all tests share. Timings are in frames, at 50 a second. Where the moment depends on
 * random spawns, RunUntil steps frames until a condition holds.
 */
using System;
using System.Collections.Generic;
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
        // File.Delete raises no error when the file is absent, as in the first test.
        File.Delete(prefs);
        Program.Start(prefs);
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Program.Do(command);
    }

    static void RunUntil(Func<bool> done)
    {
        // Gives up after 5000 frames, 100 s of frames, so a condition that never holds lets the
        // test fail on its asserts instead of hanging.
        for (int i = 0; i < 5000 && !done(); i++) Engine.Frame();
    }

    static GameObject Get(string name) => Program.Get(name);
    static string Text(string name) => Get(name).GetComponent<TMP_Text>().text;
    static bool Shown(string name) => Get(name).activeInHierarchy;
    static float Volume(string name) => Get(name).GetComponent<AudioSource>().volume;
    static float PlayerX => Get("Player").transform.position.x;
    static bool Exploded => !Get("Player").GetComponent<MeshRenderer>().enabled;
    /// <summary>
    /// Only active objects count, so the tagged templates under the inactive Prefabs holder are
    /// left out.
    /// </summary>
    static GameObject[] Live(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    static SpawnObstacle Spawner => Get("Spawner").GetComponent<SpawnObstacle>();

    [Fact]
    public void PlayLoadsTheGameAndExitQuits()
    {
        Play("click play");
        Assert.Equal("Scenes/Game", SceneManager.activeScene);
        // Starts over on the main menu, whose exit button is the one that quits.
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
        // Long steering leaves the player exactly on the bound, at 15 or -15.
        Assert.Equal(15, PlayerX);
        Play("left 5");
        Assert.Equal(-15, PlayerX);
    }

    [Fact]
    public void ScoreIsTimeTimesAHundredAndTheBarFills()
    {
        Play("click play", "wait 2");
        // wait 2 runs 100 frames, and a score of 200 shows 100 points per second.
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
        // After the crash, time runs at a quarter speed and the menu is not yet up. wait 2.1 is
        // 105 frames but only about 0.53 s of game time. After it, the score is unchanged, the
        // menu shows and time stops.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.False(Shown("GameOverMenu"));
        Play("wait 2.1");
        Assert.Equal(score, Text("Score"));
        Assert.True(Shown("GameOverMenu"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheHighScoreIsSavedAndKeptAcrossRestarts()
    {
        // The first run crashes within 5 seconds and sets the high score; Start then reopens the
        // prefs file, which shows that the score was saved.
        Play("click play", "wait 5");
        float first = Get("Player").GetComponent<KeepScore>().GetEndScore();
        Assert.Equal("High Score: " + first, Text("HighScore"));
        Program.Start(prefs);
        Assert.Equal(first, PlayerPrefs.GetFloat("HighScore"));
        Play("click play");
        // Moves the spawner from z 60 to z 30, so the second run crashes sooner and scores below
        // the first, which must leave the stored record as it was.
        Get("Spawner").transform.position = new Vector3(0, 0, 30);
        Play("wait 5");
        Assert.True(Get("Player").GetComponent<KeepScore>().GetEndScore() < first);
        Assert.Equal("High Score: " + first, Text("HighScore"));
        Assert.False(Shown("NewHighScore"));
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Play("click play", "wait 1", "esc");
        Assert.True(Shown("PauseMenu"));
        Assert.False(Shown("PopupText"));
        string score = Text("Score");
        // While paused the time scale is 0, so no fixed steps run and neither the score nor the
        // obstacle moves.
        var obstacle = Live("Obstacle")[0].transform.position;
        Play("wait 1");
        Assert.Equal(score, Text("Score"));
        Assert.Equal(obstacle, Live("Obstacle")[0].transform.position);
        Play("esc");
        Assert.Equal(1, Time.timeScale);
        // The second esc has already resumed the game; this pauses again to check the resume
        // button.
        Play("esc", "click resume");
        Assert.False(Shown("PauseMenu"));
        Assert.True(Shown("PopupText"));
    }

    [Fact]
    public void LeavingTheOptionsSavesThemAndReturnsToThePauseMenu()
    {
        Play("click play", "esc", "click options");
        Assert.False(Shown("PauseMenu"));
        Play("music 0.5", "score", "click back");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        // The toggle was loaded off from the default 0, so one score command turns it on and saves
        // 1.
        Assert.Equal(1, PlayerPrefs.GetInt("ScoreToggle"));
        Assert.True(Shown("PauseMenu"));
        Assert.False(Shown("OptionsMenu"));
        // Esc from the options menu saves the options just as back does.
        Play("click options", "sounds 0.3", "esc");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SoundsVolume"));
        Assert.True(Shown("PauseMenu"));
    }

    [Fact]
    public void SavedOptionsApplyWhenTheGameStartsAndDefaultsAreWritten()
    {
        Play("click play", "wait 0.1");
        // wait 0.1 is 5 frames, enough for the defaults to be written: both volumes at 1 and the
        // score hidden.
        Assert.Equal(new[] { 1f, 1, 0 }, new[] { PlayerPrefs.GetFloat("MusicVolume"), PlayerPrefs.GetFloat("SoundsVolume"), PlayerPrefs.GetInt("ScoreToggle") });
        Assert.False(Shown("Score"));
        // Set only in memory, which outlives the scene reload, so the restart picks them up
        // without a file write.
        PlayerPrefs.SetFloat("MusicVolume", 0.2f);
        PlayerPrefs.SetFloat("SoundsVolume", 0.7f);
        PlayerPrefs.SetInt("ScoreToggle", 1);
        Play("esc", "click restart", "wait 0.1");
        Assert.Equal(new[] { 0.2f, 0.7f, 0.7f }, new[] { "Soundtrack", "TrailSound", "ExplosionSound" }.Select(Volume));
        Assert.Equal(new[] { 0.2f, 0.7f }, new[] { "MusicSlider", "SoundsSlider" }.Select(n => Get(n).GetComponent<Slider>().value));
        Assert.True(Get("ScoreToggle").GetComponent<Toggle>().isOn);
        Assert.True(Shown("Score"));
    }

    [Fact]
    public void VolumeSlidersSetThePercentAndTheirSources()
    {
        Play("click play", "esc", "click options", "music 0.456", "sounds 0.2");
        // 0.456 shows as 46%, rounded to a whole percent.
        Assert.Equal("46%", Text("MusicPercent"));
        Assert.Equal(0.456f, Volume("Soundtrack"));
        Assert.Equal(new[] { 0.2f, 0.2f }, new[] { "TrailSound", "ExplosionSound" }.Select(Volume));
    }

    [Fact]
    public void TheScoreToggleShowsAndHidesTheScore()
    {
        Play("click play", "esc", "click options", "score");
        Assert.True(Shown("Score"));
        Play("score");
        Assert.False(Shown("Score"));
    }

    [Fact]
    public void SpaceOrTheButtonRestartsAfterACrashAndExitGoesToTheMainMenu()
    {
        Play("click play", "wait 1");
        var player = Get("Player");
        // Space before any crash changes nothing; the same Player object stays.
        Play("space");
        Assert.Same(player, Get("Player"));
        foreach (var restart in new[] { "space", "click restart" })
        {
            // After the crash, either restart builds a fresh scene. One frame later the score is
            // 2, and every obstacle still sits at the spawner's z of 60.
            Play("wait 5", restart, "wait 0.02");
            Assert.NotSame(player, player = Get("Player"));
            Assert.False(Exploded);
            Assert.Equal("2", Text("Score"));
            Assert.All(Live("Obstacle"), o => Assert.Equal(60, o.transform.position.z));
        }
        Play("esc", "click exit");
        Assert.Equal("Scenes/Menu", SceneManager.activeScene);
        Play("click play");
        Assert.Equal("Scenes/Game", SceneManager.activeScene);
    }

    [Fact]
    public void ObstaclesSpawnComeAtThePlayerAndGo()
    {
        Play("click play", "wait 0.02");
        var first = Assert.Single(Live("Obstacle"));
        Assert.Equal(60, first.transform.position.z);
        Play("right 1", "wait 1");
        Assert.InRange(first.GetComponent<Rigidbody>().velocity.magnitude, 25, 26);
        Play("wait 3");
        // Three seconds later the first obstacle has been removed and another has taken its place;
        // BigWall joins the normal list only later in the run.
        Assert.DoesNotContain(first, Engine.objects);
        Assert.Single(Live("Obstacle"));
        Assert.DoesNotContain(Get("BigWall"), Spawner.obstacles);
        Play("wait 45");
        Assert.Contains(Get("BigWall"), Spawner.obstacles);
    }

    [Fact]
    public void SpinningObstaclesTurnAboutZ()
    {
        Play("click play");
        // Replaces the spawn list so that only spinners come.
        Spawner.obstacles = new() { Get("Spinner") };
        Play("wait 1");
        var spinner = Live("Obstacle")[0].transform;
        // One second turns it 10 degrees; with direction 0 it stays put, so the turn rate follows
        // direction.
        Assert.Equal(10, spinner.rotation.eulerAngles.z, 0.01);
        spinner.GetComponent<ObstacleSpinning>().direction = 0;
        Play("wait 1");
        Assert.Equal(10, spinner.rotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void PowerUpsArePickedByWeight()
    {
        Play("click play");
        // The holder at x 1000 keeps the 1000 active wall copies far from anything they could hit,
        // and the fixed seed makes the draws repeatable. One frame later the clone names are
        // counted by kind.
        var holder = new GameObject("Holder");
        holder.transform.position = new Vector3(1000, 0, 0);
        for (int i = 0; i < 1000; i++) UnityEngine.Object.Instantiate(Get("Wall"), holder.transform);
        UnityEngine.Random.InitState(1);
        Engine.Frame();
        var picks = Engine.objects.GroupBy(o => o.name).ToDictionary(g => g.Key, g => g.Count());
        Assert.InRange(picks["NoPowerUp(Clone)"], 820, 900);
        for (int i = 1; i < 8; i++) Assert.InRange(picks["PowerUp" + i + "(Clone)"], 5, 40);
    }

    [Fact]
    public void TouchingAPowerUpDestroysAndLogsItAndEndsNoRun()
    {
        Play("click play");
        Spawner.obstacles = new() { Get("Wall") };
        // With slot 0 replaced, every slot holds a tagged power-up, so the spawned wall always
        // brings one.
        Get("Wall").GetComponent<PowerUpSpawner>().powerUps[0] = Get("PowerUp3");
        Play("wait 0.02");
        var powerUp = Assert.Single(Live("PowerUp"));
        var log = new StringWriter();
        var console = Console.Out;
        // Debug.Log writes to the console, so the output is captured here and the console is
        // restored afterwards.
        Console.SetOut(log);
        Play("right 1", "wait 3");
        Console.SetOut(console);
        Assert.DoesNotContain(powerUp, Engine.objects);
        Assert.Contains(powerUp.name, log.ToString());
        Assert.False(Exploded);
    }

    [Fact]
    public void TheCameraRollsOnceTheScorePassesTurnStartScore()
    {
        // Holding right keeps the player at x 15, clear of every obstacle box, so the run lasts;
        // at 48.9 s the camera has not rolled yet.
        Play("click play", "right 1", "wait 48.9");
        var camera = Get("Camera").transform;
        Assert.Equal(0, camera.rotation.eulerAngles.z);
        Play("wait 1.1");
        float angle = camera.rotation.eulerAngles.z;
        Assert.InRange(angle, 9, 11);
        Play("wait 1");
        // From then on it rolls a further 10 degrees per second.
        Assert.Equal(angle + 10, camera.rotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void APhraseShowsThirtyToSixtySecondsInForTenSeconds()
    {
        Play("click play", "right 1");
        RunUntil(() => Text("LeftText") + Text("RightText") != "");
        // The phrase appears between 30 and 60 s after load, with 0.02 s allowed for one frame,
        // and on one side only.
        Assert.InRange(Time.timeSinceLevelLoad, 30, 60.02f);
        Assert.Contains("", new[] { Text("LeftText"), Text("RightText") });
        Play("wait 10.1");
        Assert.Equal("", Text("LeftText") + Text("RightText"));
    }

    [Fact]
    public void ANewRecordKeepsItsTextWithTheGameOverMenu()
    {
        Play("click play", "wait 5");
        // With an empty store, the first crash always sets a record.
        Assert.True(Shown("NewHighScore"));
        Assert.Equal("High Score: " + PlayerPrefs.GetFloat("HighScore"), Text("HighScore"));
    }

    [Fact]
    public void OptionsFromTheGameOverMenuShowAloneAndGoBackToIt()
    {
        // Space does not restart while the options menu, opened from the game-over menu, is open;
        // esc returns to the game-over menu.
        Play("click play", "wait 5", "click options", "space");
        Assert.True(Shown("OptionsMenu"));
        Assert.False(Shown("GameOverMenu"));
        Assert.True(Exploded);
        Play("esc");
        Assert.True(Shown("GameOverMenu"));
        Assert.False(Shown("OptionsMenu"));
    }

    [Fact]
    public void TheOscillatingObstacleSwingsBetweenMinAndMax()
    {
        Play("click play");
        Spawner.obstacles = new() { Get("Swinger") };
        var xs = new List<float>();
        // Each right 0.02 is a single frame, so xs holds the swinger's x frame by frame over 2.8
        // s, long enough to reach both ends.
        for (int i = 0; i < 140; i++)
        {
            Play("right 0.02");
            xs.Add(Live("Obstacle")[0].transform.position.x);
        }
        int turn = xs.IndexOf(xs.Max());
        Assert.InRange(xs.Max(), 4, 4.1f);
        Assert.InRange(xs.Min(), -4.1f, -4);
        Assert.True(turn > 0 && turn < xs.IndexOf(xs.Min()));
        // The first step of 0.1 is the speed of 5 times one 0.02 s frame. The maximum comes before
        // the minimum, so the swing sets off toward max.
        Assert.Equal(0.1f, xs[1] - xs[0], 0.001);
    }
}
