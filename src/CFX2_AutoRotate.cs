/*
 * Spins the object by speed degrees per second on each axis.
 */
using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour {
	public Vector3 speed = new Vector3(0.000f, 40.000f, 0.000f);

	void Update () {
		transform.Rotate(speed * Time.deltaTime);
	}
}
