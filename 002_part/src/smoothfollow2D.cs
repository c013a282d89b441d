/*
 * Each frame, eases this object's x position toward the target's x plus targetXOffset, leaving y
 * and z unchanged; setting disable switches the component off.
 */
using System;
using UnityEngine;
[System.Serializable]
public partial class smoothfollow2D : MonoBehaviour
{
	public float smoothTime;
	public bool disable;
	public bool follow = true;
	public Transform target;
	public float targetXOffset;
	private Vector2 velocity;

	public smoothfollow2D ()
	{
		smoothTime = 0.55f;
	}
	
	public virtual void  Update ()
	{
		
		// disable is checked before follow, so it wins when both are set.
		if ( disable) {
			enabled = false;
		} else if ( follow) {
			// SmoothDamp keeps its running speed in velocity.x across frames, so motion eases in
			// over roughly smoothTime seconds.
			float  newX = Mathf.SmoothDamp (transform.position.x, target.position.x + targetXOffset, ref  velocity.x, smoothTime);
			Vector3 newPosition = transform.position;
			newPosition.x = newX;
			Vector3 appliedPosition;
			transform.position = appliedPosition = newPosition;
		}
	}
	public virtual void Main()
	{
	}
}
