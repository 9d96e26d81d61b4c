using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades its Image to black over fadeTime, then loads the scene it was sent.
/// </summary>
[RequireComponent(typeof(Image))]
public class Fader : MonoBehaviour
{
    public float fadeTime = 1.0f;

    void Fade(string sceneName)
    {
        StartCoroutine(FadeOut(sceneName));
    }

    IEnumerator FadeOut(string sceneName)
    {
        Image image = GetComponent<Image>();
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            image.color = new Color(0, 0, 0, t / fadeTime);
            yield return null;
        }
        image.color = new Color(0, 0, 0, 1);
        SceneManager.LoadScene(sceneName);
    }
}
