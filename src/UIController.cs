/*
 * Keeps the game's HUD and screens. It shows or hides the general, pause, boss, game-over and won
 * panels, mirrors life and super-weapon ammo read from PlayerInput, and moves a player marker
 * along a progress bar every LateUpdate. Score and combo are static, so they keep their values
 * across scene loads. CreateProgressBar must run before the first LateUpdate, because
 * UpdatePlayerProgress uses the marker it creates. When the game ends, the score goes to a
 * leaderboard object if one exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Static fields keep their values when the buttons below load another scene; playerCombo is
    /// the number of points the next kill earns.
    /// </summary>
    public static int playerScore;
    public static int playerCombo;

    public GameObject generalUI;
    public GameObject gameOverUI;
    public GameObject bossUI;
    public GameObject wonUI;
    public GameObject pauseUI;
    public GameObject buttonGranadeUI;
    public GameObject buttonFlamethrowerUI;
    public GameObject buttonRocketUI;
    public GameObject bossPrefabUI;
    public GameObject playerPrefabUI;
    public GameObject buttonFlamethrower;
    public GameObject buttonRocket;
    public GameObject buttonGranade;

    public Image lifeBar;
    public RectTransform progressBarBackground;
    private RectTransform progressBar;
    
    public RectTransform portraitPlayer;
    public RectTransform portraitEnemyBoss;
    public Image portaitEnemyBossRenderer;
    public Text portraitEnemyBossText;

    /// <summary>
    /// Start offset for the boss intro: the player portrait begins 200 units left of its resting
    /// place and the boss portrait 200 units right.
    /// </summary>
    private Vector3 initialDistancePortraits = new Vector3(200f, 0f, 0f);
    private Vector3 finalPositionPortraitPlayer;
    private Vector3 finalPositionPortraitEnemy;

    public Text enemiesKilledText;
    private int enemiesKilledCounter;
    public Text finalEnemiesKilledText;

    public Text playerScoreText;
    public Text playerFinalScoreText;
    public Text playerGameOverScoreText;
    public Text playerComboText;
    
    public Sprite[] bossesPortraits = new Sprite[2];
    public string[] bossesNames = new string[2];

    //Objects reference
    private GameController gameController;
    private PlayerInput playerInput;
    private FoundBoss foundBoss;

    void Awake()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        playerInput = GameObject.Find("PlayerObject").GetComponent<PlayerInput>();
        foundBoss = GameObject.Find("GameController").GetComponent<FoundBoss>();

        generalUI.SetActive(true);
        gameOverUI.SetActive(false);
        bossUI.SetActive(false);
        wonUI.SetActive(false);
        pauseUI.SetActive(false);

        UpdateSuperWeapons();

        // Captured once as the resting positions that ArrivedAtBoss tweens back to, so they must
        // already be placed correctly in the scene.
        finalPositionPortraitPlayer = portraitPlayer.anchoredPosition3D;
        finalPositionPortraitEnemy = portraitEnemyBoss.anchoredPosition3D;
    }
    
    void LateUpdate()
    {
        UpdatePlayerProgress();
    }

    # region LIFE

    public void UpdateLife()
    {
        // fillAmount covers 0 to 1, so life shows directly, and values below 0 show an empty bar.
        lifeBar.fillAmount = playerInput.PlayerLife;
    }
    
    #endregion

    # region ProgressBar

    public void CreateProgressBar(float[] bossPositions)
    {
        for (int i=0; i < bossPositions.Length; ++i)
        {
            GameObject prefabBossUIRef = Instantiate(bossPrefabUI, progressBarBackground.position, bossPrefabUI.transform.rotation) as GameObject;
            prefabBossUIRef.transform.SetParent(progressBarBackground.transform);
            RectTransform rectTransfBossUIRef = prefabBossUIRef.GetComponent<RectTransform>();

            // Each boss position is a 0 to 1 fraction of the bar width; 0.5 on a bar 400 wide puts
            // the icon at x 200.
            rectTransfBossUIRef.anchoredPosition3D = new Vector3(Mathf.Lerp(0f, progressBarBackground.sizeDelta.x, bossPositions[i]), rectTransfBossUIRef.anchoredPosition3D.y, rectTransfBossUIRef.anchoredPosition3D.z);
        }

        GameObject prefabPlayerUIRef = Instantiate(playerPrefabUI, progressBarBackground.position, playerPrefabUI.transform.rotation) as GameObject;
        prefabPlayerUIRef.transform.SetParent(progressBarBackground.transform);
        progressBar = prefabPlayerUIRef.GetComponent<RectTransform>();
        // The player marker starts at the left end and is kept for UpdatePlayerProgress.
        progressBar.anchoredPosition3D = new Vector3(0f, progressBar.anchoredPosition3D.y, progressBar.anchoredPosition3D.z);
    }
    #endregion

    # region SUPERWEAPONS

    public void UpdateSuperWeapons()
    {
        if (playerInput.SuperWeaponFlamethrower > 0)
        {
            buttonFlamethrower.SetActive(true);
        }
        else
        {
            buttonFlamethrower.SetActive(false);
        }

        if (playerInput.SuperWeaponRocket > 0)
        {
            buttonRocket.SetActive(true);
        }
        else
        {
            buttonRocket.SetActive(false);
        }

        if (playerInput.SuperWeaponGranade > 0)
        {
            buttonGranade.SetActive(true);
        }
        else
        {
            buttonGranade.SetActive(false);
        }
    }
    # endregion

    # region GAME_FINISH

    public void UpdatePlayerProgress()
    {
        // The marker's x is the fraction DistanceRunActual / distanceRun spread over the bar
        // width; Mathf.Lerp clamps the fraction, so running past the distance stops the marker at
        // the right end.
        progressBar.anchoredPosition3D = new Vector3(Mathf.Lerp(0f, progressBarBackground.sizeDelta.x, (gameController.DistanceRunActual / gameController.distanceRun)), progressBar.anchoredPosition3D.y, progressBar.anchoredPosition3D.z);
    }

    public void GameLost()
    {
        // Once GameFinished is set, PlayerInput refuses hit, jump, dunk and every super weapon.
        gameController.GameFinished = true;

        generalUI.SetActive(false);
        gameOverUI.SetActive(true);

        var leaderboardObject = GameObject.Find("LeaderboardObject");
        if (leaderboardObject != null)
        {
            var leaderboard = leaderboardObject.GetComponent<LeaderboardEngine>(); //gets the leaderboard component
            leaderboard.SubmitToLeaderboard(playerScore, 0);
        }
    }
    # endregion

    # region BUTTONS

    //Pause 
    public void ButtonPause()
    {
        // A time scale of zero makes deltaTime zero, which halts the run movement; ButtonResume
        // sets it back to 1.
        Time.timeScale = 0f;
        generalUI.SetActive(false);
        pauseUI.SetActive(true);
    }

    public void ButtonResume()
    {
        Time.timeScale = 1f;
        generalUI.SetActive(true);
        pauseUI.SetActive(false);
    }

    public void ButtonRestart()
    {
        // levelPlaying picks the bat or katana swing in PlayerInput, so restart sets 0 and next
        // level sets 1 before its scene loads.
        GameController.levelPlaying = 0;
        Application.LoadLevel("GameRun");
    }

    public void ButtonMainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    public void ButtonNextLevel()
    {
        GameController.levelPlaying = 1;
        Application.LoadLevel("GameRun_1");
    }

    public void ButtonLeaderboard()
    {
        // As with score submission, the leaderboard is shown only when its object exists.
        var leaderboardObject = GameObject.Find("LeaderboardObject");
        if (leaderboardObject != null)
        {
            LeaderboardEngine leaderboard = leaderboardObject.GetComponent<LeaderboardEngine>();
            leaderboard.ShowLeaderboard(0);
        }
    }
    # endregion

    # region BOSS

    public void ArrivedAtBoss()
    {
        generalUI.SetActive(false);
        buttonGranadeUI.SetActive(false);
        buttonFlamethrowerUI.SetActive(false);
        buttonRocketUI.SetActive(false);

        // The portrait index is ActualBossIndex for the last boss and one less for the others:
        // index 1 shows entry 0 for a regular boss but entry 1 for the last.
        if (foundBoss.IsLastBoss)
        {
            portaitEnemyBossRenderer.sprite = bossesPortraits[gameController.ActualBossIndex];
            portraitEnemyBossText.text = bossesNames[gameController.ActualBossIndex];
        }
        else
        {
            portaitEnemyBossRenderer.sprite = bossesPortraits[gameController.ActualBossIndex - 1];
            portraitEnemyBossText.text = bossesNames[gameController.ActualBossIndex - 1];
        }

        //Alejar hacia afuera de la cámara
        portraitPlayer.anchoredPosition3D = portraitPlayer.anchoredPosition3D - initialDistancePortraits;
        portraitEnemyBoss.anchoredPosition3D = portraitEnemyBoss.anchoredPosition3D + initialDistancePortraits;

        // Acercar hacia la cámara y hasta su posición inicial
        LeanTween.move(portraitPlayer, finalPositionPortraitPlayer, 1f);
        LeanTween.move(portraitEnemyBoss, finalPositionPortraitEnemy, 1f);

        bossUI.SetActive(true);
    }

    public void StartedFatality()
    {
        // Hides both panels; KilledBoss brings back the general one.
        bossUI.SetActive(false);
        generalUI.SetActive(false);
    }

    public void KilledBoss()
    {
        generalUI.SetActive(true);
        bossUI.SetActive(false);
        // Re-checks the ammo buttons after the boss section.
        UpdateSuperWeapons();
    }

    public void GameWon()
    {
        gameController.GameFinished = true;

        generalUI.SetActive(false);
        bossUI.SetActive(false);
        wonUI.SetActive(true);

        var leaderboardObject = GameObject.Find("LeaderboardObject");
        if (leaderboardObject != null)
        {
            var leaderboard = leaderboardObject.GetComponent<LeaderboardEngine>(); //gets the leaderboard component
            leaderboard.SubmitToLeaderboard(playerScore, 0);
        }
    }
    # endregion

    public void updateEnemiesCounter()
    {
        // The running and final kill texts always show the same count.
        enemiesKilledCounter += 1;
        enemiesKilledText.text = enemiesKilledCounter.ToString();
        finalEnemiesKilledText.text = enemiesKilledCounter.ToString();
    }

    # region SCORE

    public void ScoreUpdate()
    {
        // The combo is added before it rises: with combo 3, a kill adds 3 points and the next kill
        // will add 4.
        playerScore += playerCombo;
        playerCombo += 1;
        ComboUpdate();
        ScoreJustUpdate();
    }

    public void ScoreJustUpdate()
    {
        // The n0 format adds thousands separators and no decimals, following the current culture.
        playerScoreText.text = playerScore.ToString("n0");
        playerFinalScoreText.text = playerScore.ToString("n0");
        playerGameOverScoreText.text = playerScore.ToString("n0");
    }
    #endregion

    # region COMBO

    public void ComboReset()
    {
        // Called by PlayerInput on every hit, so taking damage loses the built-up bonus.
        playerCombo = 1;
        ComboUpdate();
    }

    private void ComboUpdate()
    {
        playerComboText.text = "x" + playerCombo;
    }
    #endregion
}
