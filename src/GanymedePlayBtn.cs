/*
 * Makes this Ganymede play button interactable half a second after start, only when entry 1 of
 * europaLevelComplete is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GanymedePlayBtn : MonoBehaviour {

    // Use this for initialization
    void Start () {
        StartCoroutine(DelayFunc());
    }

    IEnumerator DelayFunc()
    {
        yield return new WaitForSeconds(0.5f);
        if (GameData.gD.europaLevelComplete[1]) { this.GetComponent<Button>().interactable = true; }
    }
}
