using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Points from the current craft to the objective it was sent, and shows nothing once that
/// objective is gone.
/// </summary>
[RequireComponent(typeof(Image))]
public class Radar : MonoBehaviour
{
    GameManager gameManagerScr;
    GameObject objectiveObj;

    void Start()
    {
        gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void SetObjective(GameObject v)
    {
        objectiveObj = v;
    }

    void Update()
    {
        GetComponent<Image>().enabled = objectiveObj;
        if (objectiveObj)
        {
            Vector3 d = objectiveObj.transform.position - gameManagerScr.playerObj.transform.position;
            // The arrow's up axis points at the objective.
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90);
        }
    }
}
