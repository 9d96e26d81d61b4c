/*
 * Holds a hinge joint that latches onto an object tagged "Magnetic" when one of its child points
 * is within 2 units. A green, yellow or red light shows the magnet's state. SetMagnet toggles
 * between off (joint released, red) and armed (yellow), and a latch turns the light green. While
 * latched, Update releases the load if it is pulled farther than the latch distance plus
 * breakThreshold.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    HingeJoint2D magnetJoint;

    public GameObject lightGreen;
    public GameObject lightYellow;
    public GameObject lightRed;
    bool active = true;

    /// <summary>
    /// Set on latch to the distance to the connected object's transform plus breakThreshold.
    /// </summary>
    float breakDistance;
    public float breakThreshold;
  
    // Start is called before the first frame update
    void Start()
    {
        magnetJoint = GetComponent<HingeJoint2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (magnetJoint.enabled)
        {
            if(Vector2.Distance(transform.position, magnetJoint.connectedBody.transform.position) > breakDistance)
            {
                // Two calls release the joint and then re-arm, so active ends true and stays in
                // step with the caller that toggles it.
                SetMagnet();
                SetMagnet();
            }
        }
    }

    /// <summary>
    /// Any string other than "green" or "yellow" shows red.
    /// </summary>
    void SetLight(string s)
    {
        lightGreen.SetActive(false);
        lightYellow.SetActive(false);
        lightRed.SetActive(false);

        if (s == "green")
        {
            lightGreen.SetActive(true);
        }
        else if (s == "yellow")
        {
            lightYellow.SetActive(true);
        }
        else
        {
            lightRed.SetActive(true);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll) {        

        if (coll.gameObject.tag == "Magnetic" && active == true && magnetJoint.enabled == false)
        {
            // Latches to the first child of the hit body within 2 units, using that child's local
            // position as the anchor; if none is that close, nothing happens.
            for (int i = 0; i < coll.rigidbody.transform.childCount; i++)
            {
                Debug.Log("scanning");
                if (Vector2.Distance(transform.position, coll.rigidbody.transform.GetChild(i).position) < 2)
                {
                    magnetJoint.connectedBody = coll.rigidbody;
                    magnetJoint.connectedAnchor = coll.rigidbody.transform.GetChild(i).localPosition;
                    magnetJoint.enabled = true;
                    SetLight("green");

                    breakDistance = Vector2.Distance(transform.position, coll.transform.position) + breakThreshold;
                    break;
                }
            }
        }
    }

    public void SetMagnet()
    {
        if (active)
        {
            magnetJoint.enabled = false;
            active = false;
            SetLight("red");
        }
        else
        {
            active = true;
            SetLight("yellow");
        }
    }
}
