/*
 * Shows a sequence of dialog lines next to an avatar. Start displays the first line and each Next
 * call shows the following one. After the last line the dialog hides off-screen and hands over to
 * dialogNextObj.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogScript : MonoBehaviour
{

    // avatar image, sound, text & dialog array, next dialog
    public GameObject avatarObj;
    public bool avatarLeft;
    public Sprite avatarImg;
    public GameObject soundObj;
    public bool playSound;
    public GameObject textObj;
    public string[] dialog;
    public GameObject dialogNextObj;

    private BoxCollider2D col;
    private int dialogNo;
    private Text text;

    // Use this for initialization
    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        text = textObj.GetComponent<Text>();
        text.text = dialog[0];
        if (!avatarLeft){
            // Places the avatar on the right; otherwise it keeps its scene position.
            avatarObj.transform.localPosition = new Vector3(450, 0, 0);
        }
        avatarObj.GetComponent<Image>().sprite = avatarImg;
        if (playSound){
            soundObj.SetActive(true);
        }
    }

    public void Next()
    {
        dialogNo++;
        // With three lines, the third Next call makes dialogNo 3 and ends the dialog.
        if(dialogNo >= dialog.Length)
        {
            StartCoroutine(Story());
            col.enabled = false;
        }
        else
        {
            text.text = dialog[dialogNo];
        }
    }

    IEnumerator Story()
    {
        yield return new WaitForSeconds(0.25f);
        // Moved to y -1000 to hide it before it deactivates a second later.
        transform.position = new Vector3(0, -1000, 0);

        yield return new WaitForSeconds(1.0f);
        if (dialogNextObj)
        {
            dialogNextObj.SetActive(true);
        }

        gameObject.SetActive(false);
    }
}
