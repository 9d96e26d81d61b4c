using UnityEngine;

/// <summary>
/// Holds one set of on-screen controls per craft, each a child named as its craft, and shows the
/// current craft's set while the controls are on.
/// </summary>
public class ControlManager : MonoBehaviour
{
    string craftName;
    bool shown;

    public void SetControls(string v)
    {
        craftName = v;
        UpdateSets();
    }

    public void ShowControls(bool v)
    {
        shown = v;
        UpdateSets();
    }

    void UpdateSets()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject set = transform.GetChild(i).gameObject;
            set.SetActive(shown && set.name == craftName);
        }
    }
}
