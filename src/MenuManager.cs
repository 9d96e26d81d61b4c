/*
 * Runs the main menu. Update eases a sliding panel toward destX with SmoothDamp and moves the star
 * background by a tenth of that offset for parallax. The button handlers either change destX to
 * show another page, start a level through the Fader, or flip a GameData setting, save it and
 * reload the Menu scene. The v and d keys toggle the video and dev settings the same way as their
 * buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class MenuManager : MonoBehaviour
{
    public float destX;
    public float currentX;

    public float velocity = 0.0f;
    public float smoothTime;

    public GameObject slideObj;

    public GameObject starsObj;

    public GameObject europaDialogObj;

    // Start is called before the first frame update
    void Start()
    {
        currentX = slideObj.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        // velocity is kept between frames by ref, which lets SmoothDamp ease in and out instead of
        // jumping.
        currentX = Mathf.SmoothDamp(currentX, destX, ref velocity, smoothTime);
        slideObj.transform.position = new Vector3(currentX, slideObj.transform.position.y, slideObj.transform.position.z);
        starsObj.transform.position = new Vector3(currentX/10, starsObj.transform.position.y, starsObj.transform.position.z);

        if (Input.GetKeyDown("v"))
        {
            BtnVideo();
        }

        if (Input.GetKeyDown("d"))
        {
            BtnDev();
        }
    }

    /// <summary>
    /// Clears the checkpoint fields in GameData before asking the Fader to load scene s.
    /// </summary>
    public void BtnLvl(string s)
    {
        GameData.checkpointUsed = false;
        GameData.checkpointNo = 0;
        GameObject.Find("Fader").SendMessage("Fade", s);
    }

    public void BtnBack()
    {
        Debug.Log("back");
        destX = 0;
    }

    public void BtnFb()
    {
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=game.example");
    }

    public void BtnEuropaSandboxDialog()
    {
        if (europaDialogObj.activeInHierarchy == true)
        {
            europaDialogObj.SetActive(false);
        }
        else
        {
            europaDialogObj.SetActive(true);
        }
    }

    /// <summary>
    /// Closes or opens the dialog, hides the banner, logs an analytics event with the Europa level,
    /// then starts the sandbox purchase.
    /// </summary>
    public void BtnEuropaSandboxDialogIap()
    {
        Debug.Log("buy sandbox btn press");
        BtnEuropaSandboxDialog();
        GameData.gD.HideBannerA();
        GameAnalytics.NewDesignEvent("BtnSandbox", GameData.gD.europaLevel);
        Purchaser.iap.BuyIapSandbox();
    }

    public void BtnDev()
    {
        Debug.Log("dev");

        if (GameData.gD.dev)
        {
            GameData.gD.dev = false;
        }
        else
        {
            GameData.gD.dev = true;
        }

        // Saved before reloading Menu so the new value outlasts the scene load.
        GameData.gD.Save();
        SceneManager.LoadScene("Menu");
    }

    public void BtnVideo()
    {
        if (GameData.gD.video)
        {
            GameData.gD.video = false;
        }
        else
        {
            GameData.gD.video = true;
        }

        GameData.gD.Save();
        SceneManager.LoadScene("Menu");
    }

    public void BtnPlayEuropa()
    {
        Debug.Log("play");

        // On the first play (noPlays 0) the intro level loads directly; otherwise the panel slides
        // to the Europa page.
        if (GameData.gD.noPlays == 0)
        {
            BtnLvl("LvlEIntro");
        }
        else
        {
            destX = -266.70303f;
        }


    }

    public void BtnPlayGanyMede()
    {
        Debug.Log("play");
        // This offset is twice the Europa page offset, so pages sit about 266.7 units apart.
        destX = -533.40607f;
    }
}
