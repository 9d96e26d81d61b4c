/*
 * A chained action step that records checkpointNo in GameManager through SetCheckpoint, then after
 * delay seconds activates nextObj and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionSetCheckpoint : MonoBehaviour
{
    public GameObject nextObj;
    public int checkpointNo;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("GameManager").SendMessage("SetCheckpoint", checkpointNo);
        StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj){nextObj.SetActive(true);}

        gameObject.SetActive(false);
    }
}
