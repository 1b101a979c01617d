using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the screen in on the main menu when the player goes home.
/// </summary>
public class ButtonScript2 : MonoBehaviour
{
    public Image fadeImage;
    public GameObject mainMenu;

    /// <summary>
    /// Shows the main menu and the fade image, and takes its alpha from 1 to 0 over about a
    /// second, then hides it.
    /// </summary>
    public void Fade()
    {
        mainMenu.SetActive(true);
        fadeImage.gameObject.SetActive(true);
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        Color c = fadeImage.color;
        for (float a = 1f; a > 0f; a -= Time.deltaTime)
        {
            c.a = a;
            fadeImage.color = c;
            yield return null;
        }
        c.a = 0f;
        fadeImage.color = c;
        fadeImage.gameObject.SetActive(false);
    }
}
