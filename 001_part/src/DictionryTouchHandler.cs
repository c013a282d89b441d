using UnityEngine;

/// <summary>
/// Touch input on Android/iOS, left mouse elsewhere; a drag moves the list directly and a release
/// hands the ease-out to Dictionary.MoveDictionary.
/// </summary>
public class DictionryTouchHandler : MonoBehaviour {

	//determine the length of the ray drawn from the camera to the touch point
	private const int rayLength = 100;
	
	private float yoffset,touchoffset;
	private Dictionary dictionary_comp;
	/// <summary>
	/// lastpos/prevpos are the list's positions at the last two recorded moves; Dictionary reads
	/// their y gap for the fling size.
	/// </summary>
	public Vector2 lastpos = Vector2.zero;
	public Vector2 prevpos = Vector2.zero;
	/// <summary>
	/// Holds the latest world-space pointer point.
	/// </summary>
	private Vector2 prevpos3d = Vector2.zero;
	private bool sound_button_began=false;
	private bool menu_button_began =false;
	private bool touch_began =false;
	private GameObject btn_ob,db;
	public AudioClip[]
		arbClips,
		engClips;
	private bool started = false;
	
	private bool isMobile;
	//initialization section 
	void Start () 
	{
		// detemine the platform that the script is running on
		isMobile = PlatformChecker.IsAndroid() || PlatformChecker.IsIOS();
		// hide the loading screen now that the dictionary scene has loaded
		// and start the animated black screen
		GameObject general = HierrachyManager.FindActiveGameObjectWithName("GeneralObject");
		general.GetComponent<GeneralObject>().HideLoadingMenu(0);
		GameObject anim_black_screen = HierrachyManager.getDirectChild(general,"animated-black-screen");
		anim_black_screen.SetActive(true);
		anim_black_screen.GetComponent<Animator>().SetBool("isRunning",true);
		
		// assign a specified value to the touchoffset depending on the screen resolution
		touchoffset = Screen.height * 0.00020f;
		// find the ositon of the dictionary 
		db = GameObject.Find("letters-dictionry");
		dictionary_comp = db.GetComponent<Dictionary>();
	}
	
	void Update()
	{
		// handle pressing the back button of the phone to navigate to the main menu
		if( Input.GetKeyDown(KeyCode.Escape) )
			BackToMenu();
		
		// if the test script is running on a mobile device then use multiple touches detection
		if(isMobile)
		{
			if(Input.touches.Length > 0)
			{
				OnScreenTouches();
			}
		}else
		{
			// if the test script is running on a desktop then use MouseButtons detection
			if(Input.GetMouseButtonDown(0))
			{
				started = true;
				dictionary_comp.dragging=true;
				dictionary_comp.ResetCam_follow_target();
				dictionary_comp.dictionryTouchMoved = false;
			   Vector3 worldTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// The grab offset is kept so the list follows pointer y minus this value instead
				// of jumping under the pointer.
				yoffset = worldTouch.y - db.transform.position.y;
				lastpos = db.transform.position;
				prevpos = lastpos;
				prevpos3d =worldTouch;
			}else if(Input.GetMouseButtonUp(0))
			{
				started = false;
				lastpos = db.transform.position;
				float shiftY = lastpos.y - prevpos.y;
				
				// Mathf.Sign returns 1 for zero, so a release with no movement counts as upward.
				if(Mathf.Sign(shiftY)==1)
				{
					dictionary_comp.MoveDictionary(true);
				}else
				{
					dictionary_comp.MoveDictionary(false);
				}
				dictionary_comp.dragging=false;
				dictionary_comp.dictionryTouchMoved = false;
			}

			if(started)
			{
				Vector3 input = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Until the first real move, pointer steps shorter than touchoffset are ignored so
				// a click is not taken as a drag.
				if(Vector2.Distance(new Vector2(input.x, input.y), prevpos3d) < touchoffset && !dictionary_comp.dictionryTouchMoved)
				{
					return;
				}
				dictionary_comp.dictionryTouchMoved = true;
				prevpos = lastpos;
				lastpos = db.transform.position;
				prevpos3d = new Vector2(input.x, input.y);
			}
		}
	}


