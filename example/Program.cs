// The host's part, in place of the Unity player: builds the Menu and Game scenes in code as the
// scene files would hold them (blank placeholders for art), feeds typed keys and button clicks,
// runs the frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the host's one piece of state, the clickable buttons. Start registers both scene builders
/// and runs the first frame, Do turns a typed command into input and frames, and Screen reads the
/// outcome back from the scene's objects.
/// </summary>
public static class Program
{
    /// <summary>
    /// One entry per button: the menu object it sits on, the word typed after click, and the
    /// handler. Each scene builder clears and refills the list, so it only names buttons of the
    /// loaded scene. Names such as restart or exit repeat across menus, and Do tells them apart by
    /// which menu is shown.
    /// </summary>
    static readonly List<(GameObject menu, string name, Action click)> buttons = new List<(GameObject, string, Action)>();

    public static void Main()
    {
        // Keeps the numbers that Screen interpolates independent of the machine's locale, so 0.5
        // never prints as 0,5.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Console.WriteLine(Screen());
        // Stops at end of input or once a command has called Application.Quit. The quitting flag
        // is tested before reading, so no further line is read after exit.
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Do(line));
        }
    }

    /// <summary>Starts the program on the main menu, with the PlayerPrefs saved in prefsFile.</summary>
    public static void Start(string prefsFile)
    {
        // Reset so that a Start after exit runs again; the tests restart this way.
        Application.quitting = false;
        // Frame still sends Start, FixedUpdate and Update to the present objects before it loads
        // the pending scene, so the old scene's objects are dropped first and none of their
        // scripts run again.
        Engine.objects.Clear();
        PlayerPrefs.Open(prefsFile);
        SceneManager.scenes["Scenes/Menu"] = BuildMenu;
        SceneManager.scenes["Scenes/Game"] = BuildGame;
        // LoadScene only marks the scene pending. The Frame call below builds the menu at its end
        // and sends Awake, so the menu exists when Start returns.
        SceneManager.LoadScene("Scenes/Menu");
        Engine.Frame();
    }

    /// <summary>
    /// Returns the first object with exactly that name in creation order, or null. Clones get
    /// (Clone) appended to their name, so a name such as Wall finds the template, not a spawned
    /// copy.
    /// </summary>
    public static GameObject Get(string name) => Engine.objects.Find(o => o.name == name);

    /// <summary>Runs one typed command and returns what the screen shows after it.</summary>
    public static string Do(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm; a blank line leaves command null
        // and falls through to the help text.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault(), arg = words.Skip(1).FirstOrDefault(), note = null;
        // A missing or unreadable argument leaves number at 0, so wait alone runs one frame and
        // music alone sets the volume to 0.
        float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        switch (command)
        {
            case "left":
            case "right":
                // The axis is held for every frame of the run and released afterwards; for
                // example, right 0.2 steers for 10 frames.
                Input.horizontal = command == "left" ? -1 : 1;
                Run(number);
                Input.horizontal = 0;
                break;
            case "wait":
                Run(number);
                break;
            case "esc":
            case "space":
                // Press only queues the key. Input.NextFrame, at the start of the next frame,
                // makes it the key that GetKeyDown reports, so exactly one frame is run to deliver
                // it.
                Input.Press(command == "esc" ? KeyCode.Escape : KeyCode.Space);
                Run(0);
                break;
            case "click":
                // Find on a list of tuples gives the default tuple when nothing matches, and its
                // null click is the not-found test below. Only buttons on a menu that is active in
                // the hierarchy count, so click restart picks the pause or the game-over button,
                // whichever is open.
                var button = buttons.Find(b => b.name == arg && b.menu.activeInHierarchy);
                if (button.click == null)
                {
                    note = $"no {arg} button on screen";
                    break;
                }
                button.click();
                Run(0);
                break;
            case "music":
            case "sounds":
            case "score":
                // The != true form also covers a null result, as on the main menu, where no
                // OptionsMenu exists.
                if (Get("OptionsMenu")?.activeInHierarchy != true)
                {
                    note = "the options menu is not open";
                }
                else if (command == "score")
                {
                    var toggle = Get("ScoreToggle").GetComponent<Toggle>();
                    // Setting isOn fires onValueChanged, which BuildGame wires to
                    // KeepScore.SetScoreState. No frame runs, so Screen reads the change straight
                    // back.
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    // The slider clamps to 0..1 and fires the VolumeScaler only when the clamped
                    // value differs. For example, music 7 sets 1, and a second music 7 does
                    // nothing.
                    Get(command == "music" ? "MusicSlider" : "SoundsSlider").GetComponent<Slider>().value = number;
                }
                break;
            default:
                note = "commands: left S, right S, wait S, esc, space, click NAME, music V, sounds V, score";
                break;
        }
        return (note == null ? "" : note + "\n") + Screen();
    }

    static void Run(float seconds)
    {
        // Runs 50 frames per second of real time, rounded, with at least one. 0.2 s gives 10
        // frames, and 0.01 s rounds to 0 but still runs 1. With the time scale at 0 these frames
        // still run, but game time stands still.
        for (int i = Math.Max(1, (int)Math.Round(seconds * 50)); i > 0; i--) Engine.Frame();
    }

    public static string Screen()
    {
        // Leaves out inactive objects and everything under an inactive parent, which hides the
        // prefab templates and closed menus.
        var shown = Engine.objects.Where(o => o.activeInHierarchy).ToList();
        var texts = shown.Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null && t.text != "");
        var player = shown.Find(o => o.name == "Player");
        // Lists each shown object with the tag as its world position and its turn about z, in
        // whole degrees.
        string Places(string tag) => string.Join(" ", shown.Where(o => o.tag == tag).Select(o => $"{o.transform.position} {o.transform.rotation.eulerAngles.z:0}°"));
        // Menus are the shown objects whose name ends in Menu, MainMenu included. The player lines
        // appear only where a Player exists, which is the game scene, and a disabled MeshRenderer
        // is reported as an explosion instead of a position.
        return $"scene {SceneManager.activeScene}, time scale {Time.timeScale}, menus: {string.Join(", ", shown.Where(o => o.name.EndsWith("Menu")).Select(o => o.name))}\n"
            + $"texts: {string.Join(" | ", texts.Select(t => t.gameObject.name + " " + t.text))}"
            + (player == null ? "" : (player.GetComponent<MeshRenderer>().enabled ? $"\nplayer x {player.transform.position.x:0.00}" : "\nplayer exploded") + $", camera roll {Get("Camera").transform.rotation.eulerAngles.z:0.0}°"
                + $"\nobstacles: {Places("Obstacle")}\npower-ups: {Places("PowerUp")}");
    }

    /// <summary>
    /// x and z are local to the parent, and y is always 0. Making an object inactive also takes its
    /// children out of activeInHierarchy, and so out of the engine's messages and collisions.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float z = 0, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = new Vector3(x, 0, z);
        obj.SetActive(active);
        return obj;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active: active).AddComponent<T>();

    static void Buttons(GameObject menu, params (string name, Action click)[] list)
    {
        foreach (var (name, click) in list) buttons.Add((menu, name, click));
    }

    static void BuildMenu()
    {
        // Load has already emptied the object list; clearing the buttons keeps them in step with
        // it.
        buttons.Clear();
        var menu = Make<MainMenuManager>("MainMenu");
        Buttons(menu.gameObject, ("play", menu.PlayGame), ("exit", menu.ExitGame));
    }

    static void BuildGame()
    {
        buttons.Clear();

        // Prefabs: templates kept out of play under an inactive holder.
        var prefabs = Make("Prefabs", active: false);
        // Slot 0 of the power-up list is an untagged object with no added components. Slots 1 to 7
        // carry the PowerUp tag, a box and PickUpPowerUp.
        var powerUps = new List<GameObject> { Make("NoPowerUp", prefabs) };
        for (int i = 1; i < 8; i++)
        {
            // Placed 15 units along x from its holder; Instantiate keeps this local offset under
            // the clone's new parent.
            var powerUp = Make("PowerUp" + i, prefabs, x: 15);
            powerUp.tag = "PowerUp";
            powerUp.AddComponent<PickUpPowerUp>();
            powerUp.AddComponent<BoxCollider>();
            powerUps.Add(powerUp);
        }
        // Each obstacle gets a Rigidbody, which the engine needs on at least one side for a
        // collision to count, and a box that is width wide, 2 high and 1 deep.
        GameObject Obstacle(string name, float width)
        {
            var obstacle = Make(name, prefabs);
            obstacle.tag = "Obstacle";
            obstacle.AddComponent<Rigidbody>();
            obstacle.AddComponent<BoxCollider>().size = new Vector3(width, 2, 1);
            obstacle.AddComponent<ObstacleMovement>();
            return obstacle;
        }
        var wall = Obstacle("Wall", 8);
        wall.AddComponent<PowerUpSpawner>().powerUps = powerUps;
        var spinner = Obstacle("Spinner", 8);
        spinner.AddComponent<ObstacleSpinning>().direction = 1;
        var swinger = Obstacle("Swinger", 10);
        var swing = swinger.AddComponent<ObstacleOscillation>();
        swing.min = -4;
        swing.max = 4;
        swing.speed = 5;
        var spawner = Make("Spawner", z: 60).AddComponent<SpawnObstacle>();
        spawner.obstacles = new List<GameObject> { wall, spinner, swinger };
        spawner.hardObstacles = new List<GameObject> { Obstacle("BigWall", 20) };

        // Sounds and particles; the soundtrack and the trail play on awake.
        var soundtrack = Make<AudioSource>("Soundtrack");
        var trailSound = Make<AudioSource>("TrailSound");
        var explosionSound = Make<AudioSource>("ExplosionSound");
        var trail = Make<ParticleSystem>("Trail");
        // Started here by hand, as nothing else starts them when the scene loads.
        soundtrack.Play();
        trailSound.Play();
        trail.Play();

        var score = Make<TMP_Text>("Score");
        var player = Make("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<MeshRenderer>();
        var keepScore = player.AddComponent<KeepScore>();
        keepScore.scoreText = score;
        keepScore.progressBar = Make<Slider>("ProgressBar");
        var movement = player.AddComponent<PlayerMovement>();
        player.AddComponent<PowerUpManager>();
        // The camera is a child of the player, so its position follows the player's; tf is pointed
        // at the camera's own transform.
        var camera = Make<RotateCamera>("Camera", player);
        camera.tf = camera.transform;
        movement.explodingPieces = Make("ExplodingPieces", player, active: false);
        movement.trailParticles = trail;
        movement.explosionParticles = Make<ParticleSystem>("Explosion");
        movement.soundtrack = soundtrack;
        movement.trailEffect = trailSound;
        movement.explosion = explosionSound;

        var manager = Make("GameManager");
        movement.GameManager = manager;
        var menus = manager.AddComponent<MenuManager>();
        menus.gameOverMenu = Make("GameOverMenu", active: false);
        var highScore = menus.gameOverMenu.AddComponent<LoadHighScore>();
        highScore.Player = player;
        highScore.highScoreText = Make<TMP_Text>("HighScore", menus.gameOverMenu);
        // Starts hidden with its text already set, so only activating it shows the message.
        highScore.newHighScoreText = Make<TMP_Text>("NewHighScore", menus.gameOverMenu, active: false);
        highScore.newHighScoreText.text = "New High Score!";
        menus.pauseMenu = Make("PauseMenu", active: false);
        menus.optionsMenu = Make("OptionsMenu", active: false);
        var save = menus.optionsMenu.AddComponent<SaveOptions>();
        // The value is set to 1 before onValueChanged is wired, so building calls no VolumeScaler;
        // the percent text is set by hand to match.
        Slider Volume(string name, params AudioSource[] sources)
        {
            var slider = Make<Slider>(name + "Slider", menus.optionsMenu);
            slider.value = 1;
            var scaler = slider.gameObject.AddComponent<VolumeScaler>();
            scaler.slider = slider;
            scaler.sources = sources.ToList();
            scaler.percentText = Make<TMP_Text>(name + "Percent", menus.optionsMenu);
            scaler.percentText.text = "100%";
            slider.onValueChanged = scaler.OnValueChanged;
            return slider;
        }
        save.musicSlider = Volume("Music", soundtrack);
        save.soundsSlider = Volume("Sounds", trailSound, explosionSound);
        save.scoreToggle = Make<Toggle>("ScoreToggle", menus.optionsMenu);
        // Switched on before onValueChanged is wired, so SetScoreState is not called during the
        // build.
        save.scoreToggle.isOn = true;
        save.scoreToggle.onValueChanged = keepScore.SetScoreState;
        // LoadOptions gets the same sliders and toggle as SaveOptions, so the controls that save
        // the options also show the loaded values.
        var options = manager.AddComponent<LoadOptions>();
        options.scoreText = score;
        options.soundtrack = soundtrack;
        options.sources = new List<AudioSource> { trailSound, explosionSound };
        options.musicSlider = save.musicSlider;
        options.soundsSlider = save.soundsSlider;
        options.scoreToggle = save.scoreToggle;

        menus.popupText = Make("PopupText");
        var phrases = menus.popupText.AddComponent<SpawnText>();
        phrases.leftText = Make<TMP_Text>("LeftText", menus.popupText);
        phrases.rightText = Make<TMP_Text>("RightText", menus.popupText);

        // restart, options and exit each appear on two menus; Do clicks the one on the menu that
        // is open.
        Buttons(menus.pauseMenu, ("resume", menus.ResumeGame), ("options", menus.OptionsMenu), ("restart", menus.RestartGame), ("exit", menus.ExitGame));
        Buttons(menus.gameOverMenu, ("restart", menus.RestartGame), ("options", menus.OptionsMenu), ("exit", menus.ExitGame));
        Buttons(menus.optionsMenu, ("back", menus.BackToPauseMenu));
    }
}
