/*
 * Drives the runner character. Awake finds the world, UI, camera and boss components by object
 * name, and Update moves the character right while running and maps keys to attack, jump, dunk and
 * three ammo-limited super weapons. The on-screen Button methods reach the same private Movement
 * methods under the same locks. Each action sets a busy flag that blocks overlapping actions until
 * a tween callback or a public Finished method clears it. OnTriggerEnter applies damage by
 * collider tag, skipping it when the matching dodge flag is set, and collects powerups.
 * PlayerHitted lowers life, refreshes the UI and ends the game at zero or below.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayerInput : MonoBehaviour {

    public GameObject bloodPrefab;
    public GameObject bottleCrashPrefab;
    public GameObject fireDamagePrefab;
    public GameObject flamethrowerFirePrefab;
    public AudioSource audioSource;
    public AudioSource audioFoot;
    public AudioClip sfxAttack;
    public AudioClip sfxJump;
    public AudioClip sfxDunk;
    public AudioClip sfxDieHooligan;
    public AudioClip sfxBottleCrash;
    public AudioClip sfxTireDamage;
    public Animator bodyAnimator;
    public Animator armAnimator;
    public SpriteRenderer armSprite;

    public float speedRun;
    public float jumpHeight;
    public float jumpTime;

    public float bottleDamage;
    public float tireDamage;
    public float enemyDamage;

    /// <summary>
    /// Set to true in Awake, so no key or button does anything until another component sets
    /// PlayerLocked to false.
    /// </summary>
    private bool playerLocked;
    /// <summary>
    /// While true, only attack works; keys and buttons both refuse jump, dunk and super weapons.
    /// </summary>
    private bool fightingBoss;
    private bool isRunning;
    private bool isJumping;
    /// <summary>
    /// Set by hit, grenade and rocket, and never set back to false in this class, so it stays set
    /// until another component writes IsHitting. While it is set, enemy contact does no damage.
    /// </summary>
    private bool isHitting;
    private bool isDunking;
    /// <summary>
    /// Set here only by the flamethrower; FinishedWithFlamethrowerFire or FinishedWithRocket clears
    /// it.
    /// </summary>
    private bool isSuperWeapon;

    /// <summary>
    /// Starts at 1 and goes straight into the life bar's fillAmount, so 1 is a full bar and damage
    /// values are fractions of it; a bottleDamage of 0.25 would take four bottles to reach 0.
    /// </summary>
    private float playerLife;
    /// <summary>
    /// Ammo counts: firing needs a count above zero and subtracts one, and a pickup only lifts a
    /// count from zero or below to 1.
    /// </summary>
    private int superWeaponFlamethrower;
    private int superWeaponGranade;
    private int superWeaponRocket;

    //Objects reference
    private WorldBuilder worldBuilder;
    private GameController gameController;
    private UIController uiController;
    private CameraShake cameraShake;
    private FoundBoss foundBoss;

    
    //**Methos for other class acces
    public AudioSource AudioSourcePlayer
    {
        get{
            return audioSource;
        }
    }

    public bool PlayerLocked
    {
        get
        {
            return playerLocked;
        }
        set
        {
            playerLocked = value;
        }
    }

    public bool FightingBoss
    {
        get
        {
            return fightingBoss;
        }
        set
        {
            fightingBoss = value;
        }
    }

    public bool IsRunning
    {
        get
        {
            return isRunning;
        }
    }

    public bool IsHitting
    {
        get
        {
            return isHitting;
        }
        set
        {
            isHitting = value;
        }
    }

    public bool IsDunking
    {
        get
        {
            return isDunking;
        }
        set
        {
            isDunking = value;
        }
    }

    public bool IsSuperWeapon
    {
        get
        {
            return isSuperWeapon;
        }
        set
        {
            isSuperWeapon = value;
        }
    }

    public float PlayerLife
    {
        get
        {
            return playerLife;
        }
        set
        {
            playerLife = value;
        }
    }

    public int SuperWeaponFlamethrower
    {
        get
        {
            return superWeaponFlamethrower;
        }
        set
        {
            superWeaponFlamethrower = value;
        }
    }

    public int SuperWeaponGranade
    {
        get
        {
            return superWeaponGranade;
        }
        set
        {
            superWeaponGranade = value;
        }
    }

    public int SuperWeaponRocket
    {
        get
        {
            return superWeaponRocket;
        }
        set
        {
            superWeaponRocket = value;
        }
    }
    //**methos for other class acces


    void Awake()
    {
        // Lookups go by scene object name, so renaming GameController, UICanvas or Main Camera
        // breaks these references.
        worldBuilder = GameObject.Find("GameController").GetComponent<WorldBuilder>();
        uiController = GameObject.Find("UICanvas").GetComponent<UIController>();
        cameraShake = GameObject.Find("Main Camera").GetComponent<CameraShake>();
        
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        foundBoss = GameObject.Find("GameController").GetComponent<FoundBoss>();

        // SetRunning(false) fires the Idle trigger, and with the lock set and life full the player
        // stands still until unlocked.
        SetRunning(false);
        playerLocked = true;
        playerLife = 1;
    }

    void Update()
    {
        if (isRunning)
        {
            // Moves speedRun units per second; scaling by frame time keeps the speed independent
            // of frame rate.
            gameObject.transform.Translate(gameObject.transform.right * speedRun * Time.deltaTime);
        }
        //Controls
        if (!playerLocked)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                MovementHit();

                //Special	Ataque durante	la	pelea	del boss
                if (fightingBoss && !gameController.GameFinished)
                {
                    foundBoss.PlayerHitBoss();
                }
            }

            if (!fightingBoss && Input.GetKeyDown(KeyCode.UpArrow))
            {
                MovementJump();
            }

            if (!fightingBoss && Input.GetKeyDown(KeyCode.DownArrow))
            {
                MovementDunk();
            }

            if (!fightingBoss && Input.GetKeyDown(KeyCode.R))
            {
                MovementRocket();
            }

            if (!fightingBoss && Input.GetKeyDown(KeyCode.F))
            {
                MovementFlamethrower();
            }

            if (!fightingBoss && Input.GetKeyDown(KeyCode.G))
            {
                MovementGranade();
            }
        }
    }

    //When player hitted the boss with the baseball bat during fatalities
    public void HittingBoss()
    {
        // The blood effect spawns one unit right of the player and is destroyed after 1.5 seconds.
        GameObject bloodSpawn = Instantiate(bloodPrefab, gameObject.transform.position + new Vector3(1f, 0f, 0f), bloodPrefab.transform.rotation) as GameObject;
        Destroy(bloodSpawn, 1.5f);
    }

    # region Input button
    /// <summary>
    /// Each button repeats the key checks from Update, so touch and keyboard follow the same lock
    /// rules.
    /// </summary>
    public void ButtonJump()
    {
        if (!playerLocked && !fightingBoss)
        {
            MovementJump();
        }
    }

    public void ButtonDunk()
    {
        if (!playerLocked && !fightingBoss)
        {
            MovementDunk();
        }
    }

    public void ButtonAttack()
    {
        if (!playerLocked)
        {
            MovementHit();

            //Special	Ataque durante	la	pelea	del boss
            if (fightingBoss && !gameController.GameFinished)
            {
                foundBoss.PlayerHitBoss();
            }
        }
    }

    public void ButtonGranade()
    {
        if (!playerLocked && !fightingBoss)
        {
            MovementGranade();
        }
    }

    public void ButtonRocket()
    {
        if (!playerLocked && !fightingBoss)
        {
            MovementRocket();
        }
    }

    public void ButtonFlamethrower()
    {
        if (!playerLocked && !fightingBoss)
        {
            MovementFlamethrower();
        }
    }
    # endregion 

    # region Movement
    /// <summary>
    /// Public so other components can start or stop the run; starting also restarts footstep audio,
    /// while stopping only changes the animation.
    /// </summary>
    public void SetRunning(bool _isRunning)
    {
        isRunning = _isRunning;

        if (isRunning)
        {
            bodyAnimator.SetTrigger("Run");
            audioFoot.Play();
        }
        else
        {
            bodyAnimator.SetTrigger("Idle");
        }
    }

    # region Hit
    private void MovementHit()
    {
        // A new swing is refused during a swing or a dunk. The arm trigger depends on the static
        // level index: level 0 swings the bat, level 1 the katana, and any other level plays only
        // the sound.
        if (!isHitting && !isDunking && !gameController.GameFinished)
        {
            isHitting = true;
            audioSource.PlayOneShot(sfxAttack);

            if (GameController.levelPlaying == 0)
            {
                armAnimator.SetTrigger("Hit");
            }
            else if (GameController.levelPlaying == 1)
            {
                armAnimator.SetTrigger("HitKatana");
            }
        }
    }
    # endregion

    # region Dunk
    private void MovementDunk()
    {
        // Dunking is refused in the air, mid-dunk or during the flamethrower, but an active swing
        // does not block it.
        if (!isJumping && !isDunking && !isSuperWeapon && !gameController.GameFinished)
        {
            StartDunk();
            bodyAnimator.SetTrigger("Dunk");
        }
    }

    /// <summary>
    /// Lowers the player by 0.3, and FinishedDunking raises by the same amount, so the two must
    /// pair one to one or the height drifts.
    /// </summary>
    private void StartDunk()
    {
        //Acctual platform
        gameObject.transform.position = gameObject.transform.position + new Vector3(0f,-0.3f,0f);
        //Ocult the bat
        armSprite.enabled = false;
        // While set, bottles pass without damage, and jump, attack and every super weapon are
        // refused.
        isDunking = true;

        //Sound
        audioFoot.Stop();
        audioSource.PlayOneShot(sfxDunk);
    }

    /// <summary>
    /// Never called in this class; it must run once after each StartDunk to restore the height, the
    /// bat sprite and the footsteps.
    /// </summary>
    public void FinishedDunking()
    {
        //Respawn in the acctual platform
        gameObject.transform.position = gameObject.transform.position + new Vector3(0f, 0.3f, 0f);
        //Show the bat
        armSprite.enabled = true;
        isDunking = false;

        //Sound
        audioFoot.Play();
    }
    # endregion

    # region Jump
    private void MovementJump()
    {
        if (!isJumping && !isDunking && !isSuperWeapon && !gameController.GameFinished)
        {
            StartJump();
            bodyAnimator.SetTrigger("Jump");
        }
    }

    private void StartJump() 
    {
        isJumping = true;
        // Both halves of the jump aim at absolute heights from worldBuilder.startPlayerPosition.y,
        // not the current y, so the player always lands on that baseline. A jumpTime of 1 gives
        // 0.5 s up with ease-out, then 0.5 s down with ease-in.
        LeanTween.moveY(gameObject, worldBuilder.startPlayerPosition.y + jumpHeight, jumpTime/2f).setOnComplete(ReachedTopJump).setEase(LeanTweenType.easeOutSine);

        //Sound
        audioFoot.Stop();
        audioSource.PlayOneShot(sfxJump);
    }

    private void ReachedTopJump()
    {
        // Chained through setOnComplete, so the descent starts only once the rise has finished.
        LeanTween.moveY(gameObject, worldBuilder.startPlayerPosition.y, jumpTime/2f).setOnComplete(ReachedGroundJump).setEase(LeanTweenType.easeInSine);
    }

    private void ReachedGroundJump()
    {
        // Cleared only on landing, so jump, dunk and flamethrower stay blocked for the full
        // jumpTime, and tire fire cannot hurt until then.
        isJumping = false;

        //Sound
        audioFoot.Play();
    }
    # endregion

    # region SuperWeapons
    /// <summary>
    /// A weapon fires only while its ammo count is above zero, so neither its key nor its button
    /// can push the count below zero.
    /// </summary>
    private void MovementGranade()
    {
        if (!isHitting && !isDunking && !isSuperWeapon && !gameController.GameFinished && superWeaponGranade > 0)
        {
            // Grenade and rocket use isHitting as their busy flag, so they block ordinary swings,
            // are blocked by them, and make the player immune to enemy contact.
            isHitting = true;
            superWeaponGranade -= 1;
            // Refreshing after the decrement hides the button when the last charge is spent.
            uiController.UpdateSuperWeapons();
            audioSource.PlayOneShot(sfxAttack);
            armAnimator.SetTrigger("Granade");
        }
    }

    private void MovementRocket()
    {
        if (!isHitting && !isDunking && !isSuperWeapon && !gameController.GameFinished && superWeaponRocket > 0)
        {
            isHitting = true;
            superWeaponRocket -= 1;
            uiController.UpdateSuperWeapons();
            audioSource.PlayOneShot(sfxAttack);
            armAnimator.SetTrigger("Rocket");
        }
    }

    // Method from animation fire notify
    public void FinishedWithRocket()
    {
        // Public and never called in this class; clears isSuperWeapon and shows the arm sprite
        // again.
        isSuperWeapon = false;
        armSprite.enabled = true;
    }

    //Superwpon1: Flamethrower
    private void MovementFlamethrower()
    {
        // Unlike grenade and rocket, the flamethrower is refused mid-jump and sets isSuperWeapon.
        // That flag then blocks jump, dunk and every super weapon, but not a plain swing, until
        // FinishedWithFlamethrowerFire.
        if (!isHitting && !isJumping && !isDunking && !isSuperWeapon && !gameController.GameFinished && superWeaponFlamethrower > 0)
        {
            superWeaponFlamethrower -= 1;
            uiController.UpdateSuperWeapons();
            isSuperWeapon = true;
            audioSource.PlayOneShot(sfxAttack);
            bodyAnimator.SetTrigger("Flamethrower");
            armSprite.enabled = false;

            //Tne flamethrower fire
            GameObject firePlayer = Instantiate(flamethrowerFirePrefab, gameObject.transform.position + new Vector3(3.85f, 0.17f, 0f), flamethrowerFirePrefab.transform.rotation) as GameObject;
            // Parenting makes the fire, spawned 3.85 units ahead, move with the running player.
            firePlayer.transform.SetParent(gameObject.transform);
        }
    }

    //Finish fight with flamethrower
    public void FinishedWithFlamethrowerFire()
    {
        // Fires the Run trigger whatever the current isRunning value is.
        isSuperWeapon = false;
        bodyAnimator.SetTrigger("Run");
        armSprite.enabled = true;
    }
    # endregion

    # endregion

    # region Player damaged
    /// <summary>
    /// Damage and pickups are checked in two separate chains. Each kind of damage has its dodge:
    /// dunking avoids bottles, a swing avoids enemies and a jump avoids tire fire.
    /// </summary>
    public void OnTriggerEnter(Collider col)
    {
        //Bottle collision
        if (col.CompareTag("Bottle"))
        {
            if (!isDunking)
            {
                PlayerHitted(bottleDamage);
                // The bottle is destroyed only when it does damage; one passed during a dunk is
                // left alone.
                Destroy(col.gameObject);
                GameObject bottleCrashSpawn = Instantiate(bottleCrashPrefab, gameObject.transform.position + new Vector3(1f, 0.4f, 0f), bloodPrefab.transform.rotation) as GameObject;
                Destroy(bottleCrashSpawn, 1.5f);
                audioSource.PlayOneShot(sfxBottleCrash);
            }
        }
        else if (col.CompareTag("Enemy"))
        {
            if (!isHitting)
            {
                PlayerHitted(enemyDamage);
                armAnimator.SetTrigger("Hitted");
                bodyAnimator.SetTrigger("Hitted");
            }
        }
        //Tire fire
        else if (col.CompareTag("TireFire"))
        {
            if (!isJumping)
            {
                PlayerHitted(tireDamage);
                GameObject fireSpawn = Instantiate(fireDamagePrefab, gameObject.transform.position + new Vector3(1f, -0.3f, 0f), fireDamagePrefab.transform.rotation) as GameObject;
                Destroy(fireSpawn, 1.5f);
                audioSource.PlayOneShot(sfxTireDamage);
            }
        }

        if (col.CompareTag("PowerupGranade"))
        {
            // Pickups never stack: a count above zero stays as it is, but the powerup is destroyed
            // either way.
            if (superWeaponGranade <= 0)
            {
                superWeaponGranade = 1;
                uiController.UpdateSuperWeapons();
            }
            Destroy(col.gameObject);
        }
        else if (col.CompareTag("PowerupFlamethrower"))
        {
            if (superWeaponFlamethrower <= 0)
            {
                superWeaponFlamethrower = 1;
                uiController.UpdateSuperWeapons();
            }
            Destroy(col.gameObject);
        }
        else if (col.CompareTag("PowerupRocket"))
        {
            if (superWeaponRocket <= 0)
            {
                superWeaponRocket = 1;
                uiController.UpdateSuperWeapons();
            }
            Destroy(col.gameObject);
        }
    }

    /// <summary>
    /// Every hit resets the combo to 1 before the death check. Life 0.2 hit for 0.25 falls to
    /// -0.05, which calls gameController.GameLost.
    /// </summary>
    private void PlayerHitted(float _lifeLost)
    {
        playerLife -= _lifeLost;
        cameraShake.Shake();
        uiController.UpdateLife();
        uiController.ComboReset();
        armAnimator.SetTrigger("Hitted");
        bodyAnimator.SetTrigger("Hitted");

        if (playerLife <= 0)
        {
            gameController.GameLost();
        }
    }
    # endregion

    public void KilledEnemyWithWeapon()
    {
        // Each weapon kill adds the current combo to the score and then raises the combo.
        uiController.ScoreUpdate();
    }
}
