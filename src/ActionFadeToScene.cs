/*
 * Only moon "europa" does anything: it unlocks the first Europa level, counts a play, saves
 * GameData, then asks Fader to fade to LvlE010.
 */
using UnityEngine;

public class ActionFadeToScene : MonoBehaviour
{
    public string moon;

    // Use this for initialization
    void Start()
    {
        if (moon == "europa")
        {
            GameData.gD.europaLevelAvailable[0] = true;
            GameData.gD.noPlays++;
            GameData.gD.Save();
            GameObject.Find("Fader").SendMessage("Fade", "LvlE010");
        }
    }
}
