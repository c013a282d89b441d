/*
 * Runs one drag-and-drop shape level. The player drags the "moving-object" piece onto the shape's
 * "destination-object", and releasing it there with matching ids counts as a correct answer. Mouse
 * input is handled inline in Update and touch input through OnScreenTouches; both grab the piece,
 * call Draging while it is held, and end in touchEnd. A correct answer plays feedback, unlocks the
 * next shape in opend_shapes, saves that array, and advances through NextProcess after a delay.
 * The back, next and menu buttons change GameAttributes.current_shape_id, after which
 * CreateCurrentShape swaps in that shape's prefab and refreshes the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragDrogLevelHandle : MonoBehaviour {

	//
	private float xoffset = 0;
	private float yoffset = 0;
	/// <summary>
	/// start_drag marks a mouse drag in progress, and pressed plays the same role for touch.
	/// </summary>
	private bool start_drag = false;
	private bool pressed = false;
	private int rayLength = 100;
	private Vector2 lastpos = Vector2.zero;
	private Vector2 prevpos = Vector2.zero;
	//
	private bool next_button_began = false;
	private bool back_button_began = false;
	private bool menu_button_began = false;
	private bool isCreatingCurretShape = false;
	private bool isloadingShape = false;
	//
	public GameObject specialStar;
	public GameObject starsEffect;
	public GameObject next_btn;

	private GameObject successAnimationParent;

	private AudioSource audioSource1;
	private AudioSource audioSource2;
	private GameObject movingobject;
	private GameObject destinationob;
	public Sprite[] default_buttons;
	public Sprite[] off_buttons;
	/// <summary>
	/// Indexed from 0 while shape ids start at 1, so opend_shapes[id] is the unlock flag of the
	/// shape after shape id; index 3, for example, belongs to shape 4. It is assigned
	/// general_comp.dragdropOpendShapes, so unlocks written here change that same array.
	/// </summary>
	private bool[] opend_shapes;

	//
	private GeneralObject general_comp;
	//
	private float dragdrop_moveOffset;
	private bool dragdrop_movePlayed = false;
	private DragDropShape dragdrop_shapecomp;
	public AudioClip dragdrop_move;
	public AudioClip putcorrect_letter;
	public AudioClip reached_limit;
	public AudioClip positive_bellring;
	public AudioClip fail_trumpet;
	public AudioClip bubble_sound;
	//
	public GameObject[] shapesPrefabs;
	private bool isMobile = false;
	// Use this for initialization
	IEnumerator Start () {
		isMobile = PlatformChecker.IsAndroid () || PlatformChecker.IsIOS ();
		// Minimum pointer travel from the grab point, compared in world units, before the drag
		// sound plays; it scales with screen height, so a height of 1080 gives 0.162.
		dragdrop_moveOffset = Screen.height * 0.00015f;
		// The object needs at least two AudioSources: the first plays the startup, bubble and
		// success sounds, the second the drag, ring, limit and shape-name sounds.
		audioSource1 = GetComponents<AudioSource> () [0];
		audioSource2 = GetComponents<AudioSource> () [1];
		general_comp = HierrachyManager.FindActiveGameObjectWithName ("GeneralObject").GetComponent<GeneralObject> ();
		opend_shapes = general_comp.dragdropOpendShapes;
		GameAttributes.current_shape_id =  general_comp.drag_dropshape_selectedId;
		// Shape 1 is already in the scene, so its destination and component are looked up
		// directly; any other stored id replaces the scene shape with that id's prefab.
		if (GameAttributes.current_shape_id != 1) {
			CreateCurrentShape();
		}else{
			destinationob = HierrachyManager.FindActiveGameObjectWithName ("destination-object");
			dragdrop_shapecomp = HierrachyManager.FindActiveGameObjectWithName ("dragdrop-shape").GetComponent<DragDropShape> ();
			CheckNextVisibiity ();
			CheckNextPrevButtonsIcons ();
		}
		if (successAnimationParent == null) {
			successAnimationParent = HierrachyManager.FindActiveGameObjectWithName ("success-animation");
		}
		if (specialStar == null) {
			specialStar =  HierrachyManager.FindActiveGameObjectWithName ("SpecialStar");
		}
		if (starsEffect == null) {
			starsEffect = Resources.Load ("DynamicElements_Effects/Stars/Stars1") as GameObject;
		}
		StartCoroutine("startup");
		yield return 0;
	}
	IEnumerator startup(){
		yield return new WaitForSeconds(0.4f);
		//
		AudioManager.StopClip (audioSource1);
		audioSource1.clip = putcorrect_letter;
		AudioManager.PlayClip (audioSource1);
	}
	// Update is called once per frame
	void Update () {
		// While a correct answer waits for LoadNextShape, all input is ignored, including Escape.
		if (isloadingShape) 
			return;
		//ESC for returning to menu
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("dragdropMenu");
		}
		//
		if (isMobile) {
			if (Input.touches.Length > 0) {
				OnScreenTouches ();
			}
		} else {
			//Check if the mouse was clicked over a collider
			if (Input.GetMouseButtonDown (0)) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit rayhit = new RaycastHit();
				//Retrieve the name of the clicked object
				if (Physics.Raycast(ray, out rayhit, rayLength) && rayhit.collider.name == "moving-object") {
					// A piece that is already done, while the destination still reports contact,
					// cannot be grabbed again.
					bool moving_objectReset = false;
					if(destinationob!=null && movingobject!=null && destinationob.GetComponent<DragDropDestOb>().reachedDest && movingobject.GetComponent<DragDropMovingObj>().done){
						moving_objectReset = true;
					}
					if(!moving_objectReset){
						movingobject= rayhit.collider.gameObject;
						Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(new Vector3 (Input.mousePosition.x,Input.mousePosition.y));
						start_drag = true;
						prevpos = mouse_pos;
						//find offset
						xoffset = mouse_pos.x - rayhit.collider.transform.position.x;
						yoffset = mouse_pos.y - rayhit.collider.transform.position.y;
						//
						movingobject.GetComponent<DragDropMovingObj>().dropped = false;
						movingobject.GetComponent<DragDropMovingObj>().draging = true;
					}
				}
			}else if (Input.GetMouseButtonUp (0)) {
				touchEnd();
				start_drag = false;
			} 
			// The arrow keys switch shapes only while no drag is in progress.
			if (!start_drag) {
				if (Input.GetKeyDown (KeyCode.RightArrow)) {
					NextProcess (true);
				} else if (Input.GetKeyDown (KeyCode.LeftArrow)) {
					BackProcess (true);
				} 
			} else {
				Draging (Input.mousePosition);
			}
		}
	}
	// manage touches
	private void OnScreenTouches(){
		// Retrieve the first touch
		Touch touch = Input.GetTouch (0);
		//Check for the "began" or "moved" phase
		if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
			//Get a ray on the touch position
			Ray ray = Camera.main.ScreenPointToRay (touch.position);
			//get the collided object
			RaycastHit rayhit = new RaycastHit();
			if (Physics.Raycast(ray, out rayhit, rayLength)) {
				//TOUCH BEGIN (ON OBJECT)
				if (touch.phase == TouchPhase.Began) {
					TouchShapeHandle (rayhit.collider.gameObject,touch);
					TouchDragHandle(rayhit.collider.gameObject,touch);
				}
				// Button highlights are tracked only while no piece is held. A ray that hits
				// nothing passes null, so a finger that has moved away can still clear a
				// highlight.
				if (!pressed) {
					TouchButtonsHandle (rayhit.collider.gameObject,touch);
				}
			} else{
				if(!pressed)
				   TouchButtonsHandle (null,touch);
			}
			//
			if(pressed){
				Draging(touch.position);
			}
		} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			touchEnd();
			EndButtonsHandle ();
			pressed = false;
		}
	}
	private void touchEnd(){
		//
		if(destinationob!=null && movingobject!=null){
			movingobject.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
			// The drop counts as correct only when the destination reports contact, the ids match
			// and the piece is not already done. Otherwise the piece is marked dropped, and
			// DragDropMovingObj eases it back to its source point.
			if(destinationob.GetComponent<DragDropDestOb>().reachedDest && movingobject.GetComponent<DragDropMovingObj>().id == destinationob.GetComponent<DragDropDestOb>().id && !movingobject.GetComponent<DragDropMovingObj>().done){
				OnCorrectAnswer();
			}else{
				movingobject.GetComponent<DragDropMovingObj>().dropped = true;
				movingobject.GetComponent<DragDropMovingObj>().draging = false;
			}
		}
		//
		lastpos = Vector2.zero;
		prevpos = Vector2.zero;
		dragdrop_movePlayed = false;
	}
	private void TouchDragHandle(GameObject ob,Touch touch){
		if (ob.name == "moving-object") {
			bool moving_objectReset = false;
			if(destinationob!=null && movingobject!=null && destinationob.GetComponent<DragDropDestOb>().reachedDest && movingobject.GetComponent<DragDropMovingObj>().done){
				moving_objectReset = true;
			}
			if(!moving_objectReset){
				pressed = true;
				movingobject= ob.gameObject;
				Vector3 touchpos = Camera.main.ScreenToWorldPoint(new Vector3 (touch.position.x,touch.position.y));
				prevpos = touchpos;
				lastpos = touchpos;
				xoffset = touchpos.x - ob.transform.position.x;
				yoffset = touchpos.y - ob.transform.position.y;
				//
				movingobject.GetComponent<DragDropMovingObj>().dropped = false;
				movingobject.GetComponent<DragDropMovingObj>().draging = true;
			}
		}
	}
	//
	private void TouchShapeHandle(GameObject ob,Touch touch){
		string name = ob.name;
		// CLICK ON SHAPE PICTURE
		if (name == "shape-picture") {
			MovieClipManager mcm = ob.GetComponent<MovieClipManager> ();
			mcm.playMovie (true, true,1);
			audioSource2.clip = dragdrop_shapecomp.shape_nameclip;
			AudioManager.PlayClip (audioSource2);
		}
	}
	//
	private void TouchButtonsHandle(GameObject ob,Touch touch){
		// Began or Moved over a button highlights it. A Moved frame off the button clears the
		// highlight without firing, so sliding away cancels a press.
		bool hasBegan = touch.phase == TouchPhase.Began ? true : false;//TouchPhase.Began
		bool hasMoved = touch.phase == TouchPhase.Moved ? true : false;//TouchPhase.Moved
		bool began_moved = (hasBegan || hasMoved);
		//test touching buttons
		string name = "";
		if (ob != null) {
			name = ob.name;
		}
		if (name == "back-button") {
			if (began_moved && !back_button_began) {
				back_button_began = true;
				HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (true);
			}
		} else if (hasMoved && back_button_began) {
			back_button_began = false;
			HierrachyManager.getDirectChild (GameObject.Find ("back-button"), "selected-icon-button").SetActive (false);
		}
		//
		if (name == "next-button") {
			if (began_moved && !next_button_began) {
				next_button_began = true;
				HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (true);
			}
		} else if (hasMoved && next_button_began) {
			next_button_began = false;
			HierrachyManager.getDirectChild (GameObject.Find ("next-button"), "selected-icon-button").SetActive (false);
		}
		//
		if(name == "menu-button"){
			if (began_moved && !menu_button_began) {
				HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (true);
				menu_button_began = true;
			}
		}else if (hasMoved && menu_button_began) {
			menu_button_began = false;
			HierrachyManager.getDirectChild (GameObject.Find ("menu-button"), "selected-icon-button").SetActive (false);
		}
	}
	/// <summary>
	/// Fires at most one button, checked in the order back, next, menu, and only if its highlight
	/// lasted until release.
	/// </summary>
	private void EndButtonsHandle(){
		GameObject ob = null;
		if (back_button_began) {
			back_button_began = false;
			ob = HierrachyManager.FindActiveGameObjectWithName ("back-button");
			HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (false);
			BackProcess (true);
		} else if (next_button_began) {
			next_button_began = false;
			ob = HierrachyManager.FindActiveGameObjectWithName ("next-button");
			HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (false);
			NextProcess (true);
		} else if (menu_button_began) {
			menu_button_began = false;
			ob = HierrachyManager.FindActiveGameObjectWithName ("menu-button");
			HierrachyManager.getDirectChild (ob, "selected-icon-button").SetActive (false);
			BackToMenu ();
		}
	}
	//
	// BACK TO MAIN MENU
	private void BackToMenu(){
		StopAllCoroutines ();
		GameAttributes.current_shape_id = 1;
		GameAttributes.previous_shape_id = 1;
		Application.LoadLevel ("mainMenu");
	}
	// BACK PROCESS : SHOW PREVIOUS SHAPE
	private void BackProcess(bool isClick){
		// Shape ids run from 1 to general_comp.drag_dropshape_count. At either end nothing
		// changes, and only a user press (isClick) plays the limit sound.
		int current =  GameAttributes.current_shape_id;
		int smallest = 1;
		if (current == smallest) {
			if(isClick){
				PlayReachedLimitSound();
			}
			return;
		}
		PlayBubbleSound ();
		current --;
		GameAttributes.current_shape_id = current;
		CreateCurrentShape ();
	}
	// NEXT PROCESS : SHOW NEXT SHAPE
	public void NextProcess(bool isClick){
		int current =  GameAttributes.current_shape_id;
		int biggest = general_comp.drag_dropshape_count;
		if (current == biggest) {
			if(isClick){
				PlayReachedLimitSound();
			}
			return;
		}
		PlayBubbleSound ();
		current ++;
		GameAttributes.current_shape_id = current;
		CreateCurrentShape ();
	}
	//
	private void CreateCurrentShape(){
		// The flag stops a second request from starting another creation coroutine. The
		// coroutine's body up to its only yield runs inside StartCoroutine, so the flag is already
		// cleared when that call returns.
		if (!isCreatingCurretShape) {
			isCreatingCurretShape = true;
			StartCoroutine ("CreateCurretShapeCouroutine");
		}
	}
	private IEnumerator CreateCurretShapeCouroutine(){
		Destroy (HierrachyManager.FindActiveGameObjectWithName ("dragdrop-shape"));
		GameObject prefab = null;
		bool loadFromResources = false;
		if (shapesPrefabs == null) {
			loadFromResources = true;
		} else {
			// Uses the inspector array entry at id-1 when it exists and is set; otherwise loads by
			// id from Resources. With three prefabs, id 5 loads
			// "prefabs/dragdrop/5/dragdrop-shape".
			if(GameAttributes.current_shape_id > shapesPrefabs.Length){
				loadFromResources = true;
			}else{
				if(shapesPrefabs[(GameAttributes.current_shape_id-1)] == null){
					loadFromResources = true;
				}
			}
		}
		if (loadFromResources) {
			prefab = Resources.Load("prefabs/dragdrop/"+GameAttributes.current_shape_id+"/dragdrop-shape") as GameObject;
		} else {
			prefab =  shapesPrefabs[(GameAttributes.current_shape_id-1)];
		}
		if (prefab != null) {
			GameObject current = Instantiate (prefab) as GameObject;
			// The fixed name lets the next switch find and destroy this instance. movingobject is
			// cleared so no piece from the old shape stays selected.
			current.name = "dragdrop-shape";
			current.transform.parent = transform;
			dragdrop_shapecomp = current.GetComponent<DragDropShape>();
			destinationob = HierrachyManager.getDirectChild(current,"destination-object");
			movingobject = null;
		}
		CheckNextVisibiity();
		CheckNextPrevButtonsIcons ();
		isCreatingCurretShape = false;
		yield return new WaitForSeconds (0.000f);
	}
	private void CheckNextVisibiity(){
		// Next is hidden while the following shape is still locked, and opend_shapes[current] is
		// that shape's flag. On the last shape next is always shown, and pressing it plays the
		// limit sound.
		if (GameAttributes.current_shape_id < general_comp.drag_dropshape_count) {
			if (!opend_shapes [GameAttributes.current_shape_id]) {
				next_btn.SetActive(false);
			} else {
				next_btn.SetActive(true);
			}
		} else {
			next_btn.SetActive (true);
		}
	}
	private void CheckNextPrevButtonsIcons(){
		// This local next_btn shadows the field and is looked up by name, so its sprite is set
		// only when that lookup returns an object.
		GameObject back_btn = HierrachyManager.FindActiveGameObjectWithName ("back-button");
		GameObject next_btn = HierrachyManager.FindActiveGameObjectWithName ("next-button");
		SpriteRenderer back_spr = back_btn.GetComponent<SpriteRenderer> ();
		SpriteRenderer next_spr = null;
		if (next_btn != null) {
			next_spr = next_btn.GetComponent<SpriteRenderer> ();
		}
		int current =  GameAttributes.current_shape_id;
		int biggest = general_comp.drag_dropshape_count;
		// At shape 1 back uses off_buttons[1], at the last shape next uses off_buttons[0], and
		// otherwise both take their default_buttons sprites.
		if (current == 1) {
			back_spr.sprite = off_buttons[1];
			if(next_btn != null){
				next_spr.sprite = default_buttons[0];
			}
		} else if (current == biggest) {
			if(next_btn != null){
				next_spr.sprite = off_buttons[0];
			}
			back_spr.sprite = default_buttons[3];
		} else {
			back_spr.sprite = default_buttons[3];
			if(next_btn != null){
				next_spr.sprite = default_buttons[0];
			}
		}
	}	
	//
	private void Draging(Vector2 pos){
		if(destinationob!=null && movingobject!=null){
			SpriteRenderer spr = movingobject.GetComponent<SpriteRenderer> ();
			Color oldColor = spr.color;
			float r; float g; float b; float a=1;
			// While the piece touches the destination it is tinted by whether its id matches, and
			// the ring or fail sound plays when that tint is newly applied; away from the
			// destination the tint returns to white.
			if(destinationob.GetComponent<DragDropDestOb>().reachedDest){
				if(movingobject.GetComponent<DragDropMovingObj>().id == destinationob.GetComponent<DragDropDestOb>().id){
					r = 65/255f;g = 160/255f;b = 217/255f;
					if(oldColor.r != r && oldColor.g != g && oldColor.b != b){
					spr.color = new Color(r,g,b,a);
					PlayPositiveRing();
					}
				}else{
					r = 204/255f;g = 27/255f;b = 10/255f;
					if(oldColor.r != r && oldColor.g != g && oldColor.b != b){
					spr.color = new Color(r,g,b,a);
					PlayFailRing();
					}
				}
			}else{
				r = 1;g = 1;b = 1;
				if(oldColor.r != r && oldColor.g != g && oldColor.b != b){
				spr.color = new Color(r,g,b,a);
				}
			}
			Vector3 p = Camera.main.ScreenToWorldPoint (new Vector3 (pos.x, pos.y, 0f));
			lastpos = p;
			float x = p.x - xoffset;
			float y = p.y - yoffset;
			// Every dragged piece is placed at z -2, whatever its previous depth.
			float z = -2f;
			movingobject.transform.position = new Vector3 (x,y,z);
			// The move sound plays once per drag, after lastpos has moved more than
			// dragdrop_moveOffset from prevpos.
			if(Vector2.Distance(lastpos,prevpos) > dragdrop_moveOffset && !dragdrop_movePlayed){
				dragdrop_movePlayed = true;
				AudioManager.StopClip (audioSource2);
				audioSource2.clip = dragdrop_move;
				AudioManager.PlayClip (audioSource2);
			}
		}
	}
	// SAVE USER SHAPE STATE
	IEnumerator SaveShapeState(){
		var filePath = ShapeSelectMenu.filepath;
		ShapeSelectMenu.DragDropMenuDataRoot root = new ShapeSelectMenu.DragDropMenuDataRoot();
		int itemsCount = general_comp.drag_dropshape_count;
		// Writes one entry for each shape id from 1 to drag_dropshape_count, marked OPENED when
		// opend_shapes[id-1] is set, to ShapeSelectMenu.filepath.
		for (var i = 0; i < itemsCount; i++) {
			var id = i+1;
			ShapeSelectMenu.DragDropMenuShape dragNdrop = new ShapeSelectMenu.DragDropMenuShape();
			dragNdrop.id = id;
			dragNdrop.status = ShapeSelectMenu.DragDropMenuShape.Status.CLOSED;
			if(opend_shapes[i]){
				dragNdrop.status = ShapeSelectMenu.DragDropMenuShape.Status.OPENED;
			}
			root.data.Add(dragNdrop);
		}
		FileManager.WriteToBinaryFile(filePath, root);
		yield return new WaitForSeconds (0.000f);
	}
	//
	private void PlayPositiveRing(){
		AudioManager.StopClip (audioSource2);
		audioSource2.clip = positive_bellring;
		AudioManager.PlayClip (audioSource2);
	}
	private void PlayFailRing(){
		AudioManager.StopClip (audioSource2);
		audioSource2.clip = fail_trumpet;
		AudioManager.PlayClip (audioSource2);
	}
	private void PlayReachedLimitSound(){
		AudioManager.StopClip (audioSource2);
		audioSource2.clip = reached_limit;
		AudioManager.PlayClip (audioSource2);
	}
	private void PlayBubbleSound(){
		AudioManager.StopClip (audioSource1);
		audioSource1.clip = bubble_sound;
		AudioManager.PlayClip (audioSource1);
	}
	IEnumerator LoadNextShape(){
		// NextProcess is called with isClick false, so no limit sound plays when this is the last
		// shape; isloadingShape is cleared only after the switch.
		yield return new WaitForSeconds (3.5f);
		NextProcess (false);
		isloadingShape = false;
	}
	//
	private void OnCorrectAnswer(){
		movingobject.GetComponent<DragDropMovingObj>().done = true;
		// Setting isPlaying makes DragDropDestOb run its scale pulse on its next Update.
		destinationob.GetComponent<DragDropDestOb> ().isPlaying = true;
		destinationob.GetComponent<SpriteRenderer> ().sprite = destinationob.GetComponent<DragDropDestOb> ().doneSprite;
		audioSource1.Stop();
		audioSource2.Stop ();
		// The int overload of Random.Range excludes its upper bound, so one of good1 to good8
		// plays alongside good9.
		audioSource1.clip = Resources.Load ("sounds/goods/good"+Random.Range(1,9)) as AudioClip;
		audioSource2.clip = Resources.Load ("sounds/goods/good9") as AudioClip;
		AudioManager.PlayClip (audioSource1);
		AudioManager.PlayClip (audioSource2);
		// STAR ANIMATION
		specialStar.GetComponent<Animator> ().SetBool ("isStartupRunning", true);
		GameObject starsEffect_go = Instantiate (starsEffect, new Vector3 (0, 0.1f, -5), Quaternion.identity) as GameObject;
		successAnimationParent.transform.position = Vector3.zero;
		starsEffect_go.transform.parent = successAnimationParent.transform;
		//
		movingobject.SetActive (false);
		isloadingShape = true;
		int current = GameAttributes.current_shape_id;
		// Saving happens only when a still-locked shape is unlocked; replaying an opened shape, or
		// finishing the last one, writes nothing.
		if (current < general_comp.drag_dropshape_count && !opend_shapes [current]) {
			opend_shapes [current] = true;
			StartCoroutine("SaveShapeState");
		}
		StartCoroutine ("LoadNextShape");
	}
}
