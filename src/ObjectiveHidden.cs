/*
 * An invisible step in the objective chain: it has no radar entry and no sound. When the player
 * enters triggerDist, it can disable controls and, after a second, activates nextObj and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveHidden : MonoBehaviour
{
    GameObject gameManagerObj;
    GameManager gameManagerScr;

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

        if (name == "CarrierObjective")
        {
            triggerDist = 20f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (triggered == false)
        {
            if (Vector2.Distance(gameManagerScr.playerObj.transform.position, transform.position) < triggerDist)
            {
                triggered = true;
                if (disableControls == true)
                {
                    gameManagerScr.SetControls(false);
                }
                // Unlike the other objectives, there is no speed, tilt or fuel check before moving
                // on.
                StartCoroutine(Story());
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
