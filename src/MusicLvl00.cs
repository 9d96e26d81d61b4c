/*
 * Fades its music in or out: volume starts at 0 and moves by fadeSpeed per second, toward 1 while
 * state is true and toward 0 after Fade(false).
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicLvl00 : MonoBehaviour
{

    private AudioSource music;
    public float fadeSpeed;
    private float volume;

    private bool state = true;

    // Use this for initialization
    void Start()
    {
        music = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (state)
        {
            // Example: fadeSpeed 0.5 reaches full volume in two seconds.
            volume += fadeSpeed * Time.deltaTime;
            if (volume > 1.0f) { volume = 1.0f; }
        }
        else
        {
            volume -= fadeSpeed * Time.deltaTime;
            if (volume < 0.0f) { volume = 0.0f; }
        }

        music.volume = volume;
    }

    void Fade(bool v)
    {
        state = v;
    }
}
