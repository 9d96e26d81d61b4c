using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new run: no objects, a new save folder, the store unpaid, the log captured.
/// Scenes are built by the example's LevelScene, as the start builds them, plus what a test adds.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "moons-test-" + Guid.NewGuid());
        Application.platform = RuntimePlatform.LinuxPlayer;
        UnityEngine.Purchasing.StoreStandIn.approvePurchases = false;
        GameData.checkpointNo = 0;
        GameData.checkpointUsed = false;
        Ads.AdService.shown.Clear();
        GameAnalyticsSDK.GameAnalytics.events.Clear();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    protected static GameManager GM => GameObject.Find("GameManager").GetComponent<GameManager>();
    protected static GameData GD => GameData.gD;
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static GameObject Obj(string name, GameObject parent = null, bool active = true) => LevelScene.Obj(name, parent, active);

    /// <summary>Loads a level scene named name: the example's level plus what extra adds.</summary>
    protected static void Load(string name = LevelScene.Name, Action extra = null)
    {
        Engine.RegisterScene(name, () => { LevelScene.Build(); extra?.Invoke(); });
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    /// <summary>Loads the level with these crafts as its players and runs until the controls unlock.</summary>
    protected static void Play(Func<GameObject[]> crafts)
    {
        Load(LevelScene.Name, () => Find("LevelSpecific").GetComponent<LevelSpecific>().playerObjs = crafts());
        Engine.Run(1);
    }

    protected static void Hold(string key, float seconds)
    {
        Engine.Press(key);
        Engine.Run(seconds);
        Engine.Release(key);
    }

    /// <summary>A key pressed for one frame of exactly one fixed step, so FixedUpdate sees it go down.</summary>
    protected static void Tap(string key)
    {
        Engine.Press(key);
        Engine.Step(Engine.fixedStep);
        Engine.Release(key);
    }

    /// <summary>A craft on its own object: every GameObject, GameObject[] and Transform field gets a part.</summary>
    protected static T Craft<T>(string name) where T : MonoBehaviour
    {
        GameObject o = Obj(name);
        o.AddComponent<Rigidbody2D>().gravityScale = 0;
        o.AddComponent<AudioSource>();
        T craft = o.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(craft, Part(f.Name, o));
            if (f.FieldType == typeof(GameObject[])) f.SetValue(craft, new[] { Part(f.Name + "0", o), Part(f.Name + "1", o) });
            if (f.FieldType == typeof(Transform)) f.SetValue(craft, Obj(f.Name, o).transform);
        }
        Control(name);
        return craft;
    }

    /// <summary>A part with the components the crafts ask their parts for; sounds and explosions start hidden.</summary>
    protected static GameObject Part(string name, GameObject parent)
    {
        string n = name.ToLowerInvariant();
        GameObject p = Obj(name, parent, !n.Contains("sfx") && !n.Contains("explode") && !n.Contains("light"));
        p.AddComponent<ParticleSystem>();
        p.AddComponent<AudioSource>();
        p.AddComponent<Rigidbody2D>().gravityScale = 0;
        p.AddComponent<HingeJoint2D>().useMotor = true;
        p.AddComponent<SliderJoint2D>();
        if (n.Contains("scatter")) { Obj("Dust0", p).AddComponent<ParticleSystem>(); Obj("Dust1", p).AddComponent<ParticleSystem>(); }
        return p;
    }

    /// <summary>A control set for the craft on the level's ControlManager.</summary>
    protected static void Control(string craft) => Obj(craft, Find("Controls"), false);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
}
