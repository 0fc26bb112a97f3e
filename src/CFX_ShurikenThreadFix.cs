/*
 * On enable, stops emission on all child particle systems, waits one frame, then turns emission
 * back on and replays them with their children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem c in systems)
		{
			c.enableEmission = false;
		}

		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame ()
	{
		yield return null;

		foreach(ParticleSystem c in systems)
    	{
			c.enableEmission = true;
			c.Play(true);
		}
	}
}
