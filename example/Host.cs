/*
 * Stands in for the Unity editor's scenes and input for the game's scripts. Load points the
 * engine's scene loader at Build, which creates each object and sets its inspector values by hand,
 * so any level load the scripts ask for later is rebuilt the same way. Run turns one typed line
 * into a wait, a key, a trigger contact or a sent message, then advances a frame. Screen reads the
 * objects back by name into one line of name=value fields. The names given in Build must match the
 * ones that Run, Screen and the scripts look up with GameObject.Find.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: builds the scenes as the Unity scenes would
/// (objects, components, inspector values; art and sound are blank placeholders), runs frames and
/// turns typed lines into keys, clicks, trigger contacts and animation events.
/// </summary>
public static class Host
{
    /// <summary>
    /// Each frame is 0.02 s before Time.timeScale is applied, so "wait 1" runs 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Load(string scene)
    {
        // The loader is set before loading, so a later Application.LoadLevel from a script also
        // builds through Build.
        Engine.sceneLoader = Build;
        Engine.LoadScene(scene);
    }

    // "MainMenu" holds none of this project's scripts: it loads empty.
    private static void Build(string scene)
    {
        if (scene == "MainMenu") return;

        // WorldBuilder is added ahead of GameController, so its Awake, which records the player's
        // start position, runs first. No Awake runs until the next Engine.Frame, after every
        // object below exists, which is why the scripts' Find calls succeed.
        var controller = new GameObject("GameController");
        controller.AddComponent<WorldBuilder>();
        var gameController = controller.AddComponent<GameController>();
        gameController.distanceRun = 100f;
        // With distanceRun 100 the bosses stand 50 and 100 units from the start; at speedRun 5 the
        // first is reached after 10 s of running.
        gameController.bossPositions = new[] { 0.5f, 1f };
        var foundBoss = controller.AddComponent<FoundBoss>();
        // The third hit on a boss starts the fatality, and the boss dies 2 s later.
        foundBoss.hitsToKillBoss = 3;
        foundBoss.fatalityTime = 2f;

        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var cameraShake = camera.AddComponent<CameraShake>();
        cameraShake.shakeTime = 0.3f;
        cameraShake.shakeAmount = 0.2f;

        new GameObject("LeaderboardObject").AddComponent<LeaderboardEngine>().leaderboardIds = new[] { "runner.highscores" };

        var playerObject = new GameObject("PlayerObject");
        var player = playerObject.AddComponent<PlayerInput>();
        var arm = new GameObject("Arm");
        arm.transform.SetParent(playerObject.transform);
        // The prefabs are plain scene objects; each Instantiate copy is named after them with
        // "(Clone)" appended, which is how Screen finds the effects.
        player.bloodPrefab = new GameObject("Blood");
        player.bottleCrashPrefab = new GameObject("BottleCrash");
        player.fireDamagePrefab = new GameObject("FireDamage");
        player.flamethrowerFirePrefab = new GameObject("FlamethrowerFire");
        player.audioSource = playerObject.AddComponent<AudioSource>();
        player.audioFoot = playerObject.AddComponent<AudioSource>();
        // Every public AudioClip field of PlayerInput gets a clip named after the field, so what
        // was played can be read from an AudioSource's oneShots.
        foreach (var field in typeof(PlayerInput).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(player, new AudioClip { name = field.Name });
        }
        // The body animator sits on PlayerObject and the arm's on Arm, the two objects whose last
        // triggers Screen reports.
        player.bodyAnimator = playerObject.AddComponent<Animator>();
        player.armAnimator = arm.AddComponent<Animator>();
        player.armSprite = arm.AddComponent<SpriteRenderer>();
        player.speedRun = 5f;
        player.jumpHeight = 2f;
        player.jumpTime = 0.8f;
        player.bottleDamage = 0.2f;
        player.enemyDamage = 0.25f;
        player.tireDamage = 0.3f;

        var canvas = new GameObject("UICanvas");
        var ui = canvas.AddComponent<UIController>();
        ui.generalUI = new GameObject("GeneralUI");
        ui.gameOverUI = new GameObject("GameOverUI");
        ui.bossUI = new GameObject("BossUI");
        ui.wonUI = new GameObject("WonUI");
        ui.pauseUI = new GameObject("PauseUI");
        // The weapon buttons that the boss panel hides are the ones that ammo shows.
        ui.buttonGranadeUI = ui.buttonGranade = new GameObject("ButtonGranade");
        ui.buttonRocketUI = ui.buttonRocket = new GameObject("ButtonRocket");
        ui.buttonFlamethrowerUI = ui.buttonFlamethrower = new GameObject("ButtonFlamethrower");
        // AddComponent<RectTransform> replaces the object's plain Transform, and Screen reads the
        // cloned marker's anchoredPosition3D.
        ui.bossPrefabUI = new GameObject("BossMarker");
        ui.bossPrefabUI.AddComponent<RectTransform>();
        ui.playerPrefabUI = new GameObject("PlayerMarker");
        ui.playerPrefabUI.AddComponent<RectTransform>();
        ui.lifeBar = new GameObject("LifeBar").AddComponent<Image>();
        ui.progressBarBackground = new GameObject("ProgressBar").AddComponent<RectTransform>();
        // The tests expect the boss markers at x 200 and 400, the boss positions 0.5 and 1 times
        // this width.
        ui.progressBarBackground.sizeDelta = new Vector2(400f, 20f);
        ui.portraitPlayer = new GameObject("PortraitPlayer").AddComponent<RectTransform>();
        ui.portraitEnemyBoss = new GameObject("PortraitBoss").AddComponent<RectTransform>();
        ui.portaitEnemyBossRenderer = ui.portraitEnemyBoss.gameObject.AddComponent<Image>();
        ui.portraitEnemyBossText = new GameObject("BossName").AddComponent<Text>();
        ui.enemiesKilledText = new GameObject("KillsText").AddComponent<Text>();
        ui.enemiesKilledText.text = "0";
        ui.finalEnemiesKilledText = new GameObject("FinalKillsText").AddComponent<Text>();
        ui.playerScoreText = new GameObject("ScoreText").AddComponent<Text>();
        ui.playerFinalScoreText = new GameObject("FinalScoreText").AddComponent<Text>();
        ui.playerGameOverScoreText = new GameObject("GameOverScoreText").AddComponent<Text>();
        ui.playerComboText = new GameObject("ComboText").AddComponent<Text>();
        // One portrait and one name per entry of bossPositions; the tests expect "First Boss" at
        // the first boss.
        ui.bossesPortraits = new[] { new Sprite { name = "boss1" }, new Sprite { name = "boss2" } };
        ui.bossesNames = new[] { "First Boss", "Last Boss" };

        var version = canvas.AddComponent<VersionController>();
        version.buttonJump = new GameObject("ButtonJump");
        version.buttonDunk = new GameObject("ButtonDunk");
        version.buttonAttack = new GameObject("ButtonAttack");
    }

    /// <summary>
    /// Plays one typed line: "wait S", a KeyCode name, "touch TAG", "swing-over", or the name of a
    /// method of PlayerObject or UICanvas sent as a button click or an animation event.
    /// </summary>
    public static void Run(string line)
    {
        // Repeated spaces are dropped, so a blank line does nothing and runs no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var player = GameObject.Find("PlayerObject");
        if (words[0] == "wait")
        {
            // The seconds are rounded to whole frames: "wait 2.1" runs 105 frames. A wait needs no
            // player, so it still runs in MainMenu.
            for (var frames = Math.Round(float.Parse(words[1]) / FrameTime); frames > 0; frames--)
            {
                Engine.Frame(FrameTime);
            }
            return;
        }
        // Every other command reaches the player or its canvas, so in a scene without them nothing
        // happens and no frame runs.
        if (player == null)
        {
            Console.WriteLine("scene " + Engine.sceneName + " holds none of the game's scripts");
            return;
        }
        // Loading a scene clears the object list and Build refills it, so a different first object
        // shows that a load happened in the frame.
        var firstObject = Engine.objects.FirstOrDefault();
        // IsDefined keeps out numeric strings that Enum.TryParse accepts but that name no key.
        var isKey = Enum.TryParse(words[0], out KeyCode key) && Enum.IsDefined(key);
        if (words[0] == "touch")
        {
            // No physics runs, so the contact is a new object tagged with the given word, handed
            // straight to OnTriggerEnter before the frame. It stays in the scene unless a script
            // destroys it.
            var thing = new GameObject(words[1]) { tag = words[1] };
            player.GetComponent<PlayerInput>().OnTriggerEnter(thing.AddComponent<Collider>());
        }
        else if (words[0] == "swing-over")
        {
            // Clearing IsHitting stands in for the end of the swing animation, after which the
            // next attack can swing.
            player.GetComponent<PlayerInput>().IsHitting = false;
        }
        else if (!isKey)
        {
            // A public method of UIController goes to the canvas; any other name, including a
            // private animation event of PlayerInput, goes to the player.
            var canvas = GameObject.Find("UICanvas");
            (typeof(UIController).GetMethod(words[0]) != null ? canvas : player).SendMessage(words[0]);
        }
        // The key is down only during this frame, so it is seen as a key press exactly once.
        Engine.Frame(FrameTime, isKey ? key : null);
        // A scene loaded at the end of that frame gets its Awake and Start before it is shown.
        if (Engine.objects.FirstOrDefault() != firstObject) Engine.Frame(FrameTime);
    }

    /// <summary>What the screen and the game show, as name=value fields.</summary>
    public static string Screen()
    {
        var player = GameObject.Find("PlayerObject");
        // In a scene without the player only its name is given.
        if (player == null) return "scene=" + Engine.sceneName;
        var position = player.transform.position;
        Func<string, string> text = name => GameObject.Find(name).GetComponent<Text>().text;
        // Find skips inactive objects, so a panel or button switched off is left out of its list.
        Func<string[], string> shown = names => string.Join(",", names.Where(n => GameObject.Find(n) != null));
        return string.Join(" ",
            "scene=" + Engine.sceneName,
            "x=" + position.x.ToString("0.00"),
            "y=" + position.y.ToString("0.00"),
            "life=" + GameObject.Find("LifeBar").GetComponent<Image>().fillAmount.ToString("0.00"),
            "score=" + text("ScoreText"),
            "combo=" + text("ComboText"),
            "kills=" + text("KillsText"),
            "panels=" + shown(new[] { "GeneralUI", "GameOverUI", "BossUI", "WonUI", "PauseUI" }),
            "weapons=" + shown(new[] { "ButtonGranade", "ButtonRocket", "ButtonFlamethrower" }),
            "touch=" + shown(new[] { "ButtonJump", "ButtonDunk", "ButtonAttack" }),
            "marker=" + GameObject.Find("PlayerMarker(Clone)").GetComponent<RectTransform>().anchoredPosition3D.x.ToString("0.0"),
            "boss=" + text("BossName"),
            "effects=" + string.Join(",", Engine.objects.Where(o => o.name.EndsWith("(Clone)") && !o.name.Contains("Marker")).Select(o => o.name.Replace("(Clone)", "@") + o.transform.position.x.ToString("0.0"))),
            "body=" + player.GetComponent<Animator>().triggers.LastOrDefault(),
            "arm=" + GameObject.Find("Arm").GetComponent<Animator>().triggers.LastOrDefault(),
            "timeScale=" + Time.timeScale);
    }
}
