/*
 * Runs the opening story in zero gravity: it shows storyObj 0 at 6 s and storyObj 1 at 10 s, fades
 * both at 16 s and shows storyObj 2 at 18 s.
 */
using UnityEngine;
using System.Collections;

public class StoryLvl000 : MonoBehaviour
{

    /// <summary>
    /// Needs at least three entries.
    /// </summary>
    public GameObject[] storyObj;

    // Use this for initialization
    void Start()
    {
        Physics2D.gravity = new Vector3(0.0f, 0.0f);

        StartCoroutine(Story());
    }

    IEnumerator Story()
    {
        int i = 0;

        yield return new WaitForSeconds(6.0f);
        storyObj[i].SetActive(true);
        i++;

        yield return new WaitForSeconds(4.0f);
        storyObj[i].SetActive(true);
        i++;

        yield return new WaitForSeconds(6.0f);
        storyObj[0].SendMessage("Fade");
        storyObj[1].SendMessage("Fade");

        yield return new WaitForSeconds(2.0f);
        storyObj[2].SetActive(true);
    }
}
