/*
 * When a 2D joint on this object breaks, reports breakType to the parent's DamageReceiver, shows
 * the optional particle object and plays the required AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class Hinge : MonoBehaviour
{
    public string breakType;

    public GameObject particleObj;
    AudioSource breakSfx;

    // Use this for initialization
    void Start()
    {
        breakSfx = GetComponent<AudioSource>();
    }

    void OnJointBreak2D(Joint2D brokenJoint)
    {
        transform.parent.SendMessage("DamageReceiver", breakType);

        if (particleObj)
        {
            particleObj.SetActive(true);
        }

        breakSfx.Play();
    }
}
