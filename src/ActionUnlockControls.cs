/*
 * Gives the player control by sending SetControls true to GameManager and calling GameData's
 * HideBannerA, then after delay seconds activates nextObj and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionUnlockControls : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("GameManager").SendMessage("SetControls", true);
        GameData.gD.HideBannerA();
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
