/*
 * Hides its own GameObject one second after waking, using a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	void Awake()
	{
		StartCoroutine(Sequence());
	}
	
	IEnumerator Sequence()
	{
		yield return new WaitForSeconds (1f);

		gameObject.SetActive(false);
	}
}
