/*
 * A chained action step that sends OperateDoor true to the object named by vehicle, Carrier by
 * default, then waits delay seconds, activates nextObj and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionOpenDoors : MonoBehaviour
{
    public string vehicle = "Carrier";
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find(vehicle).SendMessage("OperateDoor", true);
        StartCoroutine(Next());
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(delay);
        if (nextObj){nextObj.SetActive(true);}

        gameObject.SetActive(false);
    }
}
