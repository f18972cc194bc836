using UnityEngine;

/// <summary>
/// Meets the bosses placed along the run and drives each fight: every attack is a hit, the hit that
/// reaches hitsToKillBoss starts the fatality, and when fatalityTime has passed the boss is dead.
/// </summary>
public class FoundBoss : MonoBehaviour {

    public int hitsToKillBoss;
    public float fatalityTime;

    private bool isLastBoss;
    private int bossHits;
    private float fatalityTimeLeft;

    //Objects reference
    private GameController gameController;
    private UIController uiController;
    private PlayerInput playerInput;

    public bool IsLastBoss
    {
        get
        {
            return isLastBoss;
        }
    }

    void Awake()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        uiController = GameObject.Find("UICanvas").GetComponent<UIController>();
        playerInput = GameObject.Find("PlayerObject").GetComponent<PlayerInput>();
    }

    void Update()
    {
        if (fatalityTimeLeft > 0f)
        {
            fatalityTimeLeft -= Time.deltaTime;
            if (fatalityTimeLeft <= 0f)
            {
                KilledBoss();
            }
        }
        else if (!gameController.GameFinished && !playerInput.FightingBoss && gameController.DistanceRunActual >= gameController.bossPositions[gameController.ActualBossIndex] * gameController.distanceRun)
        {
            ArrivedAtBoss();
        }
    }

    private void ArrivedAtBoss()
    {
        playerInput.SetRunning(false);
        playerInput.FightingBoss = true;
        bossHits = 0;

        // The index moves on to the next boss unless this is the last one; UIController.ArrivedAtBoss
        // reads it that way.
        isLastBoss = gameController.ActualBossIndex == gameController.bossPositions.Length - 1;
        if (!isLastBoss)
        {
            gameController.ActualBossIndex += 1;
        }
        uiController.ArrivedAtBoss();
    }

    public void PlayerHitBoss()
    {
        bossHits += 1;
        if (bossHits == hitsToKillBoss)
        {
            // The fatality animation calls PlayerInput.HittingBoss for the blood.
            uiController.StartedFatality();
            playerInput.PlayerLocked = true;
            playerInput.bodyAnimator.SetTrigger("Fatality");
            fatalityTimeLeft = fatalityTime;
        }
    }

    private void KilledBoss()
    {
        uiController.KilledBoss();
        if (isLastBoss)
        {
            uiController.GameWon();
        }
        else
        {
            playerInput.FightingBoss = false;
            playerInput.PlayerLocked = false;
            playerInput.SetRunning(true);
        }
    }
}
