/*
 * Plays a pooled particle effect each time its object is enabled, then deactivates the object
 * after a set time: the inspector duration when overideTime is set, otherwise the particle
 * system's duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillEffect : MonoBehaviour
{
	public virtual void Awake()
	{
		if (overideTime)
		{
			time = duration;
		}
		else
		{
			time = GetComponent<ParticleSystem>().duration;
		}
	}

	public virtual void OnEnable()
	{
		GetComponent<ParticleSystem>().Clear();
		GetComponent<ParticleSystem>().Play();
		StartCoroutine(Disable());
	}

	public virtual IEnumerator Disable()
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}

	public bool overideTime;
	public float duration;
	private float time;
}
