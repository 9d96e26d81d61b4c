/*
 * Checks the main menu scene from end to end. Menu registers and loads a scene that holds
 * GameData, Purchaser, Fader and MenuManager, plus whatever the extra callback adds, then steps
 * once. LevelButton builds a level button whose text and four star objects start inactive. Shows
 * reads back what a LevelBtn switched on as a short string, so tests can compare button states
 * directly. Saved flags are read through GD, and several tests load the menu twice to see what a
 * reloaded menu, or a new run after Engine.Reset, reads back.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu, the level select buttons and purchasing.</summary>
public class MenuTests : SceneTest
{
    /// <summary>Loads a "Menu" scene: the saved game, the store, the Fader and the menu, plus extra.</summary>
    static MenuManager Menu(Action extra = null)
    {
        // The scene is registered again on every call, so each call can supply its own extra
        // objects before the scene is loaded.
        Engine.RegisterScene("Menu", () =>
        {
            Obj("GameData").AddComponent<GameData>();
            Obj("Purchaser").AddComponent<Purchaser>();
            Obj("Fader").AddComponent<Fader>();
            MenuManager m = Obj("MenuManager").AddComponent<MenuManager>();
            m.slideObj = Obj("Slide");
            m.starsObj = Obj("MenuStars");
            // The sandbox dialog starts hidden, so a test can tell whether BtnEuropaSandboxDialog
            // showed it.
            m.europaDialogObj = Obj("SandboxDialog", null, false);
            m.smoothTime = 0.3f;
            // Extra runs inside the scene build, after the MenuManager is set up, so the added
            // buttons exist before the first step.
            extra?.Invoke();
        });
        SceneManager.LoadScene("Menu");
        // One step lets the new components run their startup before the caller looks up the
        // MenuManager.
        Engine.Step();
        return Get<MenuManager>("MenuManager");
    }

    static void LevelButton(string moon, int level)
    {
        GameObject o = Obj(moon + level);
        o.AddComponent<Image>();
        o.AddComponent<Button>();
        LevelBtn b = o.AddComponent<LevelBtn>();
        b.moon = moon;
        b.level = level;
        b.lockedImg = new Sprite();
        // The text and star objects start inactive, so Shows reports only what LevelBtn itself
        // turned on.
        b.textObj = Obj(moon + level + "Text", o, false);
        b.textObj.AddComponent<Text>();
        b.stars0Obj = Obj(moon + level + "Stars0", o, false);
        b.stars1Obj = Obj(moon + level + "Stars1", o, false);
        b.stars2Obj = Obj(moon + level + "Stars2", o, false);
        b.stars3Obj = Obj(moon + level + "Stars3", o, false);
    }

    /// <summary>What a level button shows: "locked", or its number and the star objects shown.</summary>
    static string Shows(string name)
    {
        LevelBtn b = Get<LevelBtn>(name);
        // A button counts as locked only when it shows lockedImg and its Button is disabled.
        // Otherwise the result is the shown text, then "*", then the indexes of the active star
        // objects. For example, text "1" with only Stars3 active gives "1*3".
        if (b.GetComponent<Image>().sprite == b.lockedImg && !b.GetComponent<Button>().enabled) return "locked";
        string stars = "";
        GameObject[] all = { b.stars0Obj, b.stars1Obj, b.stars2Obj, b.stars3Obj };
        for (int i = 0; i < 4; i++) if (all[i].activeSelf) stars += i;
        return (b.textObj.activeSelf ? b.textObj.GetComponent<Text>().text : "") + "*" + stars;
    }

    [Fact]
    public void MenuSlidesToEachMoonAndBackAndFirstPlayGoesToTheIntro()
    {
        MenuManager m = Menu();
        // A leftover checkpoint must be cleared by the first Europa play, which reaches the intro
        // scene after a fade of about a second.
        GameData.checkpointNo = 2;
        m.BtnPlayEuropa();
        Assert.Equal(0, GameData.checkpointNo);
        Engine.Run(1.1f);
        Assert.Equal("LvlEIntro", SceneManager.GetActiveScene().name);

        // With one play recorded, the Europa button slides the menu instead. The slide moves
        // -266.7 per moon, so Ganymede sits at -533.4, and the stars move a tenth as far, to
        // -26.67.
        GD.noPlays = 1;
        m = Menu();
        m.BtnPlayEuropa();
        Engine.Run(2);
        Assert.Equal(-266.7, m.slideObj.transform.position.x, 1);
        Assert.Equal(-26.67, m.starsObj.transform.position.x, 1);
        m.BtnPlayGanyMede();
        Engine.Run(2);
        Assert.Equal(-533.4, m.slideObj.transform.position.x, 1);
        m.BtnBack();
        Engine.Run(2);
        Assert.Equal(0, m.slideObj.transform.position.x, 1);

        // BtnLvl loads the named level once the fade has finished.
        m.BtnLvl("LvlE02");
        Engine.Run(1.1f);
        Assert.Equal("LvlE02", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DevAndVideoTogglesAreSavedReloadTheMenuAndSurviveANewRun()
    {
        MenuManager first = Menu();
        // Tapping "d" turns dev on and reloads the menu, which is why a different MenuManager is
        // found afterwards.
        Tap("d");
        Assert.True(GD.dev);
        Assert.NotSame(first, Get<MenuManager>("MenuManager"));
        // Each tap of "v" toggles video, so three taps leave it on, and the new run after
        // Engine.Reset reads it back.
        Tap("v");
        Assert.True(GD.video);
        Tap("v");
        Assert.False(GD.video);
        Tap("v");

        Engine.Reset();
        Menu();
        Assert.True(GD.dev);
        Assert.True(GD.video);
    }

    [Fact]
    public void ShareLinkAndSandboxDialogAndItsRefusedPurchase()
    {
        MenuManager m = Menu();
        // The share button only shows up as a logged OpenURL call in the captured console output.
        m.BtnFb();
        Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=game.example", log.ToString());
        m.BtnEuropaSandboxDialog();
        Assert.True(m.europaDialogObj.activeSelf);
        // Purchases are not approved at the start of each test, so this purchase fails. The dialog
        // closes, an analytics event is recorded, the failure is logged, and iapSandbox stays
        // false.
        m.BtnEuropaSandboxDialogIap();
        Assert.False(m.europaDialogObj.activeSelf);
        Assert.Contains("BtnSandbox:0", GameAnalyticsSDK.GameAnalytics.events);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'lmr.iap.sandbox'", log.ToString());
        Assert.False(GD.iapSandbox);
    }

    [Fact]
    public void IntroUnlocksEuropaLevelOneWhichANewRunShowsOnItsButton()
    {
        // The intro's last step fades to Europa on the first step, and that fade is what unlocks
        // Europa level 1 and counts one play.
        Engine.RegisterScene("LvlEIntro", () =>
        {
            Obj("GameData").AddComponent<GameData>();
            Obj("Fader").AddComponent<Fader>();
            Obj("LastStep").AddComponent<ActionFadeToScene>().moon = "europa";
        });
        SceneManager.LoadScene("LvlEIntro");
        Engine.Step();

        // Reset starts a new run, so the button states below come from saved data and not from
        // objects left in the scene.
        Engine.Reset();
        Menu(() => { LevelButton("Europa", 0); LevelButton("Europa", 1); });
        // After 0.6 seconds the buttons have updated: level index 0 shows "1" with no stars
        // ("1*0"), while index 1 is still locked.
        Engine.Run(0.6f);
        Assert.Equal("1*0", Shows("Europa0"));
        Assert.Equal("locked", Shows("Europa1"));
        Assert.Equal(1, GD.noPlays);
    }

    [Fact]
    public void LevelButtonsShowLockedOrNumberAndStarsAndDevShowsAll()
    {
        Action buttons = () =>
        {
            LevelButton("Europa", 0); LevelButton("Europa", 1); LevelButton("Europa", 2);
            LevelButton("Ganymede", 0); LevelButton("Ganymede", 1); LevelButton("Ganymede", 2);
            GameObject play = Obj("GanymedePlay");
            play.AddComponent<Button>().interactable = false;
            play.AddComponent<GanymedePlayBtn>();
        };
        Menu(buttons);
        // Indexes 0 and 2 are available. Europa 0 with 3 stars shows Stars3 ("1*3"), while 7 stars
        // turns on no star object at all ("3*"). The shown number is the index plus one.
        GD.europaLevelAvailable[0] = GD.europaLevelAvailable[2] = true;
        GD.europaLevelStars[0] = 3;
        GD.europaLevelStars[2] = 7;
        GD.ganymedeLevelAvailable[0] = GD.ganymedeLevelAvailable[2] = true;
        GD.ganymedeLevelStars[0] = 1;
        GD.ganymedeLevelStars[2] = 2;
        Engine.Run(0.6f);
        Assert.Equal("1*3", Shows("Europa0"));
        Assert.Equal("locked", Shows("Europa1"));
        Assert.Equal("3*", Shows("Europa2"));
        Assert.Equal("1*1", Shows("Ganymede0"));
        Assert.Equal("locked", Shows("Ganymede1"));
        Assert.Equal("3*2", Shows("Ganymede2"));
        // GanymedePlay stays non-interactable here. With dev on below, index 1 of both moons shows
        // "2*0" instead of locked, and GanymedePlay becomes interactable.
        Assert.False(Get<Button>("GanymedePlay").interactable);

        GD.dev = true;
        GD.europaLevelComplete[1] = true;
        Menu(buttons);
        Engine.Run(0.6f);
        Assert.Equal("2*0", Shows("Europa1"));
        Assert.Equal("2*0", Shows("Ganymede1"));
        Assert.True(Get<Button>("GanymedePlay").interactable);
    }

    [Fact]
    public void NoAdsButtonIsDimmedOnceAdsAreRemoved()
    {
        Action button = () => { GameObject o = Obj("NoAds"); o.AddComponent<Image>(); o.AddComponent<Button>(); o.AddComponent<NoAdsBtn>(); };
        Menu(button);
        Assert.Equal(1, Get<Image>("NoAds").color.a);
        // Once ads are removed, the reloaded menu dims the image to alpha 0.2 and disables the
        // button.
        GD.iapAdsRemoved = true;
        Menu(button);
        Assert.Equal(0.2f, Get<Image>("NoAds").color.a);
        Assert.False(Get<Button>("NoAds").enabled);
    }

    [Fact]
    public void OneStorePerRunAndApprovedPurchasesRemoveAdsOrUnlockTheSandbox()
    {
        Menu();
        Purchaser store = Purchaser.iap;
        Assert.True(store.IsInitialized());
        // A second menu load keeps the first Purchaser.iap and logs "KILLING PURCHASER", so the
        // run keeps a single store.
        Menu();
        Assert.Same(store, Purchaser.iap);
        Assert.Contains("KILLING PURCHASER", log.ToString());

        // With purchases approved, BuyIapAds sets iapAdsRemoved, records an analytics event, and
        // writes the flag into gamedata.json under persistentDataPath.
        UnityEngine.Purchasing.StoreStandIn.approvePurchases = true;
        GD.noPlays = 2;
        Purchaser.iap.BuyIapAds();
        Assert.True(GD.iapAdsRemoved);
        Assert.Contains("RemovedAdsEuropa:0", GameAnalyticsSDK.GameAnalytics.events);
        string file = Path.Combine(Application.persistentDataPath, "gamedata.json");
        Assert.Contains("\"iapAdsRemoved\":true", File.ReadAllText(file));

        SceneManager.LoadScene("LvlE01");
        // Buying the sandbox saves its flag, and the active scene ends up as Menu even though a
        // level was loaded first.
        Purchaser.iap.BuyIapSandbox();
        Assert.True(GD.iapSandbox);
        Assert.Contains("\"iapSandbox\":true", File.ReadAllText(file));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // A product ID the purchaser doesn't know is refused, and the refusal is logged.
        Purchaser.iap.SendMessage("BuyProductID", "lrm.iap.unknown");
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", log.ToString());
    }

    [Fact]
    public void RestoreWorksOnApplePlatformsOnly()
    {
        Menu();
        // Restore is refused on LinuxPlayer, the platform each test starts on. On IPhonePlayer it
        // goes ahead and logs its result.
        Purchaser.iap.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.ToString());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Purchaser.iap.RestorePurchases();
        Assert.Contains("RestorePurchases continuing: False", log.ToString());
    }
}
