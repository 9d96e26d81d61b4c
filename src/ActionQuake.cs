/*
 * Starts a camera shake by sending Quake to the camera object that GameManager holds, then
 * activates nextObj after delay seconds.
 */
using UnityEngine;
using System.Collections;

public class ActionQuake : MonoBehaviour
{
    private GameObject gameManagerObj;
    private GameManager gameManagerScr;

    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        gameManagerObj = GameObject.Find("GameManager");
        gameManagerScr = gameManagerObj.GetComponent<GameManager>();

        gameManagerScr.cameraObj.SendMessage("Quake", 1);

        StartCoroutine(Next());
    }

    /// <summary>
    /// Unlike the other chained steps, this one stays active after handing over to nextObj.
    /// </summary>
    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj){nextObj.SetActive(true);}
    }
}
