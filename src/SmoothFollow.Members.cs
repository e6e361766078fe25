using UnityEngine;

// The members of SmoothFollow that its other part reads.
public partial class SmoothFollow
{
	// The transform the camera follows.
	public Transform target;
	// Read and set by ObjectProximity while the player is inside a zone.
	public float distance;
	public float height;
	private float shakeDuration;
	private float shakeAmount;
}
