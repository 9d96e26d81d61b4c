/*
 * On start, re-enables GameManager's UI root object and asks CheckPointManager to activate its
 * start object.
 */
using UnityEngine;

public class ActionShowUI : MonoBehaviour
{

    public float delay;

    // Use this for initialization
    void Start()
    {
        GameObject.Find("GameManager").GetComponent<GameManager>().uiManagerObj.SetActive(true);
        GameObject.Find("CheckPointManager").SendMessage("ActivateStartObj");
    }
}
