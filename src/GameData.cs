using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The saved game: kept between scenes, loaded when the first one wakes and written by Save. The
/// checkpoint fields belong to the current run only and are not saved.
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData gD;

    public static int checkpointNo;
    public static bool checkpointUsed;

    public string moon;
    public int europaLevel;
    public int ganymedeLevel;
    public int noPlays;
    public bool iapAdsRemoved;
    public bool iapSandbox;
    public bool dev;
    public bool video;
    // One entry per level, six levels a moon.
    public bool[] europaLevelAvailable = new bool[6];
    public bool[] europaLevelComplete = new bool[6];
    public bool[] ganymedeLevelAvailable = new bool[6];
    public int[] europaLevelStars = new int[6];
    public int[] ganymedeLevelStars = new int[6];

    static readonly string[] saved = { "moon", "europaLevel", "ganymedeLevel", "noPlays", "iapAdsRemoved", "iapSandbox", "dev", "video",
        "europaLevelAvailable", "europaLevelComplete", "ganymedeLevelAvailable", "europaLevelStars", "ganymedeLevelStars" };

    static string SavePath => Path.Combine(Application.persistentDataPath, "gamedata.json");

    void Awake()
    {
        if (gD == null)
        {
            DontDestroyOnLoad(gameObject);
            gD = this;
            Load();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Save()
    {
        var data = new System.Collections.Generic.Dictionary<string, object>();
        foreach (string field in saved)
        {
            data[field] = typeof(GameData).GetField(field).GetValue(this);
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonSerializer.Serialize(data));
    }

    void Load()
    {
        // With no file the player is new: nothing unlocked, no plays, no purchases.
        if (!File.Exists(SavePath))
        {
            return;
        }
        JsonElement data = JsonDocument.Parse(File.ReadAllText(SavePath)).RootElement;
        foreach (string field in saved)
        {
            var info = typeof(GameData).GetField(field);
            if (data.TryGetProperty(field, out JsonElement value))
            {
                info.SetValue(this, value.Deserialize(info.FieldType));
            }
        }
    }

    public void PlayVideoA()
    {
        Ads.AdService.ShowVideo();
    }

    public void ShowBannerA()
    {
        Ads.AdService.ShowBanner();
    }

    public void HideBannerA()
    {
        Ads.AdService.HideBanner();
    }
}
