/*
 * Button handlers that move the player between the main menu, board selection, game, game-over and
 * pause panels by switching GameObjects on and off. Awake finds the GameManager and FadeImage
 * objects by name, and every handler after it works through that game manager's mode flag, audio
 * source, sound icon and player script. Classic_Button and Blitz_Button set classicPlay, which
 * Board_1 and RestartButton read later to decide whether to show the timer text and restart the
 * player's timer. Pause and resume freeze and release game time through Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour
{

    public GameObject mainMenu, boardSelection, gameScreen, gameScene, gameOverScreen, pauseScreen;

    public Text timerText, scoreAchievedText, highestScoreText, coinsAchievedText, currentCoinsText, enemiesEvadedText, enemiesCapturedText, distanceText;
    public Image fadeImage, soundImage;

    GameManagerScript gameManager;


    private void Awake()
    {
        gameOverScreen.SetActive(false);
        // Found by object name; every handler below relies on this reference.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();

        fadeImage = GameObject.Find("FadeImage").GetComponent<Image>();

        // Timer visibility follows the mode flag as it stands when this object wakes.
        if (gameManager.classicPlay)
        { 
            timerText.gameObject.SetActive(false);
        }
        else 
        {
            timerText.gameObject.SetActive(true);
        }


        
    }

    private void Update()
    {
        
    }

    public void Classic_Button()
    {
        gameManager.classicPlay = true;
        mainMenu.SetActive(false);
        boardSelection.SetActive(true);

        // Index 1 of the shared array is shown as the coin count, so the array must be assigned
        // with at least two entries before this button is pressed.
        currentCoinsText.text = CloudVariables.importantValues[1].ToString();

    }

    public void Blitz_Button()
    {
        gameManager.classicPlay = false;
        mainMenu.SetActive(false);
        boardSelection.SetActive(true);
    }

    public void BackButtonBoardSelection()
    {
        boardSelection.SetActive(false);
        mainMenu.SetActive(true);
    }
    

    public void Board_1()
    {
        boardSelection.SetActive(false);
        gameScreen.SetActive(true);
        gameScene.SetActive(true);
        gameManager.playerScript.gameOver = false;



        if (gameManager.classicPlay)
        {
            timerText.gameObject.SetActive(false);
        }
        else if (!gameManager.classicPlay)
        {
            timerText.gameObject.SetActive(true);
            // Stopping before starting makes each timed board start restart the player's timer.
            gameManager.playerScript.StopTimer();
            gameManager.playerScript.StartTimer();
        }
       
    }

    public void RestartButton()
    {
        gameManager.audioSource.clip = gameManager.gameplayMusic;
        gameManager.audioSource.Play();
        gameScene.SetActive(true);
        gameOverScreen.SetActive(false);
        // The player is reset only after the game scene is active again and the game-over panel
        // hidden.
        gameManager.playerScript.Restart();
        if (gameManager.classicPlay)
        {
            timerText.gameObject.SetActive(false);
        }
        else if (!gameManager.classicPlay)
        {
            timerText.gameObject.SetActive(true);
            gameManager.playerScript.StopTimer();
            gameManager.playerScript.StartTimer();
        }

    }

    public void HomeButton()
    {
        gameManager.audioSource.clip = gameManager.mainmenuMusic;
        gameManager.audioSource.Play();

        gameManager.gameObject.GetComponent<ButtonScript2>().Fade();
        
        // Turning gameScene off and on in one call runs OnDisable then OnEnable on its active
        // components, leaving it shown while gameScreen stays hidden.
        gameScene.SetActive(false);
        gameScreen.SetActive(false);
        gameScene.SetActive(true);
        pauseScreen.SetActive(false);
        // PauseButton sets timeScale to 0, so leaving from the pause panel would otherwise keep
        // time frozen.
        Time.timeScale = 1;



        if (!gameManager.audioSource.mute)
        {
            gameManager.soundImage.sprite = gameManager.s1;
        }
        else
        {
            gameManager.soundImage.sprite = gameManager.s2;
        }
    }

    public void PauseButton()
    {
        // Scaled time stops: physics and WaitForSeconds halt until ResumeButton sets it back to 1.
        Time.timeScale = 0;
        pauseScreen.SetActive(true);
        gameManager.soundImage.gameObject.SetActive(true);


    }

    public void ResumeButton()
    {
        Time.timeScale = 1;
        pauseScreen.SetActive(false);
        gameManager.soundImage.gameObject.SetActive(false);
    }



    public void MuteButton()
    {
        if (!gameManager.audioSource.mute)
        {
            gameManager.audioSource.mute = true;
            // s2 marks muted and s1 unmuted, matching HomeButton.
            soundImage.sprite = gameManager.s2;
        }
        else
        {
            gameManager.audioSource.mute = false;
            soundImage.sprite = gameManager.s1;
        }

    }
}
