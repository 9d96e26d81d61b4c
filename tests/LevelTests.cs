/*
 * Loads level scenes by name and checks what level start, failure, restart, the menu buttons,
 * craft change, checkpoints and the saved game leave behind. The things checked include the moon
 * and level number parsed from the scene name, analytics events, shown ads, panel visibility, the
 * time scale and the save file. Saved-game values carry over from one Load to the next within a
 * test, and the play counter and the ad test depend on that. After Engine.Reset the values come
 * back from the file instead.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Level start and end, the level buttons, craft change, checkpoints and the saved game.</summary>
public class LevelTests : SceneTest
{
    [Fact]
    public void LevelStartCopiesCraftsCountsSurvivorsParsesTheSceneAndSaves()
    {
        // Two LoneSurvivor-tagged objects give the 0/2 counter. The name LvlE03 gives moon europa
        // and level 3, which is sent as StartEuropaLvl_3 with value 3.
        Load("LvlE03", () => { Obj("Survivor").tag = "LoneSurvivor"; Obj("Survivor").tag = "LoneSurvivor"; });

        Assert.Equal(new[] { Find("Lander") }, GM.playerObjs);
        Assert.Same(Find("Lander"), GM.playerObj);
        Assert.Equal("0/2", Get<Text>("LoneSurvivorText").text);
        Assert.Equal("europa", GD.moon);
        Assert.Equal(3, GD.europaLevel);
        Assert.Contains("StartEuropaLvl_3:3", GameAnalyticsSDK.GameAnalytics.events);
        // Starting a level counts a play and writes the save file, while the controls stay off.
        Assert.Equal(1, GD.noPlays);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gamedata.json")));
        Assert.False(GM.controlsActive);
    }

    [Fact]
    public void GanymedeSceneNamesSetTheGanymedeLevel()
    {
        // A G in the name selects Ganymede, and the Europa level keeps its default of 0.
        Load("LvlG04");
        Assert.Equal("ganymede", GD.moon);
        Assert.Equal(4, GD.ganymedeLevel);
        Assert.Equal(0, GD.europaLevel);
        Assert.Contains("StartGanymedeLvl_4:4", GameAnalyticsSDK.GameAnalytics.events);
    }

    [Fact]
    public void NonLevelSceneShowsControlsAndSetsGravity()
    {
        // With isLevel false the controls come on at once and gravity is set to -3.
        Load("LvlEIntro", () => Get<LevelSpecific>("LevelSpecific").isLevel = false);
        Assert.True(GM.controlsActive);
        Assert.True(Find("Controls").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(-3f, Physics2D.gravity.y);
        // Fuel never ends a non-level scene.
        GM.fuel = 0;
        Engine.Run(5);
        Assert.False(GM.gameFailedObj.activeSelf);
    }

    [Fact]
    public void VideoAdPlaysFromTheFourthStartUnlessBoughtOrEuropaLevelOne()
    {
        // Plays 1 to 3 show no ad and play 4 shows a video. Play 5 is Europa level 1 and play 6
        // has ads bought, so neither shows one, though both still count toward noPlays 6.
        for (int i = 0; i < 3; i++) Load("LvlE02");
        Assert.Empty(Ads.AdService.shown);
        Load("LvlE02");
        Assert.Equal(new[] { "video" }, Ads.AdService.shown);
        Load("LvlE01");
        Assert.Single(Ads.AdService.shown);
        GD.iapAdsRemoved = true;
        Load("LvlE02");
        Assert.Single(Ads.AdService.shown);
        Assert.Equal(6, GD.noPlays);
    }

    [Fact]
    public void FuelOutTurnsControlsOffThenShowsTheFailurePanelFourSecondsLater()
    {
        Load();
        Engine.Run(1);
        Assert.True(GM.controlsActive);
        GameObject landerControls = Find("Controls").transform.GetChild(0).gameObject;
        Assert.True(landerControls.activeSelf);
        // One second of main engine halves the bar. After 1.2 s more the fuel sits at 0 rather
        // than below it, and the controls and the lander's set switch off.
        Hold("s", 1);
        Assert.InRange(Find("FuelBar").transform.localScale.x, 0.45f, 0.55f);
        Hold("s", 1.2f);
        Assert.Equal(0, GM.fuel);
        Assert.False(GM.controlsActive);
        Assert.False(landerControls.activeSelf);
        // The failure panel waits about four seconds: hidden at 3.5 s, shown by 4.1 s, with the
        // in-game UI and controls hidden.
        Engine.Run(3.5f);
        Assert.False(GM.gameFailedObj.activeSelf);
        Engine.Run(0.6f);
        Assert.True(GM.gameFailedObj.activeSelf);
        Assert.False(GM.uiManagerObj.activeSelf);
        Assert.False(GM.controlManagerObj.activeSelf);
    }

    /// <summary>
    /// An x of 760 or -760, or a y of 760, ends the run within 4.5 s; x 740 with y -5000 does not.
    /// </summary>
    [Theory]
    [InlineData(760, 0, true)]
    [InlineData(-760, 0, true)]
    [InlineData(0, 760, true)]
    [InlineData(740, -5000, false)]
    public void LeavingTheBoundsEndsTheRun(float x, float y, bool ends)
    {
        Load();
        Get<Rigidbody2D>("Lander").gravityScale = 0;
        Find("Lander").transform.position = new Vector3(x, y, 0);
        Engine.Run(4.5f);
        Assert.Equal(ends, GM.gameFailedObj.activeSelf);
    }

    [Fact]
    public void RestartUsesTheCheckpointAndFadesToTheSameScene()
    {
        // Restarting with checkpoint 2 set marks it used and undoes the pause from BtnOptions.
        // About a second of fade later the same scene is loaded, with a different instance than
        // before.
        Load("LvlE02");
        GameManager first = GM;
        GameData.checkpointNo = 2;
        GM.BtnOptions();
        GM.BtnRestart();
        Assert.True(GameData.checkpointUsed);
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1.1f);
        Assert.Equal("LvlE02", SceneManager.GetActiveScene().name);
        Assert.NotSame(first, GM);
        Assert.Contains("BtnRestartEuropaLvl_2:2", GameAnalyticsSDK.GameAnalytics.events);

        // The menu button fades to the Menu scene in the same way.
        GM.BtnMenu();
        Engine.Run(1.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RestartWithoutACheckpointLeavesCheckpointUnused()
    {
        Load();
        // No checkpoint was set in this run, so restart leaves checkpointUsed false.
        GM.BtnRestart();
        Assert.False(GameData.checkpointUsed);
    }

    [Fact]
    public void OptionsPauseAndResumeAndPauseKeyTakesAScreenshot()
    {
        Load();
        // Options pauses the game: the time scale is 0 and Time.time does not move over a second
        // of frames. A second press resumes.
        GM.BtnOptions();
        Assert.True(GM.gameOptionsObj.activeSelf);
        Assert.Equal(0, Time.timeScale);
        float t = Time.time;
        Engine.Run(1);
        Assert.Equal(t, Time.time);
        GM.BtnOptions();
        Assert.False(GM.gameOptionsObj.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // The p key writes a screenshot, seen as a CaptureScreenshot line in the log.
        Tap("p");
        Assert.Contains("CaptureScreenshot C:/Users/EVTARO/Documents/Videos/LRM/Screens/screen_", log.ToString());
    }

    [Fact]
    public void RemoveAdsSendsItsEventAndTheStoreRefuses()
    {
        Load();
        // The remove-ads button sends its analytics event, the purchase fails, and the flag stays
        // false.
        GM.BtnRemoveAds();
        Assert.Contains("BtnRemoveAdsEuropa:1", GameAnalyticsSDK.GameAnalytics.events);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'lrm.iap.ads'", log.ToString());
        Assert.False(GD.iapAdsRemoved);
    }

    [Fact]
    public void CraftChangeSwapsActiveCraftCameraSettingsButtonsAndControls()
    {
        // With two crafts in play, c moves from the lander to the cargo buggy. That sets zoom 60,
        // clears mainBtn and shows control set 1 in place of set 0.
        Play(() => new[] { Find("Lander"), Craft<CargoBuggy>("CargoBuggy").gameObject });
        Assert.True(Find("Controls").transform.GetChild(0).gameObject.activeSelf);
        GM.mainBtn = true;
        Tap("c");
        Assert.Same(Find("CargoBuggy"), GM.playerObj);
        Assert.Equal(60, GM.playerZoom);
        Assert.False(GM.mainBtn);
        Assert.False(Find("Controls").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Find("Controls").transform.GetChild(1).gameObject.activeSelf);
        // The lander no longer takes the keys.
        Hold("s", 0.2f);
        Assert.False(Get<Lander>("Lander").enginePSObj.GetComponent<ParticleSystem>().isEmitting);

        // A second c returns to the lander at zoom 50.
        Tap("c");
        Assert.Same(Find("Lander"), GM.playerObj);
        Assert.Equal(50, GM.playerZoom);

        // An ActionPlayerChange step selects craft index 1 one frame after it is activated.
        GameObject step = Obj("Step", null, false);
        step.AddComponent<ActionPlayerChange>().playerIndex = 1;
        step.SetActive(true);
        Engine.Step();
        Assert.Same(Find("CargoBuggy"), GM.playerObj);
    }

    [Fact]
    public void SetCheckpointShowsTheMarkerWhichHidesItselfAfterASecondTheFirstTime()
    {
        Load();
        // The first checkpoint sets checkpointNo and shows the marker next frame, then hides it
        // within 1.1 s.
        GM.SetCheckpoint(1);
        Assert.Equal(1, GameData.checkpointNo);
        Engine.Step();
        Assert.True(GM.checkpointObj.activeSelf);
        Engine.Run(1.1f);
        Assert.False(GM.checkpointObj.activeSelf);
        Engine.Run(1);
        // A later checkpoint keeps the marker up longer: still shown at 1.5 s and gone by 2.1 s.
        GM.SetCheckpoint(2);
        Engine.Run(1.5f);
        Assert.True(GM.checkpointObj.activeSelf);
        Engine.Run(0.6f);
        Assert.False(GM.checkpointObj.activeSelf);
    }

    [Fact]
    public void AfterARestartCheckPointManagerRestoresCraftsAndStartsTheCheckpointStep()
    {
        // Setting checkpointNo 1 before loading makes the scene start from checkpoint 1, as after
        // a restart.
        GameData.checkpointNo = 1;
        Load(LevelScene.Name, () =>
        {
            Carrier carrier = Craft<Carrier>("Carrier");
            Find("LevelSpecific").GetComponent<LevelSpecific>().playerObjs = new[] { Find("Lander"), carrier.gameObject };
            Transform saved = Obj("Saved").transform;
            saved.position = new Vector3(30, 40, 0);
            saved.rotation = Quaternion.Euler(0, 0, 90);
            GameObject manager = Obj("CheckPointManager");
            CheckPointManager m = manager.AddComponent<CheckPointManager>();
            m.startObj = new[] { Obj("Start0", null, false), Obj("Start1", null, false) };
            m.checkPoint = new CheckState[2];
            // Entry i of a checkpoint's data goes to craft i. The lander takes the saved position
            // and rotation, and the carrier opens its doors and lowers its feet.
            m.checkPoint[1].data = new[] { new SaveState { tra = saved }, new SaveState { doorOpen = true, footDown = true } };
        });
        Assert.Equal(new Vector3(30, 40, 0).ToString(), Find("Lander").transform.position.ToString());
        Assert.Equal(90, Find("Lander").transform.rotation.eulerAngles.z, 3);
        Carrier c = Get<Carrier>("Carrier");
        // Door slider 4 and foot 0.5 are the same speeds the h and g keys set when opening the
        // doors and lowering the feet.
        Assert.Equal(4, c.door[0].GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.Equal(0.5f, c.foot[0].GetComponent<SliderJoint2D>().motor.motorSpeed);

        // Showing the UI through ActionShowUI also starts checkpoint 1's step and removes the
        // other start object.
        GM.uiManagerObj.SetActive(false);
        Obj("ShowUI", null, false).AddComponent<ActionShowUI>().gameObject.SetActive(true);
        Engine.Step();
        Assert.True(GM.uiManagerObj.activeSelf);
        Assert.True(Find("Start1").activeSelf);
        Assert.Null(Find("Start0"));
    }

    [Fact]
    public void SavedGameSurvivesANewRunWithoutTheCheckpoint()
    {
        Load();
        GD.iapSandbox = true;
        GD.europaLevelStars[2] = 3;
        GM.SetCheckpoint(3);
        GD.Save();
        // Save writes only its listed fields, so the checkpoint set here is not in the file.
        Assert.DoesNotContain("checkpoint", File.ReadAllText(Path.Combine(Application.persistentDataPath, "gamedata.json")));

        // After Engine.Reset the next load reads the file back: the flag and stars return, the
        // play count goes on to 2, and the new scene sets the moon to ganymede.
        Engine.Reset();
        Load("LvlG01");
        Assert.True(GD.iapSandbox);
        Assert.Equal(3, GD.europaLevelStars[2]);
        Assert.Equal(2, GD.noPlays);
        Assert.Equal("ganymede", GD.moon);
    }
}
