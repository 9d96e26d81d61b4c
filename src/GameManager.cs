/*
 * Runs one level scene. On start it copies the player list from the scene's LevelSpecific object
 * and counts tagged lone survivors. It then activates the first player and, outside levels, shows
 * the controls and lowers gravity. It also reads the moon and level from the scene name, logs an
 * analytics event, may play an ad and saves GameData. Each physics step it passes fuel to the fuel
 * bar and ends the game on empty fuel, a wreck or leaving the bounds. EndGame then swaps the UI
 * for the failure screen after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// True for a playable level; when false, Start turns the controls on itself and the fuel and
    /// wreck checks in FixedUpdate are skipped.
    /// </summary>
    public bool isLevel;
    /// <summary>
    /// Held-state flags for the on-screen controls; PlayerChange clears all ten so no press carries
    /// over to a newly selected player.
    /// </summary>
    public bool lhsBtn;
    public bool rhsBtn;
    public bool lhsDirBtn;
    public bool rhsDirBtn;
    public bool mainBtn;
    public bool gearBtn;
    public bool doorBtn;
    public bool upBtn;
    public bool downBtn;
    public bool magnetBtn;

    public bool controlsActive;

    public GameObject faderObj;
    public GameObject cameraObj;
    public GameObject controlManagerObj;
    public GameObject uiManagerObj;
    public GameObject radarObj;
    public GameObject fuelObj;
    public GameObject checkpointObj;
    public GameObject loneSurvivorTextObj;
    public GameObject gameFailedObj;
    public GameObject gameOptionsObj;
    public GameObject gameCompleteObj;

    /// <summary>
    /// Fraction sent to the fuel bar each step; at or below zero inside a level it ends the game.
    /// </summary>
    public float fuel = 1.0f;
    public bool wrecked;

    public GameObject[] playerObjs;
    public GameObject playerObj;
    /// <summary>
    /// Index of playerObj within playerObjs, kept in step by PlayerChange so PlayerCycle knows
    /// where to continue.
    /// </summary>
    int playerIndex;
    public float playerSpeed;
    public float playerRot;
    public float playerZoom = 40.0f;
    public float viewOffset = 40.0f;
    /// <summary>
    /// Latches once an ending is triggered so EndGame is started only once.
    /// </summary>
    bool gameEnded;

    public int loneSurvivorMax;
    public int loneSurvivorCount;
    public bool loneSurvivorCollected;

    public bool damaged;

    void Start()
    {
        Application.targetFrameRate = 60;
        Time.timeScale = 1.0f;

        // A scene without an object named LevelSpecific carrying this component makes this line
        // throw.
        LevelSpecific lvlSpecificScript = GameObject.Find("LevelSpecific").GetComponent<LevelSpecific>();
        isLevel = lvlSpecificScript.isLevel;

        playerObjs = new GameObject[lvlSpecificScript.playerObjs.Length];
        for (int i = 0; i < lvlSpecificScript.playerObjs.Length; i++)
        {
            playerObjs[i] = lvlSpecificScript.playerObjs[i];
        }

        // Must be set before PlayerChange(0), because PlayerChange deactivates the current
        // playerObj first.
        playerObj = lvlSpecificScript.playerObjs[0];

        // The total to collect is the number of tagged objects present at start.
        loneSurvivorMax = GameObject.FindGameObjectsWithTag("LoneSurvivor").Length;
        UpdateLoneSurvivorText();

        PlayerChange(0);

        if (!isLevel)
        {
            SetControls(true);

            uiManagerObj.SetActive(true);
            // Non-level scenes run with a gravity of -3 on y.
            Physics2D.gravity = new Vector3(0.0f, -3.0f);
        }

        // records the moon and level being played and logs it to analytics
        string currentSceneName = SceneManager.GetActiveScene().name;
        // Names starting with LvlE or LvlG set the moon, and a two-digit suffix sets the level,
        // e.g. LvlG03 gives ganymede, level 3. Other names change neither. A name shorter than
        // four characters, or a matching one shorter than six, makes Substring throw.
        if (currentSceneName.Substring(0, 4) == "LvlE")
        {
            GameData.gD.moon = "europa";
            if (currentSceneName.Substring(0, 6) == "LvlE01") { GameData.gD.europaLevel = 1; }
            if (currentSceneName.Substring(0, 6) == "LvlE02") { GameData.gD.europaLevel = 2; }
            if (currentSceneName.Substring(0, 6) == "LvlE03") { GameData.gD.europaLevel = 3; }
            if (currentSceneName.Substring(0, 6) == "LvlE04") { GameData.gD.europaLevel = 4; }
            if (currentSceneName.Substring(0, 6) == "LvlE05") { GameData.gD.europaLevel = 5; }
            if (currentSceneName.Substring(0, 6) == "LvlE06") { GameData.gD.europaLevel = 6; }

            Debug.Log("GameManager europaLevel = " + GameData.gD.europaLevel);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartEuropaLvl_" + GameData.gD.europaLevel, GameData.gD.europaLevel);
        }
        if (currentSceneName.Substring(0, 4) == "LvlG")
        {
            GameData.gD.moon = "ganymede";
            if (currentSceneName.Substring(0, 6) == "LvlG01") { GameData.gD.ganymedeLevel = 1; }
            if (currentSceneName.Substring(0, 6) == "LvlG02") { GameData.gD.ganymedeLevel = 2; }
            if (currentSceneName.Substring(0, 6) == "LvlG03") { GameData.gD.ganymedeLevel = 3; }
            if (currentSceneName.Substring(0, 6) == "LvlG04") { GameData.gD.ganymedeLevel = 4; }
            if (currentSceneName.Substring(0, 6) == "LvlG05") { GameData.gD.ganymedeLevel = 5; }
            if (currentSceneName.Substring(0, 6) == "LvlG06") { GameData.gD.ganymedeLevel = 6; }

            Debug.Log("GameManager ganymedeLevel = " + GameData.gD.ganymedeLevel);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartGanymedeLvl_" + GameData.gD.ganymedeLevel, GameData.gD.ganymedeLevel);
        }

        GameData.gD.noPlays++;
        // An ad video plays from the fourth play on, unless ads were bought or the stored Europa
        // level is 1; e.g. noPlays 4 with europaLevel 2 plays it.
        if (GameData.gD.noPlays > 3 && !GameData.gD.iapAdsRemoved && GameData.gD.europaLevel != 1)
        {
            GameData.gD.PlayVideoA();
        }

        GameData.gD.Save();
    }


    //================ fixed
    void FixedUpdate()
    {
        if (Input.GetKeyDown("c"))
        {
            PlayerCycle();
        }

        // start pause
        if (Input.GetKeyDown("p"))
        {
            BtnPause();
        }

        // Nothing below runs until a player object is set.
        if (playerObj)
        {
            if (fuelObj.activeInHierarchy)
            {
                fuelObj.SendMessage("UpdateBar", fuel);
            }

            if (!gameEnded && isLevel)
            {
                // Running out of fuel or being wrecked ends the game only inside a level.
                if (fuel <= 0.0f || wrecked == true)
                {
                    gameEnded = true;
                    SetControls(false);
                    StartCoroutine(EndGame());
                }
            }

            if (!gameEnded)
            {
                // This bounds check applies in every scene: x outside -750 to 750 or y above 750
                // ends the game, with no lower limit on y.
                if (playerObj.transform.position.x < -750.0f || playerObj.transform.position.x > 750.0f || playerObj.transform.position.y > 750.0f)
                {
                    gameEnded = true;
                    SetControls(false);
                    StartCoroutine(EndGame());
                }
            }
        }
    }

    public void BtnRestart()
    {
        // records checkpoint
        if (GameData.checkpointNo > 0)
        {
            GameData.checkpointUsed = true;
        }

        // Clears any options pause before the fader reloads the scene by name.
        Time.timeScale = 1.0f;
        GameData.gD.HideBannerA();
        Scene currentScene = SceneManager.GetActiveScene();
        faderObj.SendMessage("Fade", currentScene.name);

        if (GameData.gD.moon == "europa")
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BtnRestartEuropaLvl_" + GameData.gD.europaLevel, GameData.gD.europaLevel);
        }
        if (GameData.gD.moon == "ganymede")
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BtnRestartGanymedeLvl_" + GameData.gD.ganymedeLevel, GameData.gD.ganymedeLevel);
        }
    }

    public void BtnMenu()
    {
        Time.timeScale = 1.0f;
        GameData.gD.HideBannerA();
        faderObj.SendMessage("Fade", "Menu");
    }

    public void BtnOptions()
    {
        // Opening options freezes time with a timeScale of 0; closing it restores 1.
        if (gameOptionsObj.activeInHierarchy)
        {
            gameOptionsObj.SetActive(false);
            Time.timeScale = 1.0f;
        }
        else
        {
            gameOptionsObj.SetActive(true);
            Time.timeScale = 0.0f;
        }
    }

    public void BtnPause()
    {
        // Saves a screenshot named with the current Time.time to a fixed folder; nothing here
        // pauses the game.
        UnityEngine.ScreenCapture.CaptureScreenshot("C:/Users/EVTARO/Documents/Videos/LRM/Screens/screen_" + Time.time + ".png");
    }

    public void BtnRemoveAds()
    {
        Debug.Log("remove ads btn press");
        GameData.gD.HideBannerA();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BtnRemoveAdsEuropa", GameData.gD.europaLevel);
        Purchaser.iap.BuyIapAds();
    }

    /// <summary>
    /// Sends Activate(false) to the old player and Activate(true) to the new one, then gives the
    /// control manager the new player's name. v must be a valid index into playerObjs.
    /// </summary>
    public void PlayerChange(int v)
    {
        cameraObj.SendMessage("SmoothTrigger");
        playerObj.SendMessage("Activate", false);
        playerObj = playerObjs[v];
        playerObj.SendMessage("Activate", true);
        playerIndex = v;

        controlManagerObj.SendMessage("SetControls", playerObj.name);

        lhsBtn = false;
        rhsBtn = false;
        lhsDirBtn = false;
        rhsDirBtn = false;
        mainBtn = false;
        gearBtn = false;
        doorBtn = false;
        upBtn = false;
        downBtn = false;
        magnetBtn = false;
    }

    public void PlayerCycle()
    {
        // Wraps past the end, e.g. with three players index 2 goes to 0.
        int i = playerIndex + 1;
        if (i == playerObjs.Length)
        {
            i = 0;
        }
        PlayerChange(i);
    }

    public void SetControls(bool v)
    {
        Debug.Log("set controls " + v);

        controlsActive = v;

        // ShowControls is called only when the object carries a ControlManager.
        if (controlManagerObj.GetComponent<ControlManager>())
        {
            controlManagerObj.GetComponent<ControlManager>().ShowControls(v);
        }
    }

    public void UpdateLoneSurvivorText()
    {
        // Shown as collected over total, e.g. 2/5.
        loneSurvivorTextObj.GetComponent<Text>().text = loneSurvivorCount.ToString() + "/" + loneSurvivorMax.ToString();
    }

    /// <summary>
    /// Stores v in the static checkpoint slot that BtnRestart checks, then shows the checkpoint
    /// marker for two seconds.
    /// </summary>
    public void SetCheckpoint(int v)
    {
        Debug.Log("set checkpoint " + v + "");
        GameData.checkpointNo = v;
        checkpointObj.SetActive(true);
        StartCoroutine(HideCheckpoint());
    }

    IEnumerator HideCheckpoint()
    {
        // WaitForSeconds runs on scaled time, so an options pause also delays hiding the marker.
        yield return new WaitForSeconds(2.0f);
        checkpointObj.SetActive(false);
    }

    IEnumerator EndGame()
    {
        // Four seconds pass before the game UI and controls are hidden and the failure screen
        // appears.
        yield return new WaitForSeconds(4.0f);
        uiManagerObj.SetActive(false);
        controlManagerObj.SetActive(false);
        gameFailedObj.SetActive(true);
    }
}
