/*
 * Exercises the level scenery and scripted steps: the camera, several kinds of objective, chains
 * of action steps, story timelines, typed narrative text, dialog, music and assorted scenery
 * behaviours. Most tests either build the example level through Load or load a bare scene by name
 * and add objects by hand. They then advance simulated time with Engine.Run and Engine.Step and
 * check positions, motor speeds, active flags, sounds and logs. Step objects are created inactive
 * and linked through nextObj, so Begin on the first one starts a chain in which each step, after
 * its delay, activates the next.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>The camera, objectives, scripted steps, story and scenery.</summary>
public class SceneryTests : SceneTest
{
    static Vector3 At(float x, float y) => new Vector3(x, y, 0);

    /// <summary>Runs a step object: activates it and steps until its Start has run.</summary>
    static void Begin(GameObject step)
    {
        // Step objects are built inactive so that nothing runs early. One step after activation
        // lets Start run before the test checks anything.
        step.SetActive(true);
        Engine.Step();
    }

    [Fact]
    public void CameraFollowsWithOffsetZoomsWithSpeedMovesStarsAndQuakes()
    {
        Load();
        Rigidbody2D body = Get<Rigidbody2D>("Lander");
        // Without gravity the lander keeps 20 units per second. After 6 seconds the camera has
        // caught up: it has the lander's x, sits 10 above it because of viewOffset, has an
        // orthographic size near 70 at this speed, and the stars sit at 0.9 of the camera's x.
        body.gravityScale = 0;
        body.velocity = new Vector2(20, 0);
        GM.viewOffset = 10;
        Engine.Run(6);
        Transform cam = Find("Main Camera").transform;
        Vector3 lander = Find("Lander").transform.position;
        Assert.Equal(lander.x, cam.position.x, 0);
        Assert.Equal(lander.y + 10, cam.position.y, 0);
        Assert.InRange(Camera.main.orthographicSize, 69, 71);
        Assert.Equal(cam.position.x * 0.9f, Find("Stars").transform.position.x, 3);

        CameraScript cs = cam.GetComponent<CameraScript>();
        // The quake runs with quakeAmt 2, quakeTime 1 and quakeStep 0.1.
        cs.quakeAmt = 2; cs.quakeTime = 1; cs.quakeStep = 0.1f;
        GameObject quake = Obj("Quake", null, false);
        quake.AddComponent<ActionQuake>().nextObj = Obj("AfterQuake", null, false);
        // Shake sums, over 30 steps, how far the camera strays from its resting spot 10 above the
        // lander. A camera that holds still gives about 0, so any quake pushes the total above 1.
        float Shake()
        {
            float shake = 0;
            for (int i = 0; i < 30; i++)
            {
                Engine.Step();
                shake += Mathf.Abs(cam.position.y - Find("Lander").transform.position.y - 10);
            }
            return shake;
        }
        Begin(quake);
        Assert.True(Shake() > 1);
        // Once the quake is over, the step activates its nextObj.
        Engine.Run(0.6f);
        Assert.True(Find("AfterQuake").activeSelf);

        // A second quake in the scene shakes as hard as the first.
        GameObject again = Obj("QuakeAgain", null, false);
        // This quake has no nextObj, and it is the second quake run in the same scene.
        again.AddComponent<ActionQuake>();
        Begin(again);
        Assert.True(Shake() > 1);
    }

    [Fact]
    public void CameraTogglesFogSnowNoiseAndBloom()
    {
        // Fog starts active, snow inactive, noise enabled and bloom disabled, so one press of each
        // button should flip all four.
        Load(LevelScene.Name, () =>
        {
            GameObject cam = Find("Main Camera");
            cam.AddComponent<NoiseAndGrain>();
            cam.AddComponent<BloomOptimized>().enabled = false;
            cam.GetComponent<CameraScript>().fogObj = Obj("Fog");
            cam.GetComponent<CameraScript>().snowObj = Obj("Snow", null, false);
        });
        CameraScript cs = Get<CameraScript>("Main Camera");
        cs.fogBtn(); cs.snowBtn(); cs.NoiseBtn(); cs.BloomBtn();
        Assert.False(cs.fogObj.activeSelf);
        Assert.True(cs.snowObj.activeSelf);
        Assert.False(cs.GetComponent<NoiseAndGrain>().enabled);
        Assert.True(cs.GetComponent<BloomOptimized>().enabled);
    }

    [Fact]
    public void IntroCameraZoomsAndDriftsToTheOriginAfterASecond()
    {
        // The intro camera keeps size 50 for its first 0.9 seconds. By 3.9 seconds it has grown
        // past 100, and x has drifted from 100 toward the origin, landing between 60 and 95.
        SceneManager.LoadScene("LvlEIntro");
        GameObject cam = Obj("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 50;
        cam.transform.position = At(100, 0);
        cam.AddComponent<CameraLvlEIntro>();
        Engine.Run(0.9f);
        Assert.Equal(50, Camera.main.orthographicSize);
        Engine.Run(3);
        Assert.True(Camera.main.orthographicSize > 100);
        Assert.InRange(cam.transform.position.x, 60, 95);
    }

    [Fact]
    public void ObjectiveReachedSlowAndNearEndsControlsShowsBannerAndStartsTheNextStep()
    {
        Load();
        GD.noPlays = 5;
        Get<Rigidbody2D>("Lander").gravityScale = 0;
        GameObject next = Obj("Next", null, false);
        Find("Objective").GetComponent<Objective>().nextObj = next;
        // After the one-second start the radar image is on and pointing toward the objective.
        Engine.Run(1);
        Radar radar = Get<Radar>("Radar");
        Assert.True(radar.GetComponent<Image>().enabled);
        Assert.Equal(266.4, radar.transform.rotation.eulerAngles.z, 1);

        // Too far at rest, then near but too fast.
        Find("Lander").transform.position = At(80, 12);
        // At y 12 the lander is too far even at rest. At y 5 it is near, but 0.2 upward is still
        // too fast and controls stay on. Only at zero velocity does the objective play its sound,
        // turn controls off and show the banner.
        Get<Rigidbody2D>("Lander").velocity = new Vector2(0, 0.2f);
        Engine.Run(0.5f);
        Assert.Equal(180, radar.transform.rotation.eulerAngles.z, 0);
        Find("Lander").transform.position = At(80, 5);
        Engine.Run(0.2f);
        Assert.True(GM.controlsActive);
        Get<Rigidbody2D>("Lander").velocity = Vector2.zero;
        Engine.Run(0.1f);
        Assert.True(Get<AudioSource>("Objective").played);
        Assert.False(GM.controlsActive);
        Assert.True(Ads.AdService.bannerShown);
        // nextObj comes on between 0.8 and 1.1 seconds after the objective is reached. Then the
        // Objective object is gone, and one step later the radar image hides.
        Engine.Run(0.8f);
        Assert.False(next.activeSelf);
        Engine.Run(0.3f);
        Assert.True(next.activeSelf);
        Assert.Null(Find("Objective"));
        Engine.Step();
        Assert.False(radar.GetComponent<Image>().enabled);
    }

    [Fact]
    public void ObjectiveReachedTiltedWrecksAndStopsTheStory()
    {
        Load();
        Get<Rigidbody2D>("Lander").gravityScale = 0;
        GameObject next = Obj("Next", null, false);
        Find("Objective").GetComponent<Objective>().nextObj = next;
        // With controls left on and the lander turned 90 degrees at the objective, the craft is
        // wrecked, the next step never starts and no banner is shown.
        Find("Objective").GetComponent<Objective>().disableControls = false;
        Engine.Run(1);
        Find("Lander").transform.position = At(80, 0);
        Find("Lander").transform.rotation = Quaternion.Euler(0, 0, 90);
        Engine.Run(2);
        Assert.True(GM.wrecked);
        Assert.False(next.activeSelf);
        Assert.False(Ads.AdService.bannerShown);
    }

    [Fact]
    public void OtherObjectivesLifterElevatorHiddenAndExit()
    {
        Load(LevelScene.Name, () =>
        {
            // The usual objective is swapped for a lifter objective at (0, 100).
            Object.Destroy(Find("Objective"));
            ObjectiveLifter lifter = Obj("LifterObjective").AddComponent<ObjectiveLifter>();
            lifter.gameObject.AddComponent<AudioSource>();
            lifter.nextObj = Obj("AfterLifter", null, false);
            lifter.transform.position = At(0, 100);
        });
        Get<Rigidbody2D>("Lander").gravityScale = 0;
        Engine.Run(1);
        // Slower than 1 is slow enough for a lifter objective, and controls stay on.
        Get<Rigidbody2D>("Lander").velocity = new Vector2(0.5f, 0);
        // Five units below the lifter and moving at 0.5, the lander meets the lifter's test within
        // 1.1 seconds.
        Find("Lander").transform.position = At(0, 95);
        Engine.Run(1.1f);
        Assert.True(Find("AfterLifter").activeSelf);
        Assert.True(GM.controlsActive);
        Get<Rigidbody2D>("Lander").velocity = Vector2.zero;

        // Part supplies the SliderJoint2D that the controller drives. A "down" objective sets the
        // motor speed to minus speed, here -2, and turns the motor on.
        GameObject elevator = Part("Elevator", null);
        ElevatorController controller = Obj("ElevatorController").AddComponent<ElevatorController>();
        controller.elevatorObj = elevator;
        controller.speed = 2;
        ObjectiveElevator oe = Obj("ElevatorObjective", null, false).AddComponent<ObjectiveElevator>();
        oe.elevatorControllerObj = controller.gameObject;
        oe.direction = "down";
        oe.transform.position = At(0, 100);
        Begin(oe.gameObject);
        Engine.Step();
        Assert.Equal(-2, elevator.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.True(elevator.GetComponent<SliderJoint2D>().useMotor);

        ObjectiveHidden hidden = Obj("HiddenObjective", null, false).AddComponent<ObjectiveHidden>();
        hidden.nextObj = Obj("AfterHidden", null, false);
        hidden.transform.position = At(0, 100);
        // The hidden objective sits where the lander already is. Within 1.1 seconds it turns
        // controls off and starts its next step.
        Begin(hidden.gameObject);
        Engine.Run(1.1f);
        Assert.False(GM.controlsActive);
        Assert.True(hidden.nextObj.activeSelf);

        ObjectiveExit exit = Obj("Exit", null, false).AddComponent<ObjectiveExit>();
        exit.transform.position = At(0, 120);
        // The exit does nothing while the lander is 20 away. One unit away, a single step shows
        // gameCompleteObj and hides the UI.
        Begin(exit.gameObject);
        Assert.False(GM.gameCompleteObj.activeSelf);
        Find("Lander").transform.position = At(0, 121);
        Engine.Step();
        Assert.True(GM.gameCompleteObj.activeSelf);
        Assert.False(GM.uiManagerObj.activeSelf);
    }

    [Fact]
    public void CarrierStepsClampOpenCloseUnclampAndFireEachThenStartTheNext()
    {
        Carrier c = null;
        // Craft fills every door and mainEngineObj array with two parts. The carried lander is its
        // own part, so the steps can hide and show it.
        Load(LevelScene.Name, () => { c = Craft<Carrier>("Carrier"); c.landerObj = Part("Carried", null); });
        GameObject fire = Obj("Fire", null, false);
        fire.AddComponent<ActionFireCarrierEngines>();
        GameObject unclamp = Obj("Unclamp", null, false);
        ActionUnclamp u = unclamp.AddComponent<ActionUnclamp>(); u.nextObj = fire; u.delay = 1;
        GameObject close = Obj("Close", null, false);
        ActionCloseDoors cd = close.AddComponent<ActionCloseDoors>(); cd.nextObj = unclamp; cd.delay = 1;
        GameObject open = Obj("Open", null, false);
        ActionOpenDoors od = open.AddComponent<ActionOpenDoors>(); od.nextObj = close; od.delay = 1;
        GameObject clamp = Obj("Clamp", null, false);
        ActionClamp cl = clamp.AddComponent<ActionClamp>(); cl.nextObj = open; cl.delay = 1;

        // The chain is clamp, open, close, unclamp, fire, with a 1-second delay each. Clamping
        // hides the lander, and the open step has not started at 0.9 s. By 1.1 s clamp is off and
        // the door motor runs at 4. It reverses to -4 by 2.2 s, the lander reappears by 3.3 s, and
        // the engines emit by 4.4 s.
        Begin(clamp);
        Assert.False(c.landerObj.activeSelf);
        Engine.Run(0.9f);
        Assert.False(open.activeSelf);
        Engine.Run(0.2f);
        Assert.False(clamp.activeSelf);
        Assert.Equal(4, c.door[0].GetComponent<SliderJoint2D>().motor.motorSpeed);
        Engine.Run(1.1f);
        Assert.Equal(-4, c.door[0].GetComponent<SliderJoint2D>().motor.motorSpeed);
        Engine.Run(1.1f);
        Assert.True(c.landerObj.activeSelf);
        Engine.Run(1.1f);
        Assert.True(c.mainEngineObj[0].GetComponent<ParticleSystem>().isEmitting);
    }

    [Fact]
    public void LevelStepsSetCheckpointSendMessageHideShowUIAndFadeToScene()
    {
        Load();
        Engine.Run(1);
        GameObject hide = Obj("Hide", null, false);
        ActionHideUI h = hide.AddComponent<ActionHideUI>(); h.uiObj = GM.uiManagerObj; h.delay = 0.5f;
        GameObject send = Obj("Send", null, false);
        ActionSendMessage s = send.AddComponent<ActionSendMessage>(); s.msgObj = Find("GameManager"); s.functionName = "SetControls"; s.value = false;
        h.nextObj = send;
        GameObject set = Obj("Set", null, false);
        // The chain is set checkpoint, then hide UI, then send message. The checkpoint is set as
        // soon as the step starts. Half a second later the UI hides while controls stay on, and
        // after hide's own 0.5-second delay SetControls(false) reaches the GameManager.
        ActionSetCheckpoint sc = set.AddComponent<ActionSetCheckpoint>(); sc.checkpointNo = 1; sc.nextObj = hide; sc.delay = 0.5f;

        Begin(set);
        Assert.Equal(1, GameData.checkpointNo);
        Engine.Run(0.6f);
        Assert.False(GM.uiManagerObj.activeSelf);
        Assert.True(GM.controlsActive);
        Engine.Run(0.6f);
        Assert.False(GM.controlsActive);

        GameObject fade = Obj("FadeToScene", null, false);
        // Fading to "ganymede" leaves the active scene unchanged after 1.1 seconds.
        fade.AddComponent<ActionFadeToScene>().moon = "ganymede";
        Begin(fade);
        Engine.Run(1.1f);
        Assert.Equal(LevelScene.Name, SceneManager.GetActiveScene().name);
        GameObject europa = Obj("FadeToEuropa", null, false);
        europa.AddComponent<ActionFadeToScene>().moon = "europa";
        // Fading to Europa marks Europa level 0 available, brings the play count to 2, and loads
        // LvlE010 once the fade is done.
        Begin(europa);
        Assert.True(GD.europaLevelAvailable[0]);
        Assert.Equal(2, GD.noPlays);
        Engine.Run(1.1f);
        Assert.Equal("LvlE010", SceneManager.GetActiveScene().name);
    }

    static Narrative NarrativeObj(string name, string text)
    {
        // Narrative objects start inactive with fadeSpeed 1, so a story step decides when each one
        // shows.
        GameObject o = Obj(name, null, false);
        o.AddComponent<Text>();
        Narrative n = o.AddComponent<Narrative>();
        n.textData = text;
        n.fadeSpeed = 1;
        return n;
    }

    [Fact]
    public void StoryLvl000RunsItsTimelineAndNarrativesFade()
    {
        SceneManager.LoadScene("LvlEIntro");
        StoryLvl000 story = Obj("Story", null, false).AddComponent<StoryLvl000>();
        story.storyObj = new[] { NarrativeObj("Line0", "a").gameObject, NarrativeObj("Line1", "b").gameObject, Obj("Then", null, false) };
        // StoryLvl000 turns gravity off on start. The first line shows at about 6 s and the second
        // by 10.1 s. By 16.6 s the first has faded below alpha 0.6, and by 18.2 s the third object
        // is on and the first line is off.
        Begin(story.gameObject);
        Assert.Equal(0, Physics2D.gravity.y);
        Engine.Run(5.9f);
        Assert.False(story.storyObj[0].activeSelf);
        Engine.Run(0.2f);
        Assert.True(story.storyObj[0].activeSelf);
        Engine.Run(4);
        Assert.True(story.storyObj[1].activeSelf);
        Engine.Run(6.5f);
        Assert.True(story.storyObj[0].GetComponent<Text>().color.a < 0.6f);
        Assert.False(story.storyObj[2].activeSelf);
        Engine.Run(1.6f);
        Assert.True(story.storyObj[2].activeSelf);
        Assert.False(story.storyObj[0].activeSelf);
    }

    [Fact]
    public void StoryLvl001SkipsToItsThirdStepAfterACheckpoint()
    {
        SceneManager.LoadScene("LvlE01");
        GameObject[] objs = { NarrativeObj("Line0", "a").gameObject, NarrativeObj("Line1", "b").gameObject, Obj("Then", null, false) };
        objs[0].SetActive(true);
        StoryLvl001 story = Obj("Story", null, false).AddComponent<StoryLvl001>();
        story.storyObj = objs;
        // With no checkpoint, StoryLvl001 also starts without gravity and turns on its third
        // object at about 6 seconds.
        Begin(story.gameObject);
        Assert.Equal(0, Physics2D.gravity.y);
        Engine.Run(5.9f);
        Assert.False(objs[2].activeSelf);
        Engine.Run(0.2f);
        Assert.True(objs[2].activeSelf);

        Engine.Reset();
        // After a reset with checkpoint 1, the story skips straight to its third object on the
        // first step. The first line is turned off and gravity is restored to -9.81.
        GameData.checkpointNo = 1;
        SceneManager.LoadScene("LvlE01");
        objs = new[] { Obj("Line0"), Obj("Line1"), Obj("Then", null, false) };
        story = Obj("Story").AddComponent<StoryLvl001>();
        story.storyObj = objs;
        Engine.Step();
        Assert.False(objs[0].activeSelf);
        Assert.True(objs[2].activeSelf);
        Assert.Equal(-9.81f, Physics2D.gravity.y, 3);
    }

    [Fact]
    public void NarrativeTypesOneCharacterAtATimeWithACommaPause()
    {
        SceneManager.LoadScene("LvlEIntro");
        Narrative n = NarrativeObj("Line", "a,bc");
        n.playSound = true;
        n.textSpeed = 0.1f;
        // At textSpeed 0.1 the text reads "a," after 0.25 s, but "b" only arrives by 0.75 s
        // because the comma adds a pause. "c" follows by 0.95 s, and the sound plays while typing.
        Begin(n.gameObject);
        Text text = n.GetComponent<Text>();
        Engine.Run(0.25f);
        Assert.Equal("a,", text.text);
        Engine.Run(0.5f);
        Assert.Equal("a,b", text.text);
        Assert.True(n.GetComponent<AudioSource>().played);
        Engine.Run(0.2f);
        Assert.Equal("a,bc", text.text);
    }

    [Fact]
    public void DialogShowsItsLinesThenStartsTheNextObject()
    {
        SceneManager.LoadScene("LvlEIntro");
        GameObject o = Obj("Dialog", null, false);
        o.AddComponent<BoxCollider2D>();
        DialogScript d = o.AddComponent<DialogScript>();
        d.avatarObj = Obj("Avatar", o);
        d.avatarObj.AddComponent<Image>();
        d.textObj = Obj("DialogText", o);
        d.textObj.AddComponent<Text>();
        d.soundObj = Obj("Voice", o, false);
        d.playSound = true;
        d.dialog = new[] { "one", "two" };
        d.dialogNextObj = Obj("AfterDialog", null, false);
        // Starting the dialog shows its first line, puts the avatar at x 450 and turns the voice
        // on. Each Next moves on a line. A Next past the last line disables the collider and moves
        // the object to y -1000 within 0.3 s. After that the next object starts and the dialog
        // deactivates.
        Begin(o);
        Assert.Equal("one", d.textObj.GetComponent<Text>().text);
        Assert.Equal(450, d.avatarObj.transform.localPosition.x);
        Assert.True(d.soundObj.activeSelf);
        d.Next();
        Assert.Equal("two", d.textObj.GetComponent<Text>().text);
        d.Next();
        Assert.False(o.GetComponent<BoxCollider2D>().enabled);
        Engine.Run(0.3f);
        Assert.Equal(-1000, o.transform.position.y);
        Engine.Run(1);
        Assert.True(d.dialogNextObj.activeSelf);
        Assert.False(o.activeSelf);
    }

    [Fact]
    public void MusicFadesInThenOutOnMessage()
    {
        SceneManager.LoadScene("LvlEIntro");
        GameObject o = Obj("Music");
        // At fadeSpeed 0.5 the volume is about half after 1 s and full after 3 s. Sending Fade
        // with false lowers it at the same rate.
        o.AddComponent<MusicLvl00>().fadeSpeed = 0.5f;
        Engine.Run(1);
        Assert.InRange(o.GetComponent<AudioSource>().volume, 0.45f, 0.55f);
        Engine.Run(2);
        Assert.Equal(1, o.GetComponent<AudioSource>().volume);
        o.SendMessage("Fade", false);
        Engine.Run(1);
        Assert.InRange(o.GetComponent<AudioSource>().volume, 0.45f, 0.55f);
    }

    [Fact]
    public void SceneryLauncherLightsPulseStaticFaderConsoleAndMath()
    {
        SceneManager.LoadScene("LvlEIntro");
        // An empty "Next" scene gives the Fader a target to load.
        Engine.RegisterScene("Next", () => { });
        GameObject launcher = Obj("Launcher");
        launcher.AddComponent<AudioSource>();
        LauncherController lc = launcher.AddComponent<LauncherController>();
        lc.slideObj = Part("Slide", launcher);
        lc.latchObj = Part("Latch", launcher);
        // With every launcher delay at 1, the latch motor runs at 10 by 1.1 s and at -10 by 2.2 s.
        // The slide motor is off at 2.2 s, on at 3.2 s with the launch sound played, and off again
        // by 4.2 s.
        lc.delay1 = 1; lc.delay2 = 1; lc.delay3 = 1;
        GameObject flash = Obj("Flash");
        Obj("Light", flash, false);
        LightFlash lf = flash.AddComponent<LightFlash>();
        // The flash's child light is still off at 1.1 s and on by 1.7 s.
        lf.startDelay = 0.5f; lf.delayOff = 1; lf.delayOn = 1;
        GameObject glow = Obj("Glow");
        glow.AddComponent<SpriteRenderer>();
        PurpleFucker pf = glow.AddComponent<PurpleFucker>();
        // The glow's x scale tracks its alpha times size, here alpha × 4, and the alpha has
        // dropped below 1.
        pf.speed = 0.5f; pf.size = 4;
        GameObject radio = Obj("Radio");
        radio.AddComponent<Static>();
        GameObject fader = Obj("Fader");
        fader.AddComponent<Fader>();
        Obj("Console").AddComponent<FlyingWormConsole3.ConsoleProRemoteServer>();

        Engine.Run(1.1f);
        Assert.Equal(10, lc.latchObj.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.False(flash.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.True(flash.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(-10, lc.latchObj.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.False(lc.slideObj.GetComponent<SliderJoint2D>().useMotor);
        Engine.Run(1);
        Assert.True(lc.slideObj.GetComponent<SliderJoint2D>().useMotor);
        Assert.True(launcher.GetComponent<AudioSource>().played);
        Engine.Run(1);
        Assert.False(lc.slideObj.GetComponent<SliderJoint2D>().useMotor);
        Assert.Equal(glow.GetComponent<SpriteRenderer>().color.a * 4, glow.transform.localScale.x, 3);
        Assert.True(glow.GetComponent<SpriteRenderer>().color.a < 1);

        // Static plays its sound on a "Play" message, and the console server only logs that it is
        // disabled.
        radio.SendMessage("Play");
        Assert.True(radio.GetComponent<AudioSource>().played);
        Assert.Contains("Console Pro Remote Server is disabled in release mode", log.ToString());

        // The fade is about halfway, with alpha near 0.5, after 0.5 s, and it loads "Next" by 1.1
        // s.
        fader.SendMessage("Fade", "Next");
        Engine.Run(0.5f);
        Assert.InRange(fader.GetComponent<Image>().color.a, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);

        // 90 degrees at length 2 gives (0, 2), and 180 degrees in radians gives an x of -1.
        Vector2 v = MathHelpers.DegreeToVector2(90, 2);
        Assert.Equal(0, v.x, 4);
        Assert.Equal(2, v.y, 4);
        Assert.Equal(-1, MathHelpers.RadianToVector2(Mathf.Deg2Rad * 180).x, 4);
    }
}
