using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys its whole GameObject after duration seconds, counted from Start.
/// </summary>
public class DestoryAfterSeconds : MonoBehaviour {
	public float duration = 2f;
	// Use this for initialization
	void Start () {
		StartCoroutine(DestroyDelayed());
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator DestroyDelayed()
	{
		// WaitForSeconds uses scaled time, so a timeScale of zero holds the object alive.
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}
}
