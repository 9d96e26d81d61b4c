/*
 * A chained action step that asks the Carrier to unclamp, waits delay seconds, then activates
 * nextObj, if set, and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionUnclamp : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Carrier").SendMessage("OperateClamps", "unclamp");
		StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj)
        { nextObj.SetActive(true); }

        gameObject.SetActive(false);
    }
}
