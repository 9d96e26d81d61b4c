/*
 * Registers a stop point on the radar. Once the player is nearly still (speed under 0.1) within
 * triggerDist, it plays a chime and can disable controls and show a banner ad. It then judges the
 * landing: a heading between 50 and 310 degrees sets the GameManager's wrecked flag. With fuel
 * left and no wreck, the next objective appears after a second and this one is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Objective : MonoBehaviour
{
    GameObject gameManagerObj;
    GameManager gameManagerScr;

    AudioSource completedSfx;

    bool triggered = false;
    public GameObject nextObj;

    public bool disableControls = true;

    float triggerDist = 10;

    float nextObjDelay = 1f;

    // Start is called before the first frame update
    void Start()
    {
        gameManagerObj = GameObject.Find("GameManager");
        gameManagerScr = gameManagerObj.GetComponent<GameManager>();
        completedSfx = GetComponent<AudioSource>();

        gameManagerScr.radarObj.SendMessage("SetObjective", gameObject);

        // The carrier objective uses a 20-unit radius instead of 10.
        if(name == "CarrierObjective")
        {
            triggerDist = 20f;
        }


        // In video mode the marker sprite is hidden.
        if(GameData.gD.video == true)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(triggered == false)
        {
            if(gameManagerScr.playerSpeed < 0.1f)
            {
                if(Vector2.Distance(gameManagerScr.playerObj.transform.position, transform.position) < triggerDist)
                {
                    completedSfx.Play();
                    triggered = true;
                    if(disableControls == true)
                    {
                        gameManagerScr.SetControls(false);
                    }
                    // The banner appears only after more than 3 plays and when ads were not
                    // bought.
                    if(GameData.gD.noPlays > 3 && GameData.gD.iapAdsRemoved == false)
                    {
                        GameData.gD.ShowBannerA();
                    }
                    // playerRot is a z euler angle from 0 to 360, so this catches a tilt past 50
                    // degrees either way; 320 passes and 300 counts as a wreck.
                    if(gameManagerScr.playerRot > 50 && gameManagerScr.playerRot < 310)
                    {
                        gameManagerScr.wrecked = true;
                    }
                    if(gameManagerScr.fuel > 0 && gameManagerScr.wrecked == false)
                    {
                        if(nextObj)
                        {
                            StartCoroutine(Story());

                        }
                    }
                }
            }        
        }
    }

    IEnumerator Story()
    {
        yield return new WaitForSeconds(nextObjDelay);
        nextObj.SetActive(true);

        Destroy(gameObject);
    }
}
