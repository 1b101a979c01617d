/*
 * Drives the player piece on a chess-like tile board. A click on a movable tile starts a turn: the
 * player turns toward the tile, plays an attack if an enemy stands there, slides onto it, and on
 * arrival settles scoring, traps and the next set of reachable tiles. The flags isRotating,
 * isMoving and animationRuning pick which phase Update runs each frame, and clicks are ignored
 * until a turn ends. currentAbility picks the move pattern: -1 gives king steps, while 2 to 5 give
 * bishop, knight, castle and queen patterns that fire projectiles at targets. Timed mode runs a
 * per-second countdown coroutine, and classic mode ends on an unshielded trap; GameOver writes
 * results to CloudVariables and the result screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Animator of the active piece; Update checks its "Attack_1" state every frame, and it is
    /// switched back to the king's animator when an ability runs out.
    /// </summary>
    public Animator aniamtor;
    public Animator enemyAnimator;

    public GameObject king;
    public GameObject queen;
    public GameObject bishop;
    public GameObject knight;
    public GameObject castle;
    /// <summary>
    /// The piece model now shown; Restart and ability expiry both set it back to king.
    /// </summary>
    public GameObject currentPiece;

    public GameObject fireBallQueen;
    public GameObject fireBallBishop;
    public GameObject fireBallKnight;
    public GameObject fireBallCastle;

    public GameObject soulStoneParticle;
    public GameObject shieldStoneParticle;

    public Transform fireSpawnPoint;

    public GameObject threatTileObject;

    /// <summary>
    /// Shared buffer that each CheckValidTiles and CheckKnightTiles call overwrites.
    /// </summary>
    public RaycastHit[] hits;

    public Transform currentTileObject;
    /// <summary>
    /// Every tile whose isMovable flag was set from the current position; on arrival the flags are
    /// cleared and the list is emptied before the next set is computed, so no tiles reachable from
    /// the old square stay clickable.
    /// </summary>
    public List<GameObject> movableTiles;

    /// <summary>
    /// When set at arrival, this tile gets enemyTileCovered = true and the reference is dropped, so
    /// it applies to one move only.
    /// </summary>
    public TileScript postThreatTile;

    public Text scoreText;
    public Text timerText;
    public Text crystalsText;
    public int timer;
    /// <summary>
    /// Seconds left in timed mode: captures add to it with a cap of 60, and unshielded traps take
    /// off 10.
    /// </summary>
    public int countDown;
    /// <summary>
    /// -1 means king movement; 2 to 5 choose the tile pattern in Update and the projectile prefab
    /// in DelayFireBlast.
    /// </summary>
    public int currentAbility = -1;
    public GameManagerScript gameManager;
    public float speed;
    public Image fadeImage;
    public float rotationSpeed;
    public float moveSpeed;
    /// <summary>
    /// Makes the click-driven GameOver call run once per round; Restart sets it back to zero.
    /// </summary>
    int clickCount = 0;

    public int soulStep;
    public int shieldStep;
    public int abilityStep;
    /// <summary>
    /// Each of soulStep, shieldStep and abilityStep counts accepted clicks while its effect is on,
    /// and the effect ends once the count reaches the limit in totalAbilityStep (5 after Restart).
    /// </summary>
    public int totalAbilityStep;

    public int enemysCapturedCount;
    public int enemysMissedCount;

    /// <summary>
    /// Tile state read at click time and used in later frames of the rotate and move phases, after
    /// the tile's own flags may have changed.
    /// </summary>
    bool movable, enemyTrap, enemyOccupied, ablityOccupied, isShooting;

    public bool gameOver;
    public bool isMoving, isMoving2, isRotating, sheild, soulMultiply, abilityActive;

    public Vector3 targetDirection;
    /// <summary>
    /// proxyTransform holds the target while the attack animation plays; once that animation ends,
    /// Update hides the enemy there and starts the move.
    /// </summary>
    public Transform targetTransform, proxyTransform;
    /// <summary>
    /// The previous tile, whose playerOccupied flag is cleared when the next move is chosen.
    /// </summary>
    GameObject lastOccupied;

    float playerPosy;

    public int currentScore, currentCrystals;
    /// <summary>
    /// Enemies hidden by captures this round; Restart turns them back on.
    /// </summary>
    public List<GameObject> enemiesCaptured;

    public ButtonScript buttonScript;

    /// <summary>
    /// True while the player animator is in "Attack_1"; it blocks new clicks and keeps the rotate
    /// phase from starting the move.
    /// </summary>
    public bool animationRuning = false;

    public AudioClip enemyAttackSound;
    public AudioClip playerAttackSound;
    public AudioClip gameOverSound;
    public AudioClip gamePlaySound;
    public AudioClip powerUpSound;

    public AudioSource musicAudioSource;
    public AudioSource soundAudioSource;
    public AudioSource gameOverSoundSource;

    public ParticleSystem bloodParticle;
    public ParticleSystem bloodDripParticle;
    public ParticleSystem swordSlashParticle;
    public ParticleSystem enchantmentCircle;
    public ParticleSystem spellCircleParticleGreen;
    public ParticleSystem spellCircleParticlePink;
    public ParticleSystem spellCircleParticleRed;
    public ParticleSystem spellCircleParticleBlue;
    public ParticleSystem spellCircleParticleWhite;

    void Awake()
    {
        // GameOver sets index 9 to 1 after more than 50 captures in classic play; that swaps in
        // the unlocked sword model.
        if (CloudVariables.importantValues[9] == 1)
        {
            normalSword.SetActive(false);
            unlockedSword.SetActive(true);
        }

        // Restart passes this enumerator to StopCoroutine in timed mode, so it is created before
        // Restart runs.
        timerCourotine = CountDown();
        // Read before Restart, which moves the camera back to this position.
        camStartPos = Camera.main.transform.position;
        // Restart uses gameManager, so the lookup and back-reference come first.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
        gameManager.playerScript = this;
        soundAudioSource = GetComponent<AudioSource>();
        musicAudioSource = gameManager.gameObject.GetComponent<AudioSource>();
        gameOverSoundSource.clip = gameOverSound;
        Restart();
        countDown = timer;
        animationRuning = false;
    }

    /// <summary>
    /// Puts the round back to its starting state: king piece, zeroed counters and effects, start
    /// position, destroyed spawned objects, reset board and camera, king moves marked around the
    /// start tile, and a fresh timer in timed mode.
    /// </summary>
    public void Restart()
    {
        if (CloudVariables.importantValues[9] == 1)
        {
            normalSword.SetActive(false);
            unlockedSword.SetActive(true);
        }

        queen.SetActive(false);
        castle.SetActive(false);
        bishop.SetActive(false);
        knight.SetActive(false);
        sheild = false;
        soulMultiply = false;
        abilityActive = false;

        shieldStoneParticle.SetActive(false);
        soulStoneParticle.SetActive(false);

        currentPiece = king;
        currentPiece.SetActive(true);
        animationOver = false;
        isShooting = false;
        clickCount = 0;

        soulStep = 0;
        shieldStep = 0;
        abilityStep = 0;
        // Sets how many moves the soul, shield and piece abilities last.
        totalAbilityStep = 5;
        countDown = timer;

        currentScore = 0;
        currentCrystals = 0;

        enemysCapturedCount = 0;
        enemysMissedCount = 0;

        scoreText.text = currentScore.ToString();
        crystalsText.text = currentCrystals.ToString();

        // Start square; GameOver measures distance from a z just above this -4.5.
        transform.position = new Vector3(-0.5f, 0f, -4.5f);
        animationRuning = false;

        currentAbility = -1;

        // Destroy Spawned Objects

        foreach (GameObject obj in gameManager.spawnedObjects)
        {
            Destroy(obj);
        }
        gameManager.spawnedObjects.Clear();

        Camera.main.transform.position = camStartPos;
        Camera.main.gameObject.GetComponent<SmoothCameraFollowScript>().max = -1000f;

        gameManager.scrollingBoardScript.Restart();
        
        gameOver = false;

        isMoving = false;
        isMoving2 = false;
        isRotating = false;

        // Eight unit rays mark the tiles next to the start square, matching the king pattern
        // Update uses after each move.
        CheckValidTiles(new Vector3(0f, 0f, 1f), 1);
        CheckValidTiles(new Vector3(0f, 0f, -1f), 1);
        CheckValidTiles(new Vector3(1f, 0f, 0f), 1);
        CheckValidTiles(new Vector3(-1f, 0f, 0f), 1);

        CheckValidTiles(new Vector3(1f, 0f, 1f), 1);
        CheckValidTiles(new Vector3(-1f, 0f, 1f), 1);
        CheckValidTiles(new Vector3(-1f, 0f, -1f), 1);
        CheckValidTiles(new Vector3(1f, 0f, -1f), 1);

        currentScore = 0;
        currentCrystals = 0;

        if (enemiesCaptured != null)
        {
            // Re-enables every enemy that a capture hid during the previous round.
            foreach (GameObject enemy in enemiesCaptured)
            {
                enemy.SetActive(true);
            }
        }
        

        enemiesCaptured.Clear();

        if (!gameManager.classicPlay)
        {
            // A stopped or finished IEnumerator picks up where it left off if started again, so a
            // new one is built for the new round.
            StopCoroutine(timerCourotine);
            timerCourotine = CountDown();
            StartTimer();
            timerSlider.gameObject.SetActive(true);
        }
        else
        {
            timerSlider.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Marks tiles along one ray as movable and adds them to movableTiles once each. It stops after
    /// the first enemy-occupied tile, so that enemy can be captured but tiles behind it can't be
    /// reached. Every collider the ray meets is expected to have a TileScript.
    /// </summary>
    void CheckValidTiles(Vector3 direction, int distance)
    {
        // RaycastAll returns hits in no guaranteed order, so they are sorted nearest first for the
        // slide to stop at the first enemy-occupied tile.
        hits = Physics.RaycastAll(transform.position, direction, distance);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                hits[i].transform.GetComponent<TileScript>().isMovable = true;

                if (!movableTiles.Contains(hits[i].transform.gameObject))
                {
                    movableTiles.Add(hits[i].transform.gameObject);
                }

                if (hits[i].transform.GetComponent<TileScript>().enemyOccupied) break;
            } 
            else
            {
                print("no raycast");
            }
        }

    }

    /// <summary>
    /// Marks only the farthest tile hit along a knight offset such as (-1, 0, 2), and only when at
    /// least three colliders were crossed; fewer hits mark nothing. Enemy-occupied tiles in between
    /// don't block the jump.
    /// </summary>
    void CheckKnightTiles(Vector3 direction, int distance)
    {
        hits = Physics.RaycastAll(transform.position, direction, distance);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        if (hits.Length > 0)
        {
            if (hits[hits.Length - 1].collider != null)
            {
                if (hits.Length >= 3)
                {
                    hits[hits.Length - 1].transform.GetComponent<TileScript>().isMovable = true;

                    if (!movableTiles.Contains(hits[hits.Length - 1].transform.gameObject))
                    {
                        movableTiles.Add(hits[hits.Length - 1].transform.gameObject);
                    }
                }
            }
        }      

    }

    void Update()
    {
        // While the attack clip plays, the other phases are held back through animationRuning.
        if (aniamtor.GetCurrentAnimatorStateInfo(0).IsName("Attack_1"))
        {
            animationRuning = true;
        }
        else
        {
            // The attack clip has ended with a pending target: hide the enemy on that tile, clear
            // its flag and start moving. The cached enemyOccupied field stays true, so arrival
            // still scores the capture.
            if (proxyTransform != null) 
            {
                isMoving = true;

                if(targetTransform.GetComponent<TileScript>().enemyObject != null)
                {
                    targetTransform.GetComponent<TileScript>().enemyObject.GetComponent<EnemyScript>().UncheckValidTiles();
                    targetTransform.GetComponent<TileScript>().enemyObject.SetActive(false);
                    targetTransform.GetComponent<TileScript>().enemyObject.transform.rotation = Quaternion.identity;
                    targetTransform.GetComponent<TileScript>().enemyOccupied = false;
                }

                
            }
            animationRuning = false;
        }

        if (!gameOver)
        {
            // Only accepted when no turn phase is running.
            if (Input.GetMouseButtonDown(0) && !isMoving && !isRotating && !animationRuning && !isMoving2)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit) && hit.collider != null)
                {
                    // Whatever the mouse ray hits is expected to carry a TileScript.
                    movable = hit.collider.GetComponent<TileScript>().isMovable;
                    enemyTrap = hit.collider.GetComponent<TileScript>().enemyTileCovered;
                    enemyOccupied = hit.collider.GetComponent<TileScript>().enemyOccupied;
                    ablityOccupied = hit.collider.GetComponent<TileScript>().abilityOccupied;
                    if (movable)
                    {
                        if (lastOccupied != null) lastOccupied.GetComponent<TileScript>().playerOccupied = false;
                        targetTransform = hit.transform;
                        isRotating = true;
                        isShooting = false;

                        // Step counters advance per accepted click. Example: the shield is on with
                        // shieldStep 0; clicks one to five raise it to 5, and the sixth click
                        // raises it to 6, which is over 5 and turns the shield off before that
                        // move lands.
                        if(soulMultiply)
                        {
                            soulStep++;
                        }

                        if (soulStep > totalAbilityStep)
                        {
                            soulStep = 0;
                            soulMultiply = false;
                            soulStoneParticle.SetActive(false);
                        }

                        if (sheild)
                        {
                            shieldStep++;
                        }

                        if (shieldStep> totalAbilityStep)
                        {
                            shieldStep = 0;
                            sheild = false;
                            shieldStoneParticle.SetActive(false);
                        }

                        // abilityStep is compared on arrival: the move whose click brings it to 5
                        // still uses the ability's pattern, then the king returns.
                        if (abilityActive)
                        {
                            abilityStep++;
                        }
                    }

                }
            }
            else if (!isMoving && isRotating)
            {
                // Runs every frame of the rotate phase when the target holds an enemy. The slash
                // and blood effects belong to the king (ability -1), and proxyTransform queues the
                // enemy removal for when the clip ends.
                if (enemyOccupied)
                {
                    soundAudioSource.clip = playerAttackSound;
                    soundAudioSource.PlayDelayed(0.25f);
                    aniamtor.Play("Attack_1");

                    if(currentAbility == -1)
                    {
                        swordSlashParticle.gameObject.SetActive(false);
                        swordSlashParticle.gameObject.SetActive(true);
                    }

                    animationRuning = true;

                    proxyTransform = targetTransform;

                    if(currentAbility == -1)
                    {
                        StartCoroutine(DelayBloodSplat(0.5f, targetTransform.position + new Vector3(0f, 0.35f, 0f), transform.rotation));
                    }

                    
                }

                targetDirection = targetTransform.position - transform.position;
                targetDirection.Normalize();

                float step = speed * Time.deltaTime;
                // Yaw measured from +z toward +x; a target straight along +x gives Atan2(1, 0) =
                // 90 degrees.
                float angle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
                // A fixed fraction per frame, not scaled by deltaTime, so the turn slows as it
                // nears the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, angle, 0f), rotationSpeed);

                

                // A dot near 1 counts as aligned.
                if (Quaternion.Dot(transform.rotation, Quaternion.Euler(0f, angle, 0f)) > 0.9999f)
                {                    
                    // Ability pieces fire one projectile per turn, guarded by isShooting, in place
                    // of the sword slash.
                    if (!isShooting && enemyOccupied && currentAbility != -1)
                    {
                        StartCoroutine(DelayFireBlast(0.5f));
                        isShooting = true;
                    }

                    // While the attack clip runs, isMoving stays false; the top of Update sets it
                    // once the clip ends.
                    if(!animationRuning)
                    {
                        isMoving = true;
                    }
                    
                    isRotating = false;
                }

                // q and -q are the same rotation, so a dot near -1 also counts as aligned.
                if (Quaternion.Dot(transform.rotation, Quaternion.Euler(0f, angle, 0f)) < -0.9999f)
                {                    
                    if (!isShooting && enemyOccupied && currentAbility != -1)
                    {
                        StartCoroutine(DelayFireBlast(0.5f));
                        isShooting = true;
                    }

                    if (!animationRuning)
                    {
                        isMoving = true;
                    }
                    isRotating = false;
                }

            }
            else if (isMoving && !isRotating)
            {
                // Cleared so the post-attack branch at the top of Update stops firing.
                proxyTransform = null;
                float fixedSpeed = speed * Time.deltaTime;
                // MoveTowards returns the exact target once within one step, so the equality test
                // below does end the move.
                transform.position = Vector3.MoveTowards(transform.position, targetTransform.position, fixedSpeed);
                if (transform.position == targetTransform.position )
                {
                    isMoving = false;
                    currentTileObject = targetTransform;
                    targetTransform.GetComponent<TileScript>().playerOccupied = true;
                    lastOccupied = targetTransform.gameObject;

                    if (postThreatTile != null)
                    {
                        postThreatTile.enemyTileCovered = true;
                        postThreatTile = null;
                    }


                    foreach (GameObject tile in movableTiles)
                    {
                        tile.GetComponent<TileScript>().isMovable = false;
                    }
                    movableTiles.Clear();


                    // Done before the pattern choice, so the move on which the ability runs out is
                    // followed by king tiles.
                    if (abilityStep >= totalAbilityStep) currentAbility = -1;

                    if (currentAbility == -1)
                    {
                        CheckValidTiles(new Vector3(0f, 0f, 1f), 1);
                        CheckValidTiles(new Vector3(0f, 0f, -1f), 1);
                        CheckValidTiles(new Vector3(1f, 0f, 0f), 1);
                        CheckValidTiles(new Vector3(-1f, 0f, 0f), 1);

                        CheckValidTiles(new Vector3(1f, 0f, 1f), 1);
                        CheckValidTiles(new Vector3(-1f, 0f, 1f), 1);
                        CheckValidTiles(new Vector3(-1f, 0f, -1f), 1);
                        CheckValidTiles(new Vector3(1f, 0f, -1f), 1);
                    }

                    else if (currentAbility == 2)
                    {
                        CheckValidTiles(new Vector3(1f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, -1f), 7);
                        CheckValidTiles(new Vector3(1f, 0f, -1f), 7);
                    }

                    else if (currentAbility == 3)
                    {
                        CheckKnightTiles(new Vector3(-1f, 0f, 2f), 2);
                        CheckKnightTiles(new Vector3(-2f, 0f, 1f), 2);
                        CheckKnightTiles(new Vector3(-2f, 0f, -1f), 2);
                        CheckKnightTiles(new Vector3(-1f, 0f, -2f), 2);
                        CheckKnightTiles(new Vector3(1f, 0f, -2f), 2);
                        CheckKnightTiles(new Vector3(2f, 0f, -1f), 2);
                        CheckKnightTiles(new Vector3(1f, 0f, 2f), 2);
                        CheckKnightTiles(new Vector3(2f, 0f, 1f), 2);
                    }
                    else if (currentAbility == 4)
                    {
                        CheckValidTiles(new Vector3(0f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(0f, 0f, -1f), 7);
                        CheckValidTiles(new Vector3(1f, 0f, 0f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, 0f), 7);
                    }
                    else if (currentAbility == 5)
                    {
                        CheckValidTiles(new Vector3(0f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(0f, 0f, -1f), 7);
                        CheckValidTiles(new Vector3(1f, 0f, 0f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, 0f), 7);

                        CheckValidTiles(new Vector3(1f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, 1f), 7);
                        CheckValidTiles(new Vector3(-1f, 0f, -1f), 7);
                        CheckValidTiles(new Vector3(1f, 0f, -1f), 7);
                    }

                    // Arriving with no time left ends the game.
                    if (countDown <= 0)
                    {
                        gameOver = true;
                    }

                    // Uses the enemyOccupied value read at click time, because the tile's own flag
                    // was already cleared when the attack ended.
                    if (enemyOccupied)
                    {
                        int t = targetTransform.GetComponent<TileScript>().enemyType;

                        // Type 1 gives +2 score, +2 s, +1 crystal; type 2 gives +5, +5 s, +2; type
                        // 3 gives +7, +7 s, +3. Any other type is still counted as captured but
                        // adds nothing.
                        if(t == 1)
                        {
                            currentScore += 2;
                            countDown += 2;
                            currentCrystals++;
                        }
                        else if(t == 2)
                        {
                            currentScore += 5;
                            currentCrystals += 2;
                            countDown += 5;
                        }
                        else if(t == 3)
                        {
                            currentScore += 7;
                            currentCrystals += 3;
                            countDown += 7;
                        }

                        // Example: 57 s plus a type 2 capture is 62, which is capped at 60.
                        if (countDown >= 60) countDown = 60;

                        enemysCapturedCount++;
                        enemiesCaptured.Add(targetTransform.GetComponent<TileScript>().enemyObject);
                        scoreText.text = currentScore.ToString();
                        crystalsText.text = currentCrystals.ToString();
                        targetTransform.GetComponent<TileScript>().enemyObject.SetActive(false);
                        targetTransform.GetComponent<TileScript>().enemyObject.transform.rotation = Quaternion.identity;
                        targetTransform.GetComponent<TileScript>().enemyOccupied = false;
                    }

                    // A trap tile: the shield blocks the penalty; without it, classic mode ends at
                    // once and timed mode loses 10 s (8 s becomes -2, which ends the game), and
                    // the tile turns red.
                    if (enemyTrap)
                    {
                        bool turnOffGameOver = false;

                        if (sheild)
                        {
                            turnOffGameOver = true;
                        }
                        else {
                            if (gameManager.classicPlay)
                            {
                                gameOver = true;
                            }
                            else
                            {
                                countDown -= 10;
                                if (countDown <= 0) gameOver = true;
                            }
                            targetTransform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }

                        // The first entry of enemyThreatList is taken as the attacker, so the list
                        // must not be empty when enemyTileCovered is set.
                        Transform enemyTransform = targetTransform.GetComponent<TileScript>().enemyThreatList[0].transform;

                        targetDirection = transform.position - enemyTransform.position;
                        targetDirection.Normalize();
                        float angle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
                        enemyTransform.rotation = Quaternion.Euler(0f, angle - 180f, 0f);

                        

                        
                        soundAudioSource.clip = enemyAttackSound;

                        soundAudioSource.PlayDelayed(0.5f);
                        enemyAnimator = targetTransform.GetComponent<TileScript>().enemyThreatList[0].GetComponentInChildren<Animator>();
                        enemyAnimator.Play("Attack_2");
                        // The player only plays the death clip in classic mode without a shield.
                        if(gameManager.classicPlay && !turnOffGameOver) aniamtor.Play("Die_2");

                        // StopWithDelay gets true only when the trap was not blocked by the
                        // shield.
                        if (turnOffGameOver)
                        {
                            gameManager.StopWithDelay(false);
                        }
                        else {
                            gameManager.StopWithDelay(true);
                        }

                        // Sets animationOver after 2 s, and the game-over click path waits for it.
                        StartCoroutine(WaitForAnimation(2f));
                    }
                    
                    // Ability over: swap the model and animator back to the king and toggle the
                    // white spell circle off and on so its effect plays again.
                    if (abilityStep >= totalAbilityStep)
                    {
                        abilityStep = 0;
                        abilityActive = false;
                        currentPiece.SetActive(false);
                        
                        currentPiece = king;
                         currentPiece.SetActive(true);
                        
                        aniamtor = king.GetComponent<Animator>();

                        currentAbility = -1;
                        spellCircleParticleWhite.gameObject.SetActive(false);
                        spellCircleParticleWhite.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            
            // After the trap animation delay, the first click shows the result screen; clickCount
            // stops any later clicks from calling it again.
            if (gameOver && clickCount <= 0 && Input.GetMouseButtonDown(0) && animationOver)
            {
                GameOver();
                clickCount++;
            }
        }
    }

    /// <summary>
    /// Shows the result screen, updates the stored best score, crystals and unlock flags, saves
    /// through GooglePlayGamesScript, and posts the best score to the leaderboard for the current
    /// mode.
    /// </summary>
    void GameOver()
    {
        // Index 0 keeps the best score across rounds.
        if (CloudVariables.importantValues[0] < currentScore) CloudVariables.importantValues[0] = currentScore;
        buttonScript.gameOverScreen.SetActive(true);
        buttonScript.scoreAchievedText.text = scoreText.text;
        buttonScript.highestScoreText.text = CloudVariables.importantValues[0].ToString();
        buttonScript.enemiesCapturedText.text = enemysCapturedCount.ToString();
        buttonScript.enemiesEvadedText.text = enemysMissedCount.ToString();

        // Distance is z travelled past -4.4589, clamped at zero: a final z of 10.5 shows "14.96
        // km".
        float dist = gameObject.transform.position.z - -4.4589f;
        if (dist < 0f) dist = 0f;

        buttonScript.distanceText.text = dist.ToString("F2") + " km";
        
        buttonScript.gameScene.SetActive(false);

        // Each crystal adds 100 to index 1, so 7 crystals add 700.
        CloudVariables.importantValues[1] += currentCrystals * 100;
        buttonScript.coinsAchievedText.text = currentCrystals.ToString();

        if(enemysCapturedCount > 50 && gameManager.classicPlay) CloudVariables.importantValues[9] = 1;
        // Index 8 is set to 1 when no enemies were captured and more than 25 were missed in
        // classic play.
        if (enemysCapturedCount == 0 && enemysMissedCount > 25 && gameManager.classicPlay) CloudVariables.importantValues[8] = 1;

        GooglePlayGamesScript.Instance.saveName = "StarsInLevels";
        GooglePlayGamesScript.Instance.SaveData();

        if (!gameManager.classicPlay)
        {
            StopCoroutine(timerCourotine);
            countDown = timer;

            // The value posted is the stored best score, not this round's score.
            GooglePlayGamesScript.AddScoreToLeaderBoard("YOUR_TIMED_LEADERBOARD_ID", CloudVariables.importantValues[0]);
        }
        else
        {
            GooglePlayGamesScript.AddScoreToLeaderBoard("YOUR_CLASSIC_LEADERBOARD_ID", CloudVariables.importantValues[0]);
        }
    }

    public void StartTimer()
    {
        // Runs the stored enumerator, which Restart replaces before each timed round.
        StartCoroutine(timerCourotine);
    }

    public void StopTimer()
    {
        StopCoroutine(timerCourotine);
        countDown = timer;
    }

    /// <summary>
    /// Each second, shows countDown on the slider and then lowers it by one; at or below zero it
    /// sets gameOver and calls GameOver directly, without the click path.
    /// </summary>
    IEnumerator CountDown()
    {
        countDown = timer;
        while (countDown >= 0)
        {
            yield return new WaitForSeconds(1f);
            timerSlider.value = countDown;
            countDown--;

            if(countDown <= 0)
            {
                gameOver = true;
                GameOver();
            }
        }
    }

    /// <summary>
    /// After the delay, spawns blood at the target and destroys it after its start lifetime; while
    /// soulMultiply is on, an enchantment circle is also spawned for 1 s.
    /// </summary>
    IEnumerator DelayBloodSplat(float seconds, Vector3 pos, Quaternion dir)
    {
        yield return new WaitForSeconds(seconds);
        ParticleSystem ps = Instantiate(bloodParticle, pos, dir);
        Destroy(ps.gameObject, ps.startLifetime);

        if(soulMultiply)
        {
            ParticleSystem ps1 = Instantiate(enchantmentCircle, pos, dir);
            Destroy(ps1.gameObject, 1f);
        }
    }

    /// <summary>
    /// After the delay, hides the shield particle object.
    /// </summary>
    IEnumerator DelayShieldBlast(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        shieldStoneParticle.SetActive(false);
    }

    /// <summary>
    /// currentAbility is read after the delay, so the projectile matches the ability active at fire
    /// time; -1 spawns nothing. Each projectile starts at fireSpawnPoint, faces where the player
    /// faces and gets a reference back to this script.
    /// </summary>
    IEnumerator DelayFireBlast(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Every projectile is pushed with a force of 500.
        int force = 500;

        if(currentAbility == 5)
        {
            GameObject ball = Instantiate(fireBallQueen, fireSpawnPoint.position, transform.rotation);
            ball.GetComponent<ETFXProjectileScript>().playerScript = this;
            ball.GetComponent<Rigidbody>().AddForce(ball.transform.forward * force);
        }
        else if(currentAbility == 4)
        {
            GameObject ball = Instantiate(fireBallCastle, fireSpawnPoint.position, transform.rotation);
            ball.GetComponent<ETFXProjectileScript>().playerScript = this;
            ball.GetComponent<Rigidbody>().AddForce(ball.transform.forward * force);
        }
        else if(currentAbility == 3)
        {
            GameObject ball = Instantiate(fireBallKnight, fireSpawnPoint.position, transform.rotation);
            ball.GetComponent<ETFXProjectileScript>().playerScript = this;
            ball.GetComponent<Rigidbody>().AddForce(ball.transform.forward * force);
        }
        else if(currentAbility == 2)
        {
            GameObject ball = Instantiate(fireBallBishop, fireSpawnPoint.position, transform.rotation);
            ball.GetComponent<ETFXProjectileScript>().playerScript = this;
            ball.GetComponent<Rigidbody>().AddForce(ball.transform.forward * force);
        }


    }

    /// <summary>
    /// Marks the trap animation as finished so the game-over click can go ahead.
    /// </summary>
    IEnumerator WaitForAnimation(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        animationOver = true;
    }

    Vector3 camStartPos;
    bool animationOver = false;

    IEnumerator timerCourotine;

    /// <summary>
    /// Shown only in timed mode, where CountDown fills it.
    /// </summary>
    public Slider timerSlider;

    /// <summary>
    /// Awake and Restart swap these when index 9 of CloudVariables.importantValues is 1.
    /// </summary>
    public GameObject normalSword, unlockedSword;
}
