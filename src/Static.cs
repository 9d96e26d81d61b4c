/*
 * Plays its AudioSource when a Play message arrives; since Play is private, that message comes
 * through SendMessage.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Static : MonoBehaviour
{

    private AudioSource sfx;

    // Use this for initialization
    void Start()
    {
        sfx = GetComponent<AudioSource>();
    }

    void Play()
    {
        sfx.Play();
    }
}
