using UnityEngine;

/// <summary>
/// While running, moves its object to traget[tragetIndex] at speed, then stops there with
/// reachedTarget set and calls reachedCallBack, if one is given.
/// </summary>
public class FollowTarget : MonoBehaviour {

	public Transform[] traget;
	public int tragetIndex;
	public float speed = 3.0f;
	public bool isRunning;
	public bool reachedTarget;
	public System.Action reachedCallBack;

	void Update()
	{
		if(!isRunning)
			return;
		Vector3 target = traget[tragetIndex].position;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if(transform.position == target)
		{
			isRunning = false;
			reachedTarget = true;
			if(reachedCallBack != null)
				reachedCallBack();
		}
	}
}
