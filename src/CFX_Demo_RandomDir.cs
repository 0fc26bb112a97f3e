/*
 * Gives a random rotation on Awake, each Euler angle between min and max; the defaults vary only
 * Y.
 */
using System;
using UnityEngine;

public class CFX_Demo_RandomDir : MonoBehaviour
{
	public Vector3 min = new Vector3(0.000f, 0.000f, 0.000f);
	public Vector3 max = new Vector3(0.000f, 360.000f, 0.000f);

	void Awake()
	{
		transform.eulerAngles = new Vector3(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y), UnityEngine.Random.Range(min.z, max.z));
	}
}
