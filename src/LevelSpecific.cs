/*
 * Holds inspector-set scene data: a level flag and player objects.
 */
using UnityEngine;

public class LevelSpecific : MonoBehaviour
{

    public bool isLevel;
    public GameObject[] playerObjs;

}
