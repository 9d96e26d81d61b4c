/*
 * On start, calls the method named functionName on msgObj once, passing the bool value.
 */
using UnityEngine;

public class ActionSendMessage : MonoBehaviour
{
    public GameObject msgObj;
    public string functionName;
    public bool value;

    // Use this for initialization
    void Start()
    {
		msgObj.SendMessage(functionName, value);
    }
}
