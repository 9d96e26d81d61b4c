/*
 * Ends the game once the player rises above this object's height: it plays a chime, disables
 * controls, hides the game UI and shows the completion screen, a single time.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ObjectiveExit : MonoBehaviour
{
    GameObject gameManagerObj;
    GameManager gameManagerScr;

    AudioSource completedSfx;

    bool triggered = false;

    // Start is called before the first frame update
    void Start()
    {
        gameManagerObj = GameObject.Find("GameManager");
        gameManagerScr = gameManagerObj.GetComponent<GameManager>();
        completedSfx = GetComponent<AudioSource>();

        gameManagerScr.radarObj.SendMessage("SetObjective", gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (triggered == false)
        {
           // Only height is compared, so horizontal distance does not matter.
           if (gameManagerScr.playerObj.transform.position.y > transform.position.y)
            {
                completedSfx.Play();
                triggered = true;
                gameManagerScr.SetControls(false);
                gameManagerScr.uiManagerObj.SetActive(false);
                gameManagerScr.gameCompleteObj.SetActive(true);
            }          
        }
    }
}
