/*
 * A timed step in an action chain: on start it asks the Carrier object to clamp, then after delay
 * seconds activates nextObj and switches itself off.
 */
using UnityEngine;
using System.Collections;

public class ActionClamp : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Carrier").SendMessage("OperateClamps", "clamp");
		StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj)
        {
            nextObj.SetActive(true);
        }

        gameObject.SetActive(false);
    }
}
