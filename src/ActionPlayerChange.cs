/*
 * A chained action step that tells GameManager to switch to player playerIndex through
 * PlayerChange, then waits delay seconds, activates nextObj and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionPlayerChange : MonoBehaviour
{
    public GameObject nextObj;
    public int playerIndex;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("GameManager").SendMessage("PlayerChange", playerIndex);
        StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj){nextObj.SetActive(true);}

        gameObject.SetActive(false);
    }
}
