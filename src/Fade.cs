/*
 * Fades a full-screen black image in and back out in a coroutine, so the caller returns at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour {

    public static Fade _Fade;
    public Image fadeImage;

    void Awake()
    {
        _Fade = this;
    }

    /// <summary>
    /// The full-screen image fades in over 0.5 s, then out over 0.5 s.
    /// </summary>
    public void FadeInFadeOut()
    {
        StartCoroutine(FadeInFadeOut_E());
    }

    IEnumerator FadeInFadeOut_E()
    {
        fadeImage.gameObject.SetActive(true);
        for (int i = 0; i <= 20; i++)
        {
            // Alpha climbs 0.1 per step to 1 at i = 10, then falls back to 0 at i = 20; i = 15
            // gives 0.5.
            fadeImage.color = new Vector4(0, 0, 0, i <= 10 ? i / 10f : (20 - i) / 10f);
            yield return new WaitForSeconds(0.05f);
        }
        fadeImage.gameObject.SetActive(false);
    }
}
