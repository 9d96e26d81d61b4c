/*
 * A chained action step that hides uiObj at once, then after delay seconds activates nextObj, if
 * any, and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionHideUI : MonoBehaviour
{
    public GameObject uiObj;
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        uiObj.SetActive(false);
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
