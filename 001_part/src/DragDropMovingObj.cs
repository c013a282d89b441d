using UnityEngine;

/// <summary>
/// The draggable piece; when dropped without a match it eases back to sourcepoint.
/// </summary>
public class DragDropMovingObj : MonoBehaviour {
	
	//
	public int id;
	public bool done = false;
	//
	public bool draging = false;
	public bool dropped = false;
	public Transform sourcepoint;
	private float smoothSpeed = 8.0f;

	void Start () {
		ResetToSourcePoint ();
	}
	// Update is called once per frame
	void Update () {
		// A matched piece stays where it was dropped.
		if (dropped && !done) {
			float x = Mathf.SmoothStep(transform.position.x,sourcepoint.transform.position.x,smoothSpeed * Time.deltaTime);
			float y = Mathf.SmoothStep(transform.position.y,sourcepoint.transform.position.y,smoothSpeed * Time.deltaTime);
			transform.position = new Vector3(x,y,transform.position.z);
			// Within 0.024 units in x and y it snaps exactly to the source point, since the
			// easing alone would only approach it. The piece keeps its own z.
			if (Vector2.Distance (sourcepoint.position, transform.position) <= 0.024f) {
				dropped = false;
				ResetToSourcePoint ();
			}
		}
	}
	//
	public void ResetToSourcePoint(){
		Vector3 pos = sourcepoint.transform.position;
		transform.position = new Vector3(pos.x,pos.y,transform.position.z);
	}
}
