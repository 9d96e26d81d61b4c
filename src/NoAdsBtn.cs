using UnityEngine;
using UnityEngine.UI;

public class NoAdsBtn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Once ads are removed, the button is dimmed to 20% opacity and stops responding.
        if (GameData.gD.iapAdsRemoved)
        {
            Color c = gameObject.GetComponent<Image>().color;
            GetComponent<Image>().color = new Color(c.r, c.g, c.b, 0.2f);
            GetComponent<Button>().enabled = false;
        }
    }
}