	void LateUpdate()
	{
		// the last seciton of this script and is here to determine the exact value of y-axis of the dictionary position
		// within the minimum and maximum limits
		if(dictionary_comp.dictionryTouchMoved)
		{
			// Time.fixedTime is seconds since start and Lerp clamps t to 1, so after the first
			// second newY is simply pointer y minus yoffset.
			float newY = Mathf.Lerp(prevpos.y,prevpos3d.y - yoffset,Time.fixedTime);
			newY = Mathf.Clamp(newY,dictionary_comp.minLimit,dictionary_comp.maxLimit);
			db.transform.position = new Vector3(db.transform.position.x,
			                                    newY,
			                                    db.transform.position.z);
		}
		
	}
	
	#region Handling Multiple_Touches
	// handle the multiple touches on mobile devices
	void OnScreenTouches()
	{
		
		// Only the first touch is read; further fingers are ignored.
		Touch touch = Input.GetTouch(0);
		if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
		{
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(ray, out hit, rayLength))
			{
				// touch_began stops a second Began from being handled before the touch ends.
				if(touch.phase == TouchPhase.Began && !touch_began)
				{
					touch_began =true;
					TouchDictionaryHandle(hit.collider.gameObject,touch);
					TouchShapeHandle(hit.collider.gameObject,touch);
					
				}else if(touch.phase == TouchPhase.Moved)
				{
					TouchDictionaryHandle(hit.collider.gameObject,touch);
				}
				TouchButtonsHandle(hit.collider.gameObject,touch);
				
			}else
			{
				// A touch over no collider clears the menu highlight and ends any drag as a
				// release.
				TouchButtonsHandle(null,touch);
				if(dictionary_comp.dictionryTouchMoved)
				{
					EndTouchHandle();
					ResetDictionaryTouchFlags();
				}
			}
		}else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			EndButtonsHandle();
			EndTouchHandle();
			ResetDictionaryTouchFlags();
		}
		
	}
	/// <summary>
	/// Runs after EndTouchHandle, which still needs dictionryTouchMoved.
	/// </summary>
	void ResetDictionaryTouchFlags()
	{
		touch_began=false;
		dictionary_comp.dragging=false;
		dictionary_comp.dictionryTouchBegan = false;
		dictionary_comp.dictionryTouchMoved = false;
	}
	void EndTouchHandle()
	{
		if(!dictionary_comp.dictionryTouchMoved)
		{
			return;
		}
		lastpos = db.transform.position;
		float shiftY = lastpos.y - prevpos.y;
		if(Mathf.Sign(shiftY)==1)
		{
			dictionary_comp.MoveDictionary(true);
		}else
		{
			dictionary_comp.MoveDictionary(false);
		}
	}
	void TouchButtonsHandle(GameObject ob, Touch touch)
	{
		bool beagan = (touch.phase == TouchPhase.Began)?true:false;
		bool etouch = (touch.phase == TouchPhase.Moved)?true:false;
		bool canEffect = beagan || etouch ;
		string name = string.Empty;
		if(ob != null)
			name = ob.name;
		//Sound buttons
		if(name.Contains("dictionary-sound-button") && beagan)
		{
			sound_button_began = true;
			btn_ob=ob;
			HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true);
		}
		//Back Menu Button
		if(name == "menu-button" && !sound_button_began )
		{
			if(canEffect && !menu_button_began)
			{
				HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true);
				menu_button_began = true;
			}
		}else if(etouch && menu_button_began && !sound_button_began)
		{
			menu_button_began = false;
			GameObject menu_btn = GameObject.Find("menu-button");
			HierrachyManager.getDirectChild(menu_btn,"selected-icon-button").SetActive(false);
		}
	}
	void TouchShapeHandle(GameObject ob,Touch touch)
	{
		string name = ob.name;
		//Shape Button
		if(name == "shape-picture")
		{
			MovieClipManager shape_manager = ob.GetComponent<MovieClipManager>();
			// A picture plays only if the touch has not yet become a drag.
			if(!dictionary_comp.dictionryTouchMoved)
			{
				shape_manager.playMovie(true,true,1);
			}
		}
	}
	void EndButtonsHandle()
	{
			
				if(sound_button_began)// the same button must be selected before to play a sound
				{
					sound_button_began = false;
					//######### Play letter sound
					string[] parts = btn_ob.name.Split(new char[]{'-'});
					string[] p = parts[parts.Length-1].Split(new char[]{','});
					int index = int.Parse(p[0]);
					int playArb = int.Parse(p[1]);
					AudioSource audioSource = GetComponent<AudioSource>();
					AudioClip aclip = null;
					if(playArb == 1)aclip = arbClips[index];
					else if(playArb == 0)aclip = engClips[index];
					audioSource.clip = aclip;
					// No word starts while a clip is playing or once the touch became a drag.
					if(!audioSource.isPlaying && !dictionary_comp.dictionryTouchMoved)
					{
						AudioManager.PlayClip(audioSource);
					}
					HierrachyManager.getDirectChild(btn_ob,"selected-icon-button").SetActive(false);
				}else if(menu_button_began)// the same menu button must be selected before to effect
				{
					menu_button_began = false;
					//######## Deselect the menu button and return to the main menu
					GameObject menu_btn = HierrachyManager.FindActiveGameObjectWithName("menu-button");
					HierrachyManager.getDirectChild(menu_btn,"selected-icon-button").SetActive(false);
					BackToMenu();
				}
				btn_ob= null;
	}
	void BackToMenu()
	{
		// Coroutines are stopped before the main menu scene loads.
		StopAllCoroutines();
		Application.LoadLevel("mainMenu");
	}
	void TouchDictionaryHandle(GameObject ob,Touch touch )
	{
		string name = ob.name;
		bool canEffect = false;
		if(name == "dictionry-letters" || name == "shape-picture" || name.Contains("dictionary-sound-button") )
		{
			canEffect = true;
		}
		// Moves count only after a Began landed on a dictionary part.
		if(touch.phase == TouchPhase.Moved &&  canEffect && dictionary_comp.dictionryTouchBegan)
		{
			Vector3 worldTouch = Camera.main.ScreenToWorldPoint(touch.position);
			//ignore this move if the distance of y axis is less than the specified offset value
			if(Vector2.Distance(new Vector2(worldTouch.x,worldTouch.y),new Vector2(worldTouch.x,prevpos3d.y)) 
			   < touchoffset && !dictionary_comp.dictionryTouchMoved)
			{
				return;
			}
			// On the first real move the grab offset is captured and any pressed sound button is
			// cancelled, so a drag never plays a word.
			if(!dictionary_comp.dictionryTouchMoved)
			{
				yoffset = worldTouch.y - db.transform.position.y;
				lastpos = db.transform.position;
				prevpos = lastpos;
				// deactivate the selected buttom when the dictionary moves
				if(sound_button_began)
				{
					HierrachyManager.getDirectChild(btn_ob,"selected-icon-button").SetActive(false);
					sound_button_began = false;
					btn_ob = null;
				}
			}else
			{
				prevpos = lastpos;
				lastpos = db.transform.position;
			}
			prevpos3d = new Vector2(worldTouch.x,worldTouch.y);
			dictionary_comp.dictionryTouchMoved = true;
		}else if(touch.phase == TouchPhase.Began && canEffect)
		{
			// Marking dragging halts Dictionary's easing and makes the stop point ignore its
			// triggers; the target is collapsed so no stale ease resumes.
			dictionary_comp.dictionryTouchBegan = true;
			dictionary_comp.dictionryTouchMoved = false;
			dictionary_comp.dragging=true;
			dictionary_comp.ResetCam_follow_target();
			prevpos3d = Camera.main.ScreenToWorldPoint(touch.position);
		}
	}
	#endregion Handling_Multiple_Touches
	
	
	
	
}
