/*
 * A chained action step that turns on the Carrier's main engine by SendMessage, then after delay
 * seconds activates nextObj, if set, and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionFireCarrierEngines : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Carrier").SendMessage("SetMainEngine", true);
        StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj){nextObj.SetActive(true);}

        gameObject.SetActive(false);
    }
}
