/*
 * Starts at an x offset left of zero, then stops smooth following when it enters the stop-point
 * trigger.
 */
using UnityEngine; 

public class ShapePicture : MonoBehaviour {

	private smoothfollow2D smooth_follow_script;

	void Awake () {
		// The x offset is 5% of the screen width in pixels, negated: a 1280-wide screen gives -64.
		transform.position = new Vector3(Screen.width * -0.05f,transform.position.y,transform.position.z);
	}
	
	// Use this for initialization
	void Start () {
		smooth_follow_script = GetComponent<smoothfollow2D>();
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.gameObject.name == "stop-point") {
		    smooth_follow_script.follow = false;
		    smooth_follow_script.disable = true;
	    }
	}
}
