using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: registers and loads one Europa level, then runs its frames, holding each key given
/// on the command line (key=seconds, or wait=seconds for none) in order. Prints once a second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0) args = new[] { "wait=1", "s=2.5", "wait=6" };
        Engine.RegisterScene(LevelScene.Name, LevelScene.Build);
        UnityEngine.SceneManagement.SceneManager.LoadScene(LevelScene.Name);

        const float dt = 1 / 60f;
        int frame = 0;
        foreach (string arg in args)
        {
            string[] kv = arg.Split('=');
            float seconds = float.Parse(kv[1], CultureInfo.InvariantCulture);
            if (kv[0] != "wait") Engine.Press(kv[0]);
            for (int i = 0; i < (int)MathF.Round(seconds / dt); i++)
            {
                Engine.Step(dt);
                if (++frame % 60 == 0) Report();
            }
            if (kv[0] != "wait") Engine.Release(kv[0]);
        }
    }

    static void Report()
    {
        GameManager g = GameObject.Find("GameManager").GetComponent<GameManager>();
        bool engine = GameObject.Find("EngineSFX") != null;
        bool dust = GameObject.Find("Dust").transform.GetChild(0).GetComponent<ParticleSystem>().isEmitting;
        bool controls = g.controlManagerObj.transform.GetChild(0).gameObject.activeInHierarchy;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "t={0:F1} lander {1} speed {2:F1} fuel {3:F2} camera {4:F1} | engine {5} dust {6} | controls {7} | failed panel {8} | complete panel {9}",
            Time.time, g.playerObj.transform.position, g.playerSpeed, g.fuel, Camera.main.orthographicSize, OnOff(engine, "on", "off"),
            OnOff(dust, "on", "off"), OnOff(controls), OnOff(g.gameFailedObj.activeSelf), OnOff(g.gameCompleteObj.activeSelf)));
    }

    static string OnOff(bool v, string yes = "shown", string no = "hidden") => v ? yes : no;
}
