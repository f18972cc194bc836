/*
 * Each test starts from a freshly built GameRun scene with the static score, level, time scale,
 * platform and leaderboards reset, then plays typed lines through Host.Run exactly as the example
 * does. The helpers look objects up by name on every call, because a scene load replaces all of
 * them. Assertions read the same things the example's Screen prints: positions, life, texts, shown
 * panels and recorded animator triggers. Numbers in the tests follow from the inspector values
 * that Host.Build sets, such as speedRun 5, distanceRun 100 and a 400 wide progress bar.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

// The game keeps its score, level and time scale in static fields, as Unity does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game, each played through the example's scene loader and typed lines.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, but static fields keep the previous test's values,
    /// so they are reset before loading.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1f;
        UIController.playerScore = 0;
        GameController.levelPlaying = 0;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Leaderboards.scores.Clear();
        Host.Load("GameRun");
        // This first frame runs every Awake and then every Start, which sets the run going.
        Engine.Frame(Host.FrameTime);
    }

    private static PlayerInput Player { get { return GameObject.Find("PlayerObject").GetComponent<PlayerInput>(); } }
    private static Vector3 Position { get { return Player.transform.position; } }
    private static float Life { get { return GameObject.Find("LifeBar").GetComponent<Image>().fillAmount; } }
    private static float Marker { get { return GameObject.Find("PlayerMarker(Clone)").GetComponent<RectTransform>().anchoredPosition3D.x; } }
    private static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    private static bool Shown(string name) { return GameObject.Find(name) != null; }
    private static int Triggers(string gameObject, string trigger) { return GameObject.Find(gameObject).GetComponent<Animator>().triggers.Count(t => t == trigger); }

    private static void Play(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    /// <summary>
    /// Each attack waits for the previous swing to end; the third hit starts the fatality and 2.1 s
    /// outlasts its 2 s.
    /// </summary>
    private static void KillBoss()
    {
        Play("swing-over", "Space", "swing-over", "ButtonAttack", "swing-over", "Space", "wait 2.1");
    }

    [Fact]
    public void StartingALevelUnlocksThePlayerAndPutsAMarkerForEachBoss()
    {
        Assert.True(Player.IsRunning);
        Assert.False(Player.PlayerLocked);
        // Positions 0.5 and 1 times the 400 wide bar give 200 and 400.
        Assert.Equal(new[] { 200f, 400f }, Engine.objects.Where(o => o.name == "BossMarker(Clone)").Select(o => o.GetComponent<RectTransform>().anchoredPosition3D.x));
        Assert.Equal("0", Text("ScoreText"));
        Assert.Equal("x1", Text("ComboText"));
    }

    [Fact]
    public void RunningMovesThePlayerAtSpeedRunAndTheMarkerWithTheDistance()
    {
        var start = Position.x;
        Play("wait 2");
        // 100 frames at speedRun 5 move the player 10 units, and the marker moves by x / 100 of
        // the bar's 400.
        Assert.Equal(start + 10f, Position.x, 3);
        Assert.Equal(Position.x / 100f * 400f, Marker, 3);
    }

    [Theory]
    [InlineData("GameRun", "Hit")]
    [InlineData("GameRun_1", "HitKatana")]
    public void AttackSwingsTheLevelsWeaponOncePerSwing(string scene, string swing)
    {
        // The level is set before loading, since the scene's scripts choose the weapon from it: a
        // katana on level 1.
        GameController.levelPlaying = scene == "GameRun" ? 0 : 1;
        Host.Load(scene);
        // The second attack comes while the first swing is still going, so it adds no trigger.
        Play("Space", "ButtonAttack");
        Assert.Equal(1, Triggers("Arm", swing));
        Play("swing-over", "ButtonAttack");
        Assert.Equal(2, Triggers("Arm", swing));
    }

    [Fact]
    public void JumpGoesUpJumpHeightAndBackDownOnce()
    {
        var top = 0f;
        Play("UpArrow");
        // 45 frames last 0.9 s, longer than jumpTime 0.8, and the jump button pressed mid-air at
        // frame 10 must not start a second jump.
        for (var frame = 0; frame < 45; frame++)
        {
            Play(frame == 10 ? "ButtonJump" : "wait 0.02");
            top = System.Math.Max(top, Position.y);
        }
        Assert.Equal(2f, top);
        Assert.Equal(0f, Position.y);
        Assert.Equal(1, Triggers("PlayerObject", "Jump"));
    }

    [Fact]
    public void DunkDropsThePlayerAndHidesTheBatUntilFinishedDunking()
    {
        Play("DownArrow");
        // A dunk lowers the player by 0.3 until the FinishedDunking animation event.
        Assert.Equal(-0.3f, Position.y, 5);
        Assert.False(Player.armSprite.enabled);
        Play("FinishedDunking");
        Assert.Equal(0f, Position.y, 5);
        Assert.True(Player.armSprite.enabled);
    }

    [Theory]
    [InlineData("PowerupGranade", "G", "ButtonGranade", "Granade")]
    [InlineData("PowerupRocket", "R", "ButtonRocket", "Rocket")]
    public void AWeaponUsesItsAmmoAndHidesItsButton(string pickup, string fire, string button, string trigger)
    {
        Play("touch " + pickup);
        Assert.True(Shown(button));
        Play(fire);
        Assert.False(Shown(button));
        // Firing again with the ammo spent adds no second trigger.
        Play("swing-over", fire);
        Assert.Equal(1, Triggers("Arm", trigger));
    }

    [Fact]
    public void FlamethrowerFireMovesWithThePlayerAndBlocksJumpingUntilFinished()
    {
        Play("touch PowerupFlamethrower", "F", "wait 1", "UpArrow");
        var fire = GameObject.Find("FlamethrowerFire(Clone)");
        // After 1 s of running the fire still stands 3.85 ahead of the player, so it follows the
        // player.
        Assert.Equal(Position.x + 3.85f, fire.transform.position.x, 3);
        Assert.Equal(0, Player.SuperWeaponFlamethrower);
        Assert.Equal(0, Triggers("PlayerObject", "Jump"));
        Play("FinishedWithFlamethrowerFire", "UpArrow");
        Assert.True(Player.armSprite.enabled);
        Assert.Equal(1, Triggers("PlayerObject", "Jump"));
        Play("wait 1", "F");
        Assert.Equal(0, Player.SuperWeaponFlamethrower);
    }

    [Fact]
    public void APickupRefillsAnEmptyWeaponToOneAndIsDestroyed()
    {
        // A second pickup while the weapon is loaded leaves it at 1.
        Play("touch PowerupGranade", "touch PowerupGranade");
        Assert.Equal(1, Player.SuperWeaponGranade);
        Assert.True(Shown("ButtonGranade"));
        Assert.False(Shown("PowerupGranade"));
    }

    [Theory]
    [InlineData("Bottle", 0.2f, "BottleCrash(Clone)")]
    [InlineData("Enemy", 0.25f, null)]
    [InlineData("TireFire", 0.3f, "FireDamage(Clone)")]
    public void AHitLowersLifeResetsTheComboAndShakesTheCamera(string tag, float damage, string effect)
    {
        var camera = GameObject.Find("Main Camera").transform;
        // The kill first raises the combo, so the hit's reset to x1 can be seen; the camera starts
        // at x 0, so any shake offset moves it.
        Play("KilledEnemyWithWeapon", "touch " + tag);
        Assert.Equal(1f - damage, Life, 5);
        Assert.Equal("x1", Text("ComboText"));
        Assert.NotEqual(0f, camera.position.x);
        Assert.True(effect == null || Shown(effect));
        // 1.5 s is well past shakeTime 0.3, so the camera is back at x 0.
        Play("wait 1.5");
        Assert.Equal(0f, camera.position.x);
        Assert.True(effect == null || !Shown(effect));
    }

    [Theory]
    [InlineData("DownArrow", "Bottle")]
    [InlineData("Space", "Enemy")]
    [InlineData("UpArrow", "TireFire")]
    public void DuckingAttackingAndJumpingSaveFromTheirHazard(string move, string tag)
    {
        // The move's own frame runs before the contact, so the player is already ducking, swinging
        // or in the air.
        Play(move, "touch " + tag);
        Assert.Equal(1f, Life);
    }

    [Fact]
    public void LosingAllLifeStopsTheRunAndReportsTheScore()
    {
        // Four hits of 0.3 take 1.2, more than the full life of 1; the one kill scores 1.
        Play("KilledEnemyWithWeapon", "touch TireFire", "touch TireFire", "touch TireFire", "touch TireFire");
        Assert.False(Player.IsRunning);
        Assert.True(Shown("GameOverUI"));
        Assert.False(Shown("GeneralUI"));
        Assert.Equal("1", Text("GameOverScoreText"));
        Assert.Contains(1L, Leaderboards.scores["runner.highscores"]);
    }

    [Fact]
    public void LosingWithoutALeaderboardStillShowsTheGameOverPanel()
    {
        // The destroy is due at the current time, so the first played line's frame removes the
        // object before any contact.
        Object.Destroy(GameObject.Find("LeaderboardObject"));
        Play("touch TireFire", "touch TireFire", "touch TireFire", "touch TireFire");
        Assert.True(Shown("GameOverUI"));
        Assert.Empty(Leaderboards.scores);
    }

    [Fact]
    public void KillsScoreTheComboThenRaiseIt()
    {
        // The tests expect three kills to score 1, 2 and 3, a total of 6, and to raise the combo
        // to x4.
        Play("KilledEnemyWithWeapon", "KilledEnemyWithWeapon", "KilledEnemyWithWeapon", "updateEnemiesCounter", "updateEnemiesCounter");
        Assert.Equal("6", Text("ScoreText"));
        Assert.Equal("x4", Text("ComboText"));
        Assert.Equal("2", Text("FinalKillsText"));
    }

    [Fact]
    public void ABossStopsTheRunUntilItsFatalityIsOver()
    {
        // 10.2 s at speedRun 5 runs 51 units, past the first boss at 50; the jump key is then
        // ignored, so y stays 0.
        Play("wait 10.2", "UpArrow");
        var x = Position.x;
        Assert.Equal(0f, Position.y);
        Assert.True(Shown("BossUI"));
        Assert.Equal("First Boss", Text("BossName"));
        // HittingBoss stands in for the fatality animation's event that spills the blood.
        Play("Space", "swing-over", "Space", "swing-over", "Space", "HittingBoss");
        Assert.False(Shown("BossUI"));
        Assert.True(Shown("Blood(Clone)"));
        Assert.Equal(x, Position.x);
        // 2.1 s outlasts fatalityTime 2, after which the run goes on.
        Play("wait 2.1");
        Assert.True(Shown("GeneralUI"));
        Assert.True(Position.x > x);
    }

    [Fact]
    public void KillingTheLastBossWinsTheGame()
    {
        Play("wait 10.2");
        KillBoss();
        // Ten more seconds cover the remaining 50 units to the last boss; the kill gives the score
        // of 1 that is reported on winning.
        Play("KilledEnemyWithWeapon", "wait 10");
        Assert.Equal("Last Boss", Text("BossName"));
        KillBoss();
        Assert.True(Shown("WonUI"));
        Assert.True(GameObject.Find("GameController").GetComponent<GameController>().GameFinished);
        Assert.Equal(new[] { 1L }, Leaderboards.scores["runner.highscores"]);
        Play("swing-over", "Space");
        // Three swings per boss make 6; the attack after winning adds none.
        Assert.Equal(6, Triggers("Arm", "Hit"));
    }

    [Fact]
    public void PauseStopsTheRunAndTheJumpUntilResumed()
    {
        // The pause comes mid-jump, so both the run and the jump must stand still and then resume,
        // still rising.
        Play("UpArrow", "ButtonPause");
        var stopped = Position;
        Play("wait 1");
        Assert.True(Shown("PauseUI"));
        Assert.Equal(stopped.x, Position.x);
        Assert.Equal(stopped.y, Position.y);
        Play("ButtonResume");
        Assert.True(Position.x > stopped.x && Position.y > stopped.y);
    }

    [Theory]
    [InlineData("ButtonRestart", "GameRun", 0)]
    [InlineData("ButtonNextLevel", "GameRun_1", 1)]
    [InlineData("ButtonMainMenu", "MainMenu", 7)]
    public void SceneButtonsLoadTheirLevelAndKeepTheScore(string button, string scene, int level)
    {
        // 7 is a level no button picks, so a scene load that keeps it shows that the main menu
        // leaves the level unchanged.
        GameController.levelPlaying = 7;
        Play("KilledEnemyWithWeapon", button);
        Assert.Equal(scene, Engine.sceneName);
        Assert.Equal(level, GameController.levelPlaying);
        Assert.Equal(1, UIController.playerScore);
        Assert.True(scene == "MainMenu" || Text("ScoreText") == "1");
    }

    [Fact]
    public void TheLeaderboardButtonShowsTheReportedScores()
    {
        var shown = new StringWriter();
        // Standard output is captured because the leaderboard view prints the scores there.
        System.Console.SetOut(shown);
        Play("KilledEnemyWithWeapon", "touch TireFire", "touch TireFire", "touch TireFire", "touch TireFire", "ButtonLeaderboard");
        Assert.Contains("leaderboard runner.highscores: 1", shown.ToString());
    }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, false)]
    [InlineData(RuntimePlatform.Android, true)]
    public void TouchButtonsShowOnlyOnPhones(RuntimePlatform platform, bool shown)
    {
        // The platform is set before loading and the frame runs Awake and Start, where the touch
        // buttons are shown or hidden.
        Application.platform = platform;
        Host.Load("GameRun");
        Engine.Frame(Host.FrameTime);
        Assert.Equal(shown, Shown("ButtonJump") && Shown("ButtonDunk") && Shown("ButtonAttack"));
    }
}
