/*
 * Sets 2D physics gravity to 3 units downward, then after delay seconds activates nextObj and
 * deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ActionStartLevel : MonoBehaviour
{
    public GameObject nextObj;
    public float delay;

    // Use this for initialization
    void Start()
    {
        // Physics2D.gravity is a Vector2, so the Vector3 converts and its z is dropped.
        Physics2D.gravity = new Vector3(0.0f, -3.0f);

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
