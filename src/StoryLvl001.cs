/*
 * Plays a short story only from checkpoint 0, in zero gravity: after 4 s storyObj 0 and 1 fade,
 * and 2 s later storyObj 2 appears. From a later checkpoint it hides the first two at once and
 * shows the third.
 */
using UnityEngine;
using System.Collections;

public class StoryLvl001 : MonoBehaviour
{

    public GameObject[] storyObj;

    // Use this for initialization
    void Start()
    {
        if(GameData.checkpointNo == 0)
        { Physics2D.gravity = new Vector3(0.0f, 0.0f); }

        if (GameData.checkpointNo == 0)
        { StartCoroutine(Story()); }
        else { storyObj[0].SetActive(false); storyObj[1].SetActive(false); storyObj[2].SetActive(true); }
    }

    IEnumerator Story()
    {
        yield return new WaitForSeconds(4.0f);
        storyObj[0].SendMessage("Fade");
        storyObj[1].SendMessage("Fade");

        yield return new WaitForSeconds(2.0f);
        storyObj[2].SetActive(true);
    }
}
