using UnityEngine;

/// <summary>
/// Eases the letter list on y toward dictionary_follow_target after a drag, always clamped to
/// minLimit..maxLimit.
/// </summary>
public class Dictionary : MonoBehaviour {
	
	//used to smooth the following of the stick
	public float smoothSpeed = 1.4f;
	public float speed = 20.0f;
	public float minLimit = -37.75f;
	public float maxLimit = 61.75f ;
	
	
	//determine the distance between current point and last point
	public float bound2 = 1.8f;
	//determine the initial distance
	public float bound1 = 0.0f;

	public GameObject dictionary_follow_target;
	//this point is used to determine the positon used to detect the touch while boucing back
	public GameObject dictionary_stop_point;
	
	public bool follow_target = false;
	
	public bool dragging=false;

	
	private DictionryTouchHandler dth;
	public static ScrollingDirection scrollingDirection = ScrollingDirection.NONE;
	public enum ScrollingDirection{
		UP=0,DOWN=1, NONE=2
	};
	public bool dictionryTouchMoved = false;
	public bool dictionryTouchBegan = false;
	public GameObject dictionaryPartsParent;
	void Start()
	{
		// Static field outlives the scene, so it is cleared on every load.
		scrollingDirection = ScrollingDirection.NONE;
		GameObject main = HierrachyManager.FindActiveGameObjectWithName("Main");
		dth = main.GetComponent<DictionryTouchHandler>();
		// the exact point where the dictionry initial and final position must be initialted
		ResetCam_follow_target();
	}
	/// <summary>
	/// Easing runs in FixedUpdate, so Time.deltaTime here is the fixed step.
	/// </summary>
	void FixedUpdate () {
	
		ScrollDictionary();
	}
	
	void LateUpdate()
	{
		if(dictionaryPartsParent != null)
		{
			int childCount = dictionaryPartsParent.transform.childCount;
			for(int i=0;i<childCount;i++)
			{
				GameObject child = dictionaryPartsParent.transform.GetChild(i).gameObject;
				// Only children with world y in -1..13 stay active; all others are disabled each
				// frame.
				if(child.transform.position.y >= -1 && child.transform.position.y <= 13)
				{
					if(!child.activeSelf)
						child.SetActive(true);
				}else if(child.activeSelf)
					child.SetActive(false);
			}
		}
	}
	
	void ScrollDictionary()
	{
		//place the position of the dictionary object to the target
		if(follow_target && !dragging)
		{
			// Each step covers smoothSpeed*deltaTime of the remaining gap, e.g. 1.4*0.02 = 0.028,
			// so motion slows near the target.
			float newY = Mathf.Lerp(transform.position.y, dictionary_follow_target.transform.position.y,smoothSpeed*Time.deltaTime);
			newY = Mathf.Clamp(newY,minLimit,maxLimit);
			transform.position = new Vector3(transform.position.x,
			                                 newY,
			                                 transform.position.z);
			//determine when the tween ends
			if(newY == maxLimit || newY == minLimit)
			{
				ResetCam_follow_target();
				scrollingDirection = ScrollingDirection.NONE;
			}
			// Within 0.3 units of the stop point the target counts as settled and following stops.
			if(Vector3.Distance(dictionary_follow_target.transform.position,dictionary_stop_point.transform.position) <= 0.3f)
			{
				follow_target = false;
				scrollingDirection = ScrollingDirection.NONE;
			}
		}
	}
	
	public void MoveDictionary(bool isUp)
	{
		if(isUp)
		{
			scrollingDirection = ScrollingDirection.UP;
			MoveUp();
		}else
		{
			scrollingDirection = ScrollingDirection.DOWN;
			MoveDown();
		}
	}
	//set the target to the position above
	void MoveUp()
	{
		// Only the y gap between the last two recorded positions counts, clamped to
		// bound1..bound2; with 1.8 and speed 20 the target lies at most 36 units from the stop
		// point.
		float displacement = Mathf.Clamp(
			Vector2.Distance(new Vector2(dth.prevpos.x, dth.prevpos.y),new Vector2(dth.prevpos.x,dth.lastpos.y)),
			this.bound1,
			this.bound2);
		
		dictionary_follow_target.transform.position = new Vector3(dictionary_stop_point.transform.position.x,
		                                                          dictionary_stop_point.transform.position.y + (displacement * speed) ,
		                                                          dictionary_stop_point.transform.position.z); 

		
		follow_target = true;
	}
	//set the target to the position below
	void MoveDown()
	{
		float displacement = Mathf.Clamp(
			Vector2.Distance(new Vector2(dth.prevpos.x,dth.prevpos.y),new Vector2(dth.prevpos.x,dth.lastpos.y)),
			this.bound1,
			this.bound2);
		dictionary_follow_target.transform.position = new Vector3(dictionary_stop_point.transform.position.x,
		                                                          dictionary_stop_point.transform.position.y - (displacement * speed),
		                                                          dictionary_stop_point.transform.position.z);
		
		follow_target = true;
	}
	
	/// <summary>
	/// With the target on the stop point, an ongoing ease has nowhere left to go.
	/// </summary>
	public void ResetCam_follow_target()
	{
		dictionary_follow_target.transform.position = dictionary_stop_point.transform.position;
	}
	
}
