/*
 * Blinks the first child on and off forever from a coroutine started on each enable. After
 * startDelay it waits delayOff, shows the child for delayOn, hides it again and repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlash : MonoBehaviour
{

    public bool randomStart;
    public float startDelay;
    public float delayOff;
    public float delayOn;

    private GameObject lightObj;

    // Start is called before the first frame update
    void Start()
    {
        if (randomStart)
        {
            // The int overload excludes 20, so the delay is a multiple of 0.05 from 0 to 0.95
            // seconds.
            startDelay = Random.Range(0, 20) / 20f;
        }
        lightObj = gameObject.transform.GetChild(0).gameObject;
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start, so that first wait uses the inspector
        // startDelay rather than the random one.
        StartCoroutine(Flash());
    }

    private void OnDisable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Flash()
    {
        
        yield return new WaitForSeconds(startDelay);
        bool loop = true;
        while (loop)
        {          
            yield return new WaitForSeconds(delayOff);
            lightObj.SetActive(true);
            yield return new WaitForSeconds(delayOn);
            lightObj.SetActive(false);
        }
    }
}
