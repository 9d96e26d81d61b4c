/*
 * Serializable checkpoint holding an array of saved per-object states.
 */
using UnityEngine;

[System.Serializable]
public struct CheckState
{
	public SaveState[] data;
}
[System.Serializable]
public struct SaveState
{
	public Transform tra;
	public bool doorOpen;
	public bool footDown;
}
