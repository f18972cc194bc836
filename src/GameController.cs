using UnityEngine;

/// <summary>
/// Starts the run of the level, measures how far the player has gone and stops the run when the
/// game is lost. The level playing is static, so it keeps its value across scene loads.
/// </summary>
public class GameController : MonoBehaviour {

    public static int levelPlaying;

    public float distanceRun;
    // Each boss position is a 0 to 1 fraction of distanceRun; the last one is the last boss.
    public float[] bossPositions;

    private bool gameFinished;
    private int actualBossIndex;

    //Objects reference
    private WorldBuilder worldBuilder;
    private PlayerInput playerInput;
    private UIController uiController;

    public bool GameFinished
    {
        get
        {
            return gameFinished;
        }
        set
        {
            gameFinished = value;
        }
    }

    public int ActualBossIndex
    {
        get
        {
            return actualBossIndex;
        }
        set
        {
            actualBossIndex = value;
        }
    }

    public float DistanceRunActual
    {
        get
        {
            return playerInput.transform.position.x - worldBuilder.startPlayerPosition.x;
        }
    }

    void Awake()
    {
        worldBuilder = GameObject.Find("GameController").GetComponent<WorldBuilder>();
        playerInput = GameObject.Find("PlayerObject").GetComponent<PlayerInput>();
        uiController = GameObject.Find("UICanvas").GetComponent<UIController>();
    }

    void Start()
    {
        playerInput.PlayerLocked = false;
        playerInput.SetRunning(true);

        uiController.CreateProgressBar(bossPositions);
        uiController.ScoreJustUpdate();
        uiController.ComboReset();
    }

    public void GameLost()
    {
        playerInput.SetRunning(false);
        playerInput.PlayerLocked = true;
        uiController.GameLost();
    }
}
