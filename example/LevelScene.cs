using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part for one Europa level: creates the scene's objects from the project's classes,
/// named as the scripts look them up, with the fields a scene would set.
/// </summary>
public static class LevelScene
{
    public const string Name = "LvlE01";
    public const int GroundLayer = 8;

    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform);
        o.SetActive(active);
        return o;
    }

    static GameObject Particles(string name, GameObject parent)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<ParticleSystem>();
        return o;
    }

    public static void Build()
    {
        Obj("GameData").AddComponent<GameData>();
        Obj("Purchaser").AddComponent<Purchaser>();
        Obj("Fader").AddComponent<Fader>();

        GameObject ground = Obj("Ground");
        ground.layer = GroundLayer;
        ground.transform.position = new Vector3(0, -10, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(2000, 20);

        GameObject lander = Obj("Lander");
        lander.transform.position = new Vector3(0, 5, 0);
        lander.AddComponent<Rigidbody2D>();
        Lander l = lander.AddComponent<Lander>();
        l.enginePower = 10;
        l.fuelBurn = 0.5f;
        l.lM = 1 << GroundLayer;
        l.mainEnginePos = Obj("MainEnginePos", lander).transform;
        l.mainEnginePos.localPosition = new Vector3(0, -2, 0);
        l.engineSFXObj = Obj("EngineSFX", lander, false);
        l.enginePSObj = Particles("EnginePS", lander);
        l.engineScatterObj = Obj("Dust");
        Particles("Dust0", l.engineScatterObj);
        Particles("Dust1", l.engineScatterObj);
        l.thrusterSFXObj = Obj("ThrusterSFX", lander, false);
        l.lhsThrusterPSObj = new[] { Particles("LhsThruster", lander) };
        l.rhsThrusterPSObj = new[] { Particles("RhsThruster", lander) };
        l.bodyObj = Obj("Body", lander);
        l.explodeObj = Obj("Explosion", lander, false);

        GameObject levelSpecific = Obj("LevelSpecific");
        LevelSpecific ls = levelSpecific.AddComponent<LevelSpecific>();
        ls.isLevel = true;
        ls.playerObjs = new[] { lander };

        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        CameraScript cs = camera.AddComponent<CameraScript>();
        cs.stars = Obj("Stars");
        cs.starsFactor = 0.9f;

        GameObject ui = Obj("UI");
        Obj("Radar", ui).AddComponent<Radar>();
        Obj("FuelBar", ui).AddComponent<FuelBar>();
        GameObject survivors = Obj("LoneSurvivorText", ui);
        survivors.AddComponent<Text>();
        GameObject controls = Obj("Controls");
        controls.AddComponent<ControlManager>();
        Obj("Lander", controls, false);
        GameObject checkpoint = Obj("Checkpoint", null, false);
        checkpoint.AddComponent<Checkpoint>();

        GameObject gm = Obj("GameManager");
        GameManager g = gm.AddComponent<GameManager>();
        g.faderObj = GameObject.Find("Fader");
        g.cameraObj = camera;
        g.controlManagerObj = controls;
        g.uiManagerObj = ui;
        g.radarObj = ui.transform.GetChild(0).gameObject;
        g.fuelObj = ui.transform.GetChild(1).gameObject;
        g.checkpointObj = checkpoint;
        g.loneSurvivorTextObj = survivors;
        g.gameFailedObj = Obj("GameFailed", null, false);
        g.gameOptionsObj = Obj("GameOptions", null, false);
        g.gameCompleteObj = Obj("GameComplete", null, false);

        GameObject objective = Obj("Objective");
        objective.transform.position = new Vector3(80, 0, 0);
        objective.AddComponent<SpriteRenderer>();
        objective.AddComponent<Objective>();

        // The level's opening steps: gravity on, then the controls handed to the player.
        GameObject unlock = Obj("UnlockControls", null, false);
        unlock.AddComponent<ActionUnlockControls>();
        ActionStartLevel start = Obj("StartLevel").AddComponent<ActionStartLevel>();
        start.delay = 0.5f;
        start.nextObj = unlock;
    }
}
