/*
 * Places the camera behind and above a target each frame, adds a decaying random shake, and eases
 * distance or height toward new values via coroutines; Shake and Update share the shake fields.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public partial class SmoothFollow : MonoBehaviour
{
	public SmoothFollow()
	{
		distance = 10f;
		height = 5f;
	}

	public virtual void Shake(float amount)
	{
		// Fresh shakes last 0.6×amount; ongoing ones add a tenth of that, capped at 0.6 s.
		if (shakeDuration <= 0)
		{
			shakeDuration = amount * 0.6f;
			shakeAmount = amount * 0.2f;
		}
		else
		{
			shakeDuration = shakeDuration + amount * 0.06f;
			shakeAmount = shakeAmount + amount * 0.02f;
			if (shakeDuration > 0.6f)
			{
				shakeDuration = 0.6f;
				shakeAmount = 0.2f;
			}
		}
		if (shakeDuration > 0.6f)
		{
			shakeAmount = 0.2f;
		}
	}

	public virtual void Update()
	{
		if (!target)
		{
			return;
		}
		float y = target.position.y + height;
		// Keeps the camera's own yaw; the offset lies behind along that heading.
		float rotationAngle = transform.eulerAngles.y;
		Quaternion rotation = Quaternion.Euler(0f, rotationAngle, 0f);
		transform.position = target.position;
		transform.position = transform.position - rotation * Vector3.forward * distance;
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
		transform.LookAt(target);
		if (shakeDuration > 0)
		{
			transform.position = transform.position + UnityEngine.Random.insideUnitSphere * shakeAmount;
			shakeDuration -= Time.deltaTime;
		}
		else
		{
			// Resetting makes the next Shake take the fresh branch.
			shakeDuration = 0;
			shakeAmount = 0;
		}
	}

	public virtual IEnumerator SetCameraDistance(float amount)
	{
		// Rate is 1.5× the gap, so easing takes about 2/3 s; 10 to 4 moves -9 per second.
		float rate = (amount - distance) * 1.5f;
		if (distance >= amount)
		{
			while (distance > amount)
			{
				distance += Time.deltaTime * rate;
				yield return null;
			}
		}
		else
		{
			while (distance < amount)
			{
				distance += Time.deltaTime * rate;
				yield return null;
			}
		}
		// Snaps exactly to amount, undoing the last step's overshoot.
		distance = amount;
	}

	public virtual IEnumerator SetCameraHeight(float amount)
	{
		float rate = (amount - height) * 1.5f;
		if (height >= amount)
		{
			while (height > amount)
			{
				height += Time.deltaTime * rate;
				yield return null;
			}
		}
		else
		{
			while (height < amount)
			{
				height += Time.deltaTime * rate;
				yield return null;
			}
		}
		height = amount;
	}
}
