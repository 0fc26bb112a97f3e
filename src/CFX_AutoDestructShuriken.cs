/*
 * Every half second, checks whether the particle system and its children are still alive. Once
 * they have finished, it deactivates or destroys the GameObject. The check restarts on each
 * enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
    	ParticleSystem ps = this.GetComponent<ParticleSystem>();
    	
		while(ps != null)
		{
		    yield return new WaitForSeconds(0.5f);
		    if(!ps.IsAlive(true))
		    {
		    	if(OnlyDeactivate)
		    	{
		    		this.gameObject.SetActive(false);
		    	}
		    	else
		    		GameObject.Destroy(this.gameObject);
		        break;
		    }
		}
	}
}
