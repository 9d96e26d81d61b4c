/*
 * A chained action step that sends OperateDoor with true to the Carrier, waits delay seconds, then
 * activates nextObj, if set, and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionCloseDoors : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Carrier").SendMessage("OperateDoor", true);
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
