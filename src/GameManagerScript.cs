/*
 * Holds the mode flag, shared references, score fields and music that ButtonScript and the player
 * script read, and takes its AudioSource in Start. StopWithDelay runs a coroutine that, after 0.75
 * seconds of scaled time, may spawn a blood particle above the player and, in classic mode after
 * game over, plays the game-over clip. MuteButton toggles the audio source and swaps the sound
 * icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{

    public bool classicPlay;

    public int gameState;

    public ScrollingBoardScript scrollingBoardScript;
    public PlayerScript playerScript;
    public ButtonScript buttonScript;

    public int highestScore, currentCoins;
    public List<GameObject> spawnedObjects;

    public Sprite s1, s2;
    public Image soundImage;
    bool mute;

    public AudioSource audioSource;
    public AudioClip mainmenuMusic, gameplayMusic;

    AudioClip clip;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        gameState = 1;
        mute = false;
    }

    // Update is called once per frame
    void Update()
    {
       
    }



    public void StopWithDelay(bool bloodSpray)
    {
        StartCoroutine(Delay(bloodSpray));
    }


    IEnumerator Delay(bool bloodSpray)
    {
        clip = audioSource.clip;


        // Uses scaled time, so while PauseButton holds timeScale at 0 this wait does not finish.
        yield return new WaitForSeconds(0.75f);
        
        // The particle spawns half a unit above the player's position at that moment.
        Vector3 pos = playerScript.gameObject.transform.position + new Vector3(0, 0.5f, 0);
        if (bloodSpray)
        {
            var newBlood = Instantiate(playerScript.bloodParticle, pos, Quaternion.identity);
            // The spawned particle object is destroyed after its start lifetime in seconds.
            Destroy(newBlood.gameObject, newBlood.startLifetime);
        }
       
        // The game-over sound plays only when a classic run is over, not when a shield held.
        if (classicPlay && playerScript.gameOver)
        {
            audioSource.clip = playerScript.gameOverSound;
            audioSource.Play();
        }

    }

    public void MuteButton()
    {
        if (!audioSource.mute)
        {
            print("kkkkkkkkkkkkkkkkkkkkkkk");
            audioSource.mute = true;
            // s2 marks muted and s1 unmuted, as in ButtonScript.
            soundImage.sprite = s2;
        }
        else
        {
            audioSource.mute = false;
            soundImage.sprite = s1;
        }

    }
}
