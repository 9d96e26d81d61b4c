using UnityEngine;

/// <summary>
/// The fuel gauge: its length is the fuel left, 0 to 1.
/// </summary>
public class FuelBar : MonoBehaviour
{
    void UpdateBar(float v)
    {
        transform.localScale = new Vector3(v, transform.localScale.y, transform.localScale.z);
    }
}
