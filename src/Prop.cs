/*
 * Breaks apart when one of its joints snaps: it shows the explosion object, pushes the body it
 * first collided with away from this prop, and hides each object in disableObj.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
    public GameObject explosionObj;
    public GameObject[] disableObj;

    bool broken = false;
    bool exploded;
    Collision2D impactedObj;

    private void OnJointBreak2D(Joint2D brokenJoint)
    {
        exploded = true;
        if (explosionObj)
        {
            explosionObj.SetActive(true);
        }

        if (impactedObj != null && impactedObj.rigidbody != null)
        {
            // The push is 100 times the offset between the two, so bodies farther away are pushed
            // harder.
            impactedObj.rigidbody.AddForce((impactedObj.transform.position - transform.position) * 100f);
        }

        for(int i = 0; i < disableObj.Length;i++)
        {
            disableObj[i].SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Only the first collision is remembered, since broken is set after any collision.
        if (broken == false && explosionObj)
        {
            impactedObj = other;
        }
        broken = true;
    }
}
