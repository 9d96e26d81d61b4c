/*
 * Sets up one level-select button from GameData half a second after Start. For Europa or Ganymede
 * it either shows the locked sprite and disables the button, or shows the one-based level number
 * and the star badge for the saved star count. The unlock and star arrays are indexed by level, so
 * level must be in range for the chosen moon. Any other moon string leaves the button untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LevelBtn : MonoBehaviour
{
    public string moon;
    public int level;
    public Sprite lockedImg;
    public GameObject textObj;
    public GameObject stars0Obj;
    public GameObject stars1Obj;
    public GameObject stars2Obj;
    public GameObject stars3Obj;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DelayFunc());
    }

    IEnumerator DelayFunc()
    {
        yield return new WaitForSeconds(0.5f);
        // The dev flag overrides locking, so in dev every level opens.
        if (moon == "Europa" && !GameData.gD.europaLevelAvailable[level] && !GameData.gD.dev)
        {
            GetComponent<Image>().sprite = lockedImg;
            GetComponent<Button>().enabled = false;
            
        }
        else if (moon == "Europa")
        {
            textObj.SetActive(true);
            textObj.GetComponent<Text>().text = (level + 1).ToString();

            // Only counts 0 to 3 have a badge, and any other value shows none. Level 2 with 3
            // stars shows the text 3 and stars3Obj.
            if (GameData.gD.europaLevelStars[level] == 0)
            { 
                stars0Obj.SetActive(true);
            }
            else if (GameData.gD.europaLevelStars[level] == 1)
            { 
                stars1Obj.SetActive(true);
            }
            else if(GameData.gD.europaLevelStars[level] == 2)
            { 
                stars2Obj.SetActive(true);
            }
            else if(GameData.gD.europaLevelStars[level] == 3)
            {
                stars3Obj.SetActive(true);
            }
        }

        if(moon == "Ganymede" && !GameData.gD.ganymedeLevelAvailable[level] && !GameData.gD.dev)
        {
            GetComponent<Image>().sprite = lockedImg;
            GetComponent<Button>().enabled = false;
        }
        else if (moon == "Ganymede")
        {
            textObj.SetActive(true);
            textObj.GetComponent<Text>().text = (level + 1).ToString();
            if (GameData.gD.ganymedeLevelStars[level] == 0)
            {
                stars0Obj.SetActive(true);
            }
            else if (GameData.gD.ganymedeLevelStars[level] == 1)
            {
                stars1Obj.SetActive(true);
            }
            else if (GameData.gD.ganymedeLevelStars[level] == 2)
            {
                stars2Obj.SetActive(true);
            }
            else if (GameData.gD.ganymedeLevelStars[level] == 3)
            {
                stars3Obj.SetActive(true);
            }
        }

    }
}
