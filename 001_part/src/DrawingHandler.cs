/*
 * Runs the drawing screen: mouse and touch input are raycast against scene objects and matched by
 * name, so hits on "drawingArea" grow LineRenderer strokes under the current shape's "Lines<id>"
 * group, hits on "pen-color" swap the drawing material, and touch buttons highlight while pressed
 * and act on release. GameAttributes.current_shape_id selects the shape, from 1 to 10, through the
 * train, the arrow keys or the next and back buttons. Each switch replaces the "shape" object and
 * calls LoadLines, which shows only that shape's line group. LoadLines also restores the depth,
 * ray length and camera values that the group's MyLines component saved for that shape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawingHandler : MonoBehaviour
{
	/// <summary>
	/// Start sets currentLineZ = firstMaxLineZ - zOffset = -33 - (-25) = -8, so strokes begin 25
	/// units in front of the first depth limit.
	/// </summary>
	private const int zOffset = -25;
	private const int firstMaxLineZ = -33;
	public Camera cam;
	
	/// <summary>
	/// Each button flag is set while a touch rests on that button and is read, acted on and cleared
	/// by EndButtonsHandle when the touch ends.
	/// </summary>
	private bool next_button_began = false;
	private bool back_button_began = false;
	private bool brush_button_began1 = false;
	private bool brush_button_began2 = false;
	private bool brush_button_began3 = false;
	private bool refresh_button_began = false;
	private bool menu_button_began = false;
	private bool capture_mydraw_button_began = false;
	/// <summary>
	/// True while the TrainFollowTragetAfterRelease coroutine is waiting; it keeps a second copy
	/// from starting, and a new touch on the train stops it.
	/// </summary>
	private bool TrainFollowTragetStarted = false;
	private bool isMobile =false;
	/// <summary>
	/// Set by a mouse press on the drawing area and cleared on release; FixedUpdate draws only
	/// while it is true.
	/// </summary>
	private bool draw = false ;
	/// <summary>
	/// Guard that keeps CreateCurrentShape from starting a second shape coroutine while the flag is
	/// set.
	/// </summary>
	private bool isCreatingCurretShape = false;
	/// <summary>
	/// Set once a train drag leaves the train objects; after that, further moves no longer scroll
	/// the train until the touch ends.
	/// </summary>
	private bool touchMovedOutOfTrainArea=false;
	public GameObject Line_Render_Prefab;
	
	private GameObject currentLineRender;
	private GameObject drawingAreaParent;
	private Texture2D background;
	/// <summary>
	/// World position of the last point added to a stroke. It is not reset between strokes, so
	/// MakeDrawing measures a new stroke's first point against the previous stroke's end.
	/// </summary>
	private Vector3 prevPoint = Vector3.zero ;
	private Material drawingMaterial ;
	public PenColor selectedPenColor;
	//for drawing buttons
	public Sprite[] default_buttons;
	public Sprite[] off_buttons;
     //for drawing
	public float lineRenderWitdth ;
	
	
	/// <summary>
	/// maxLineZ, currentLineZ and rayLength hold the active shape's drawing depth. They are copied
	/// to and from that shape's MyLines component so each shape keeps its own values.
	/// </summary>
	private float maxLineZ = firstMaxLineZ;
	private float currentLineZ ;
	private int rayLength = 40;
	/// <summary>
	/// Pen changes happen only while this is true. This class only ever sets it to false; it is
	/// public so it can be set from elsewhere.
	/// </summary>
	public bool canMove =true;
	public string currrentPen;
	public string prevPen;
	public AudioClip reached_limit;
	public AudioClip bubble_sound;
	private AudioSource audiosource1;
	private Train trainComp ;
	private ScreenShot screenShotComp;
	public GameObject[] brushSizeButtons;
	
	public GameObject[] shapesPrefabs;
	public GameObject defaultPenColorOb;
	/// <summary>
	/// Touch-drag anchors for the train: basepos is where the current drag direction began, and
	/// prevpos is the previous touch position.
	/// </summary>
	private Vector2 basepos = Vector3.zero;
	private Vector2 prevpos = Vector3.zero;
	
	 /// <summary>
	 /// The order matters here: the camera and the starting depth must be set before
	 /// LoadLines(true) copies them into every MyLines group as defaults.
	 /// </summary>
	 void Start ()
	{
		isMobile = PlatformChecker.IsAndroid()||PlatformChecker.IsIOS();
		
		if(cam==null) cam = Camera.main ;
		
		// Sets the starting depth: -33 for maxLineZ and -8 for currentLineZ, as worked on zOffset.
		maxLineZ = firstMaxLineZ ;
		currentLineZ = maxLineZ - zOffset ;
		audiosource1 =  GetComponent<AudioSource>();
		// Hides the loading menu and starts the "animated-black-screen" animation held under
		// GeneralObject.
		GameObject generalObject = HierrachyManager.FindActiveGameObjectWithName("GeneralObject") ;
		generalObject.GetComponent<GeneralObject>().HideLoadingMenu(0) ;
		GameObject animatedBlackScreen = HierrachyManager.getDirectChild(generalObject,"animated-black-screen") ;
		animatedBlackScreen.SetActive(true) ;
		animatedBlackScreen.GetComponent<Animator>().SetBool("isRunning", true);
		
		// Falls back to the resources prefab when no line prefab is assigned in the inspector.
		if( Line_Render_Prefab==null ) Line_Render_Prefab = (GameObject)Resources.Load("prefabs/line-render-carrier");
		  
		prevPoint = Vector3.zero ;
		drawingAreaParent = GameObject.Find("drawingArea") ;
		screenShotComp = generalObject.GetComponent<ScreenShot>() ;
		trainComp = HierrachyManager.FindActiveGameObjectWithName("letters-train").GetComponent<Train>() ;
		// Clears any train follow target left from before, and disables pens until canMove is set
		// true.
		trainComp.Resettrain_follow_target();
		canMove =false ;
		//make white pen default
		selectedPenColor.MoveForward() ;
		this.ResetUnSelectedPens() ;
	
        // LoadLines(true) seeds every line group with the values set above, then activates the
        // group for the current shape.
        LoadLines(true) ;
		setLineRenderWidth(PenColor.thickness2);
		ApplyCurrentColor(defaultPenColorOb);
		}
	
	void OnGUI()
	{
	}
	// Update is called once per frame
	void Update ()
	{
		// if the user touch escape button , go back to menu screen 
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			this.BackToMenu();
		}
		// A left mouse press either arms drawing or selects a pen. The ray uses rayLength, which
		// grows as strokes stack toward the camera.
		if( Input.GetMouseButtonDown(0)  )
		{
			GameObject hitted_ob = null;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();

			if(Physics.Raycast(ray,out hit,rayLength))
			{
				hitted_ob = hit.transform.gameObject;
				string ob_name = hitted_ob.name;
				if(ob_name =="drawingArea"){
					draw = true ;
				}else if(ob_name =="pen-color")
				{
					selectedPenColor = hitted_ob.GetComponent<PenColor>() ;
					// Only a pen that is back in its tray can be selected, and only while canMove
					// allows it; the selected pen moves forward and all the others are sent back.
					if(selectedPenColor.currentmovecase == PenColor.MoveCase.BACKWARD && canMove)
					{
						canMove = false ;
						// Clearing the current line means the next stroke creates a new
						// LineRenderer with the new material, instead of continuing the old line.
						currentLineRender = null ;
						selectedPenColor.MoveForward() ;
					
						this.ApplyCurrentColor(hitted_ob) ;
						this.ResetUnSelectedPens() ;
						
					}
				}
			}
		}
		else if(Input.GetMouseButtonUp(0) )
		{
			// Releasing the button ends the stroke; the next press starts a new line.
			draw =false ;
			currentLineRender= null ;
		}
		// Desktop builds page shapes with the arrow keys. Touch builds route the first touch to
		// OnScreenTouches, which handles the train and the buttons.
		if(!isMobile){
		
		if(Input.GetKeyDown(KeyCode.RightArrow ))
		{
			NextProcess(true) ;
		}else if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
        	BackProcess(true) ;
		}
		
		}else{
			
			if(Input.touches.Length>0)
			{
				OnScreenTouches() ;
			}else
			{
			}
		}
	}
	
	void FixedUpdate()
	{
		// Drawing is sampled at the fixed timestep, reading the current mouse position each time.
		if(draw)
		{
			MakeDrawing() ;
		}
	}
	
	/// <summary>
	/// Adds a point to the current stroke only while the pointer ray hits "drawingArea". Leaving
	/// the area does not end the stroke, so points continue on the same line when the pointer comes
	/// back.
	/// </summary>
	private void MakeDrawing() 
	{
GameObject hitted_ob ;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(ray,out hit,rayLength))
		{
			hitted_ob = hit.transform.gameObject;
			string ob_name = hitted_ob.name;
			
			if(ob_name!="drawingArea") 
			{
				return;
			}
		}else{
			
			return ;
		}
		
		// A stroke's first point creates its LineRenderer under "Lines<id>". Each new line sits
		// 0.0001 closer in z than the one before, so later strokes draw over earlier ones, and the
		// new z is saved on MyLines.
		if(currentLineRender ==null)
		{
		   GameObject parentOb = GameObject.Find("Lines"+GameAttributes.current_shape_id) ;
		   currentLineRender=  Instantiate(Line_Render_Prefab) as GameObject  ;
		   currentLineRender.transform.parent = parentOb.transform ;
		   LineRenderer lr =  currentLineRender.GetComponent<LineRenderer>() ;
		   
		   lr.SetWidth(lineRenderWitdth, lineRenderWitdth);
		   lr.material = drawingMaterial ;
		   MyLines drawingLinesComponent = parentOb.GetComponent<MyLines>();
		   currentLineZ -= 0.0001f ;
		   drawingLinesComponent.currentLineZ = currentLineZ ;
	    }
		
		
		Vector3 mousePos = Input.mousePosition ;
		Vector3 t =cam.ScreenToWorldPoint(mousePos);
		t.z=currentLineZ ;
		
		// Once strokes reach the depth limit, the limit moves 33 further and the camera backs off
		// 40 along its own z axis, with the far clip and ray length each growing by 40. Example:
		// from -8, it takes 250000 new lines to reach -33, and the limit then becomes -66. All
		// these values are saved to the group's MyLines.
		if(Mathf.Abs(currentLineZ)>=Mathf.Abs(maxLineZ))
		{
			//change the length of the raycast 
			rayLength += 40 ;
			//increase the max line z
			maxLineZ -= 33 ;
			//move the camera
			Camera.main.transform.Translate(new Vector3(0,0,-40))  ;
			Camera.main.farClipPlane += 40 ;
			MyLines drawingLinesComponent = GameObject.Find("Lines"+GameAttributes.current_shape_id).GetComponent<MyLines>();
			drawingLinesComponent.maxLineZ = maxLineZ ;
			drawingLinesComponent.currentLineZ = currentLineZ ;
			drawingLinesComponent.rayLength = rayLength ;
			Vector3 campos = cam.transform.localPosition ;
			drawingLinesComponent.cameraZPostition = campos.z ;
			drawingLinesComponent.farClipPlane = cam.farClipPlane;
		}
		
		 
		 // The distance includes the 0.0001 z step between lines, as well as the x and y movement.
		 float   distance  = Vector3.Distance(t, prevPoint) ;
		 // prevPoint is the last point added, so a slow drag still adds a point every 0.03 units.
		 if(distance >=.03f)
		 {
		       prevPoint = t ;
		       LineRenderer lr = currentLineRender.GetComponent<LineRenderer>();
		       LineRenderAttribites render_carrier = currentLineRender.GetComponent<LineRenderAttribites>() ;
		       // The point count is kept on LineRenderAttribites, and the vertex count grows by
		       // one each time. Example: 4 points become 5, and the new point is written at index
		       // 4.
		       int num = render_carrier.NumberOfPoints;
		       ++num ;
		       render_carrier.NumberOfPoints = num ;
		       lr.SetVertexCount(num);
		       lr.SetPosition(num-1,t );	
		 }
	}
	
	/// <summary>
	/// Only the first touch is read. Began and Moved go to the train handler and then the button
	/// handler; a miss still calls the button handler with null so that highlights can clear. Ended
	/// and Canceled release the train and fire any pressed button.
	/// </summary>
	void OnScreenTouches()
	{
		Touch t = Input.GetTouch(0);
				if(t.phase ==TouchPhase.Began || t.phase ==TouchPhase.Moved)
				{
					Ray ray = cam.ScreenPointToRay(t.position);
					RaycastHit hit = new RaycastHit();

					if(Physics.Raycast(ray,out hit,rayLength))
					{
						if(t.phase ==TouchPhase.Began){
							TouchLettersTrainHandle(hit.collider.gameObject,t);
						}else if(t.phase ==TouchPhase.Moved)
						{
							TouchLettersTrainHandle(hit.collider.gameObject,t);
						}
						
						TouchButtonsHandle(hit.collider.gameObject,t) ;
					}else
					{
						// With a null object the name is empty, so a Moved touch over nothing
						// clears every highlighted button.
						TouchButtonsHandle(null,t) ;
					}
					
				}
				else if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					Ray ray = cam.ScreenPointToRay(t.position);
					RaycastHit hit = new RaycastHit();

					if(Physics.Raycast(ray,out hit,rayLength))
					{
						// EndTrainHandle must run before the train flags are cleared below,
						// because it decides between a tap and a drag from those flags.
						EndTrainHandle(hit.collider.gameObject) ;
					}else
					{
						EndTrainHandle(null) ;
					}
					
					EndButtonsHandle();
					trainComp.trainTouchMoved = false;
					trainComp.trainTouchBegan = false;
					touchMovedOutOfTrainArea = false;
				}
	}
	
	/// <summary>
	/// A tap that began on the train, with no reported move, and ends on a "train-letter" selects
	/// that letter's shape and moves the train to it. Any other release starts the 3 second
	/// coroutine that brings the train back to the current letter, unless that coroutine is already
	/// waiting.
	/// </summary>
	private void EndTrainHandle(GameObject ob){
              if(!trainComp.trainTouchMoved && trainComp.trainTouchBegan)
			  {
					// A tap that ends over nothing selects nothing, and it also skips the follow
					// coroutine.
					if(ob==null) return ;
				   
					if(ob.name =="train-letter"){
						ShowSelectedLetter(ob);
						CreateCurrentShape();
						CheckNextPrevButtonsIcons();
						trainComp.MoveTrainToTarget(ob);
					}
					
					}else if(!TrainFollowTragetStarted)
			        {
				           GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id ) ;
				           // The coroutine is started by its name so that TouchLettersTrainHandle
				           // can stop it by the same name.
				           StartCoroutine("TrainFollowTragetAfterRelease",currentletter ) ;
			        }
	}
	//Handling touch on Train 
	private void  TouchLettersTrainHandle(GameObject ob,Touch touch){
		
		// The train area is any object named "train-letters", "train-letter" or "train-pocket".
		string tag_name = ob.name ;
		bool trainAreaFlag = false ;
		if(tag_name =="train-letters" || tag_name =="train-letter" || tag_name =="train-pocket"){
            trainAreaFlag = true ;
		}
		// Drags scroll the train only while the touch began on the train and has stayed within it.
		if(touch.phase ==TouchPhase.Moved && trainAreaFlag && trainComp.trainTouchBegan && !touchMovedOutOfTrainArea )
		{
			
			Vector2 current_pos = touch.position;
			// The dead zone is 1% of the screen width, rounded. Example: a width of 1280 gives
			// 12.8, rounded to 13 pixels either side of basepos.
			float dead_sensitivty = Mathf.Round(0.01f*Screen.width);
			// Past the dead zone on the left, a touch still moving left re-anchors basepos to the
			// last position and moves the train with false; a touch that has turned back right
			// moves it with true. The right side mirrors this with the flags swapped.
			if(current_pos.x <( basepos.x - dead_sensitivty))
			{
				if(current_pos.x <prevpos.x)
				{
					basepos = prevpos ;
					prevpos = current_pos ;
					trainComp.MoveTrain(false,prevpos,basepos) ;
				}else{
					trainComp.MoveTrain(true,prevpos,basepos) ;
				}
				
					
			}else if(current_pos.x > (basepos.x + dead_sensitivty))
			{
				if(current_pos.x >prevpos.x)
				{
					basepos = prevpos ;
					prevpos = current_pos ;
					trainComp.MoveTrain(true,prevpos,basepos) ;
				}else{
					trainComp.MoveTrain(false,prevpos,basepos) ;
				}
				
			}
		   // prevpos always ends as the latest touch position, whichever branch ran.
		   prevpos = current_pos ;
		}
		else if(touch.phase==TouchPhase.Began && trainAreaFlag )
		{
			// A touch that starts on the train cancels any pending follow and resets the follow
			// target, then anchors both drag positions at the touch point.
			trainComp.trainTouchBegan = true ;
			trainComp.smoothSpeed = .2f ;
			if(TrainFollowTragetStarted){
				StopCoroutine("TrainFollowTragetAfterRelease") ;
				TrainFollowTragetStarted = false ;
			}
			if(trainComp.FollowTrainTarget ){
				trainComp.Resettrain_follow_target();
				trainComp.trainTouchMoved = false ;
			}
			basepos = touch.position; 
			prevpos = basepos;
		}
		else if(touch.phase==TouchPhase.Moved && trainComp.trainTouchBegan && !trainAreaFlag)
		{
			// Once a drag leaves the train area it stays blocked until the touch ends, even if it
			// comes back over the train.
			touchMovedOutOfTrainArea=true ;
		}				
	}
	
	//for touching brushSize button ,back,next,refresh,menu,CaptureMydraw
	private void  TouchButtonsHandle(GameObject ob,Touch touch){
		  // Each button follows the same pattern. Began or Moved over it, with no train drag under
		  // way, sets its flag and shows its "selected-icon-button" child. A Moved touch anywhere
		  // else clears the flag and hides the child again, looking the button up by name. Nothing
		  // fires here; EndButtonsHandle acts on release.
		  bool isTouchBegan = touch.phase==TouchPhase.Began ? true:false ;
		  bool isTouchMoved = touch.phase==TouchPhase.Moved ? true:false ;
		  bool isTouchBeganOrMoved = isTouchBegan || isTouchMoved ;
		  bool trainTouchBegan = trainComp.trainTouchBegan ;
		  string ob_name = string.Empty ;
		  if(ob!=null) ob_name = ob.name ;
		  
		  if(ob_name =="brush-button1"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!brush_button_began1 && !trainTouchBegan)
				   {
				     brush_button_began1 = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
			   
		}else if(  isTouchMoved ){
			 // The button is found by name here because the touched object is some other object,
			 // or null.
			 if(brush_button_began1  && !trainTouchBegan)
				   {
				     brush_button_began1 = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("brush-button1"),"selected-icon-button").SetActive(false) ;
				   }
		}
		if(ob_name =="brush-button2"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!brush_button_began2 && !trainTouchBegan)
				   {
				    brush_button_began2 = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
			   
		}else if(  isTouchMoved){
				 if(brush_button_began2  && !trainTouchBegan)
				   {
				     brush_button_began2 = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("brush-button2"),"selected-icon-button").SetActive(false) ;
				   }
			   }
			   
		if(ob_name =="brush-button3"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!brush_button_began3  && !trainTouchBegan)
				   {
				     brush_button_began3 = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
			   
		}else if(  isTouchMoved ){
					if(brush_button_began3  && !trainTouchBegan)
				   {
				     brush_button_began3 = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("brush-button3"),"selected-icon-button").SetActive(false) ;
				   }
                }
		  
		   if(ob_name =="back-button"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!back_button_began && !trainTouchBegan)
				   {
				     back_button_began = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
			   
		}else if(isTouchMoved){
				 if(back_button_began  && !trainTouchBegan)
				   {
				     back_button_began = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("back-button"),"selected-icon-button").SetActive(false) ;
				   }
		    }
		  if(ob_name =="next-button"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!next_button_began && !trainTouchBegan)
				   {
				     next_button_began = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   } 
		  } else if(  isTouchMoved ){
				 if(next_button_began  && !trainTouchBegan)
				   {
				   next_button_began = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("next-button"),"selected-icon-button").SetActive(false) ;
				   }
		    }
		  
		  if(ob_name =="refresh-button"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!refresh_button_began && !trainTouchBegan)
				   {
				    refresh_button_began = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
		  }else if(  isTouchMoved ){
				 if(refresh_button_began  && !trainTouchBegan)
				   {
				    refresh_button_began = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("refresh-button"),"selected-icon-button").SetActive(false) ;
				   }
		    }
		   
		  if(ob_name =="menu-button"){
			  
			   if(isTouchBeganOrMoved ){
				   if(!menu_button_began && !trainTouchBegan)
				   {
				    HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				      menu_button_began = true ;
				   }
				    
			   }
			   
		  }else if( isTouchMoved ){
			    if(menu_button_began && !trainTouchBegan)
				  {
				     menu_button_began = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("menu-button"),"selected-icon-button").SetActive(false) ;
				  }
		  }
		  if(ob_name =="capture-mydraw-button"){
			  
			   // For this button the train check sits in the outer condition, but the result is
			   // the same as for the other buttons.
			   if(isTouchBeganOrMoved && !trainTouchBegan ){
				   if(!capture_mydraw_button_began)
				   {
				     capture_mydraw_button_began = true ;
				     HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true) ;
				   }
			   }
			   
		  }
		  else if( isTouchMoved ){
				 if(capture_mydraw_button_began  && !trainTouchBegan)
				   {
				     capture_mydraw_button_began = false ;
				     HierrachyManager.getDirectChild(GameObject.Find("capture-mydraw-button"),"selected-icon-button").SetActive(false) ;
				   }
		  }
	}
	
	/// <summary>
	/// Does the same as the pen branch in Update, for a touched object, except that it does not
	/// clear currentLineRender.
	/// </summary>
	private void  BeginPensHandle(GameObject ob,Touch touch){
		
			if(ob==null) return ;
			string pen_name = ob.name ;
			if(pen_name =="pen-color")
			{
				selectedPenColor = ob.GetComponent<PenColor>() ;
				if(selectedPenColor.currentmovecase == PenColor.MoveCase.BACKWARD && canMove)
				{
					canMove = false ;
					selectedPenColor.MoveForward() ;
				
					this.ApplyCurrentColor(ob) ;
					this.ResetUnSelectedPens() ;
					
				}
			}
	}
	
	//move the unselected pens to the backward 
	private void ResetUnSelectedPens()
	{
		// Compares pens by penName, so any other pen that shares the selected pen's name stays
		// forward.
		GameObject pens = HierrachyManager.FindActiveGameObjectWithName("pens");
		int ChildCount = pens.transform.childCount ;
		for(int i =  0; i<ChildCount;++i)
		{
			GameObject pen = pens.transform.GetChild(i).gameObject ;
			PenColor plume  = pen.GetComponent<PenColor>() ;
			if(plume.currentmovecase == PenColor.MoveCase.FORWARD && plume.penName != selectedPenColor.penName)
			{
				plume.MoveBackward() ;
			}
		}
	}
	
	/// <summary>
	/// Takes the drawing material from the pen. It also tints every brush-size button to the
	/// material's colour, keeping each button's alpha so the selection shading from
	/// setLineRenderWidth stays.
	/// </summary>
	private void ApplyCurrentColor(GameObject ob){
		drawingMaterial = ob.GetComponent<PenColor>().drawingMaterial;
		foreach(GameObject brushSizeOb in brushSizeButtons){
			Color c = brushSizeOb.GetComponent<SpriteRenderer>().color;
			brushSizeOb.GetComponent<SpriteRenderer>().color =new Color(drawingMaterial.color.r,drawingMaterial.color.g,drawingMaterial.color.b,c.a);
		}
	}
	
	/// <summary>
	/// Touch version of MakeDrawing. It appends a point on every call with no 0.03 spacing check,
	/// and it does not copy the new currentLineZ to MyLines when it starts a line.
	/// </summary>
	private void  MovedHandle(GameObject ob,Touch touch){
		
			if(ob==null) return ;
			
			if(ob.name =="drawingArea"){
			  if(currentLineRender ==null)
		       {
		          currentLineRender=  Instantiate(Line_Render_Prefab) as GameObject  ;
		          currentLineRender.transform.parent = GameObject.Find("Lines"+GameAttributes.current_shape_id).transform ;
		          LineRenderer lineRenderer =  currentLineRender.GetComponent<LineRenderer>() ;
		          lineRenderer.SetWidth(lineRenderWitdth, lineRenderWitdth);
		          lineRenderer.material = drawingMaterial ;
		           currentLineZ -= 0.0001f ;
		       }
		   
		   
		    Vector3 mousePos = (Vector3)touch.position ;
		    Vector3 t =cam.ScreenToWorldPoint(mousePos);
		     t.z=currentLineZ ;
			 
			 if(Mathf.Abs(currentLineZ) >= Mathf.Abs(maxLineZ)) 
			 {
				 //change the length of the raycast 
			    rayLength += 40 ;
			    //increase the max line z
			    maxLineZ -= 33 ;
			    //move the camera
			    Camera.main.transform.Translate(new Vector3(0,0,-40));
			    //update the max line z component 
				Camera.main.farClipPlane += 40 ;
				
				MyLines drawingLinesComponent = GameObject.Find("Lines"+GameAttributes.current_shape_id).GetComponent<MyLines>();
				drawingLinesComponent.maxLineZ = this.maxLineZ ;
				drawingLinesComponent.currentLineZ = this.currentLineZ ;
				drawingLinesComponent.rayLength = this.rayLength ;
				Vector3 campos = cam.transform.localPosition ;
			   
			   drawingLinesComponent.cameraZPostition = campos.z ;
				  drawingLinesComponent.farClipPlane = cam.farClipPlane;
			 }
			  
			 prevPoint = t ;
		       
		       LineRenderer lr = currentLineRender.GetComponent<LineRenderer>();
		       LineRenderAttribites render_carrier = currentLineRender.GetComponent<LineRenderAttribites>() ;
		       int num = render_carrier.NumberOfPoints;
		       ++num ;
		       render_carrier.NumberOfPoints = num ;
		       lr.SetVertexCount(num);
		       lr.SetPosition(num-1,t );
		       }
		
	}
	
	/// <summary>
	/// Fires at most one button per release, checked in this order: back, next, menu, refresh,
	/// capture, then brush 1 to 3. Each branch clears its flag and hides its highlight before
	/// acting.
	/// </summary>
	private void  EndButtonsHandle(){
		GameObject test_ob = null ;
				if(back_button_began)
				{
					test_ob = HierrachyManager.FindActiveGameObjectWithName("back-button");
					back_button_began = false ;
					HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
					BackProcess(true) ;
				}else if(next_button_began)
		        {
			    	test_ob = HierrachyManager.FindActiveGameObjectWithName("next-button");
					next_button_began = false ;
					HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
					NextProcess(true) ;
		       }else if(menu_button_began)
		       {
			
					test_ob = HierrachyManager.FindActiveGameObjectWithName("menu-button");
					menu_button_began = false ;
					HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
				    BackToMenu();
		      }else if(refresh_button_began)
		      {
			 
					test_ob = HierrachyManager.FindActiveGameObjectWithName("refresh-button");
					refresh_button_began = false ;
					HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
			      RefreshProcess() ;
		      }else if(capture_mydraw_button_began)
		      {
			 
					test_ob = HierrachyManager.FindActiveGameObjectWithName("capture-mydraw-button");
					capture_mydraw_button_began = false ;
					HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
			      CaptureMyDrawProcess() ;
		      }else if(brush_button_began1)
		      {
			 
					test_ob = HierrachyManager.FindActiveGameObjectWithName("brush-button1");
					brush_button_began1 = false ;
			      HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
				  // The brush buttons run in reverse order of thickness: button 1 sets thickness3,
				  // and button 3 sets thickness1.
				  setLineRenderWidth(PenColor.thickness3);
		      }else if(brush_button_began2)
		      {
			 
					test_ob = HierrachyManager.FindActiveGameObjectWithName("brush-button2");
					brush_button_began2= false ;
			      HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
				  setLineRenderWidth(PenColor.thickness2);
		      }else if(brush_button_began3)
		      {
			 
					test_ob = HierrachyManager.FindActiveGameObjectWithName("brush-button3");
					brush_button_began3 = false ;
			      HierrachyManager.getDirectChild(test_ob,"selected-icon-button").SetActive(false) ;
				  setLineRenderWidth(PenColor.thickness1);
		      }
	}
	/// <summary>
	/// Does nothing when GeneralObject has no ScreenShot component.
	/// </summary>
	void CaptureMyDrawProcess(){
		if(screenShotComp==null){
			return ;
		}
		screenShotComp.TakeShot();
	}
	//this function do the back option
	private void BackProcess(bool isClick)
	{
			// Shape 1 is the lower bound. The limit sound plays only when isClick is true.
			if(GameAttributes.current_shape_id == 1 )
			{
				if(isClick) {
					PlayReachedLimitSound() ;
				}
				return ;
			}
			PlayBubbleSound()  ;
			// The id is decremented before ShowSelectedLetter, which reads it back from the
			// letter's own id and uses previous_shape_id to restore the old letter's background.
			--GameAttributes.current_shape_id ;
			GameObject ob = trainComp.getLetterTrainById(GameAttributes.current_shape_id );
						  
			ShowSelectedLetter(ob);
			CreateCurrentShape();
			CheckNextPrevButtonsIcons();
			trainComp.MoveTrainToTarget(ob) ; 
	}
	//this function do the next option
		public void NextProcess(bool isClick)
		{
				// Shape 10 is the upper bound; otherwise this mirrors BackProcess with the id
				// incremented.
				if(GameAttributes.current_shape_id == 10 )
				{
					if(isClick) {
					  PlayReachedLimitSound() ;
					}
					return ;
				}
				PlayBubbleSound() ;
				++GameAttributes.current_shape_id ;
				GameObject ob = trainComp.getLetterTrainById(GameAttributes.current_shape_id );
			    ShowSelectedLetter(ob);
				
				CreateCurrentShape();
				CheckNextPrevButtonsIcons();
				trainComp.MoveTrainToTarget(ob) ;
				
				
		}
	/// <summary>
	/// Stopping the clip before swapping it lets rapid presses restart the sound instead of
	/// overlapping it.
	/// </summary>
	private void PlayReachedLimitSound(){
					
			AudioManager.StopClip(audiosource1) ;
			audiosource1.clip = reached_limit ;
			AudioManager.PlayClip(audiosource1) ;
	}
	private void PlayBubbleSound(){
					
			AudioManager.StopClip(audiosource1) ;
			audiosource1.clip = bubble_sound ;
			AudioManager.PlayClip(audiosource1) ;
	}
	/// <summary>
	/// The letter's id becomes the current shape. On a change, the previous letter's "Bg" child is
	/// shown again and the new letter's "Bg" is hidden. Example: moving from 3 to 4 shows letter
	/// 3's Bg and hides letter 4's.
	/// </summary>
	private void ShowSelectedLetter(GameObject ob)
	{
		
		TrainLetter letter_comp =ob.GetComponent<TrainLetter>() ;
		GameAttributes.current_shape_id = letter_comp.id ;
		if(GameAttributes.current_shape_id!=GameAttributes.previous_shape_id)
		{
			
			GameObject prev_train_letter_ob = trainComp.getLetterTrainById(GameAttributes.previous_shape_id ) ;
			GameObject bg = HierrachyManager.getDirectChild(ob,"Bg") ;
			GameObject prev_train_letter_bg = HierrachyManager.getDirectChild(prev_train_letter_ob,"Bg") ;
			prev_train_letter_bg.SetActive(true) ;
			
			
			bg.SetActive(false) ;
			
		}	
        GameAttributes.previous_shape_id = GameAttributes.current_shape_id ;			
	}
	
	/// <summary>
	/// Dims the back button at shape 1 and the next button at shape 10. This needs off_buttons to
	/// have at least 2 entries and default_buttons at least 4.
	/// </summary>
	private void CheckNextPrevButtonsIcons()
	{
		GameObject back_ob = HierrachyManager.FindActiveGameObjectWithName("back-button");
		GameObject next_ob = HierrachyManager.FindActiveGameObjectWithName("next-button");
		SpriteRenderer SpriteComprender = back_ob.GetComponent<SpriteRenderer>() ;
		SpriteRenderer SpriteCompnext = next_ob.GetComponent<SpriteRenderer>() ;
		GameObject current_ob = trainComp.getLetterTrainById(GameAttributes.current_shape_id ) ;
		int id =current_ob.GetComponent<TrainLetter>().id ;
		//for next and prev buttons 
		if(id == 1) {
			SpriteComprender.sprite =off_buttons[1] ;
		    SpriteCompnext.sprite =default_buttons[0] ;
		}else if( id == 10){
			
		 SpriteCompnext.sprite =off_buttons[0] ;
		 SpriteComprender.sprite =default_buttons[3] ;
		}else{
		 SpriteComprender.sprite =default_buttons[3] ;
		 SpriteCompnext.sprite =default_buttons[0] ;
		}
	}
	
	//this function prevent if the image is loading and we trigger new image loading before the previoud image is loaded
	private void CreateCurrentShape()
	{
		// Clears prevPen and starts the shape coroutine by name. The guard flag is cleared again
		// at the end of that coroutine.
		if(!isCreatingCurretShape)
		{
			prevPen = string.Empty ;
			isCreatingCurretShape = true ;
			StartCoroutine("CreateCurrentShapeCouroutine");
		}
	}
	//make the trian move to target after touch is relesed 
 private IEnumerator TrainFollowTragetAfterRelease(GameObject ob)
 {
	 // After 3 seconds, if the object passed in is a train letter, the train moves to whatever
	 // letter is current by then, which may have changed during the wait.
	 TrainFollowTragetStarted = true ;
			yield return new WaitForSeconds(3.0f);
	       if(ob.name =="train-letter"){
				GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id ) ;
				trainComp.MoveTrainToTarget(currentletter);
			}
	
	TrainFollowTragetStarted = false ;
 }
	/// <summary>
	/// Replaces the object named "shape" with the current shape's prefab, then switches the visible
	/// line group.
	/// </summary>
	private IEnumerator CreateCurrentShapeCouroutine()
	{
	
		Destroy(GameObject.Find("shape")) ;
		bool loadFromResources = false ;
		// Falls back to the Resources prefab when the array is missing, too short, or empty at
		// that slot. Example: shape 7 with only 5 array entries loads
		// "prefabs/drawingshapes/7/shape".
		if(shapesPrefabs ==null)
		{
			loadFromResources = true ;
		}else if(GameAttributes.current_shape_id > shapesPrefabs.Length)
		{
			loadFromResources = true ;
		}else if(shapesPrefabs[GameAttributes.current_shape_id-1]==null)
		{
			loadFromResources = true ;
		}
		GameObject prefab ;
		if(loadFromResources)
		{
			prefab = (GameObject)Resources.Load("prefabs/drawingshapes/"+GameAttributes.current_shape_id +"/shape") ;
		}else{
		    prefab = shapesPrefabs[GameAttributes.current_shape_id-1];
		}
		
		
		if(prefab!=null)
		{
			// The new object is named "shape" so that the next switch finds and destroys it.
			GameObject current =(GameObject)Instantiate(prefab) ;
			current.name = "shape";
			// The shape is parented while the area sits at the origin, so the world position kept
			// on reparenting is the prefab's own. Its z is then zeroed, and restoring the area's
			// position carries the shape along with it.
			Vector3 originalPosition = drawingAreaParent.transform.position;;
			drawingAreaParent.transform.position =Vector3.zero;
			current.transform.parent = drawingAreaParent.transform;
			Vector3 vect = current.transform.position ;
			vect.z=0 ;
			current.transform.position = vect ;
			drawingAreaParent.transform.position =originalPosition;
			// Line groups and depth values switch only when a prefab was found; with no prefab,
			// the old group stays visible.
			LoadLines(false) ;
		}
		isCreatingCurretShape = false ;
		yield return new WaitForSeconds(0f);
	}
	
	/// <summary>
	/// Saves this component's current depth, ray length and camera values into a line group.
	/// </summary>
	private void setDefaultParametersForMyLine(MyLines myLinesComp){
				
		          myLinesComp.maxLineZ = maxLineZ;
				  myLinesComp.currentLineZ = currentLineZ ;
				  myLinesComp.rayLength = rayLength ;
				 myLinesComp.cameraZPostition = cam.transform.localPosition.z ;
				 myLinesComp.farClipPlane = cam.farClipPlane;
	}
	/// <summary>
	/// With isFirstly set, every group is first seeded with the current values. The group named
	/// "Lines&lt;id&gt;" is then activated and its saved values are loaded into this component and
	/// the main camera. All other groups are deactivated, so only the current shape's strokes show
	/// and GameObject.Find can reach its group.
	/// </summary>
	private IEnumerator LoadLinesCorouine(bool isFirstly)
	{
		GameObject linesGroups = HierrachyManager.FindActiveGameObjectWithName("LinesGroups");
		int childCount =linesGroups.transform.childCount ; 
		for(int i = 0;i< childCount ;++i)
		{
			GameObject childob = linesGroups.transform.GetChild(i).gameObject ;
			MyLines myLinesComp = childob.GetComponent<MyLines>() ;
			if(isFirstly)
			{
				  setDefaultParametersForMyLine(myLinesComp) ;
			}
			if(childob.name =="Lines"+GameAttributes.current_shape_id)
			{
				this.maxLineZ = myLinesComp.maxLineZ;
				this.currentLineZ = myLinesComp.currentLineZ ;
				this.rayLength = myLinesComp.rayLength ;
				Vector3 campos = cam.transform.localPosition ;
				Camera.main.transform.localPosition = new Vector3(campos.x,campos.y,myLinesComp.cameraZPostition);
				Camera.main.farClipPlane = myLinesComp.farClipPlane;
				childob.SetActive(true) ;
			}else{
				
				childob.SetActive(false) ;
			}
		}
		
		yield return 0 ;
	}
	private void LoadLines(bool isFirstly)
	{
		StartCoroutine(LoadLinesCorouine(isFirstly));
	}
	private void setLineRenderWidth(float linewidth){
		
		// The button for the chosen width gets alpha 1 and the other two get 0.4: thickness3
		// lights button 0, thickness2 button 1 and thickness1 button 2. A width matching none of
		// these still sets the width but leaves the alphas unchanged.
		if(linewidth == PenColor.thickness3)
		{
		Color c = brushSizeButtons[0].GetComponent<SpriteRenderer>().color;
			c.a = 1;
			brushSizeButtons[0].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[1].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[1].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[2].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[2].GetComponent<SpriteRenderer>().color = c;
		}else if(linewidth == PenColor.thickness2){
			
		    Color c = brushSizeButtons[0].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[0].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[1].GetComponent<SpriteRenderer>().color;
			c.a = 1;
			brushSizeButtons[1].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[2].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[2].GetComponent<SpriteRenderer>().color = c;
		}else if(linewidth == PenColor.thickness1){
		 
		   Color c = brushSizeButtons[0].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[0].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[1].GetComponent<SpriteRenderer>().color;
			c.a = .4f;
			brushSizeButtons[1].GetComponent<SpriteRenderer>().color = c;
			c = brushSizeButtons[2].GetComponent<SpriteRenderer>().color;
			c.a = 1f;
			brushSizeButtons[2].GetComponent<SpriteRenderer>().color = c;
		}
		  // The width applies only to lines created after this; existing strokes keep their width.
		  lineRenderWitdth = linewidth;
	}
	//clear all lines of the current shape and reset the drawing depth
	private void RefreshProcess()
	{
		// Destroys every stroke of the current shape, then resets the depth to -33 and -8, the ray
		// to 40, the camera's local z to -39 and the far clip to 40. It saves these values on the
		// group's MyLines so reloading the shape keeps the reset.
		GameObject parentOb = HierrachyManager.FindActiveGameObjectWithName("Lines"+GameAttributes.current_shape_id) ;
		int childCount =parentOb.transform.childCount ; 
		for(int i = 0;i< childCount ;++i)
		{
			Destroy(parentOb.transform.GetChild(i).gameObject) ;
		}
		rayLength = 40;
		maxLineZ = firstMaxLineZ;
		currentLineZ = maxLineZ - zOffset ;
		Vector3 campos = cam.transform.localPosition ;
		Camera.main.transform.localPosition = new Vector3(campos.x,campos.y,-39);
		Camera.main.farClipPlane = 40;
		setDefaultParametersForMyLine(parentOb.GetComponent<MyLines>());
	}
	
		/// <summary>
		/// Stops the train and shape coroutines, resets both shape ids to 1 and loads the
		/// "mainMenu" scene.
		/// </summary>
		private void BackToMenu(){
			StopAllCoroutines() ;
			GameAttributes.current_shape_id = 1 ;
			GameAttributes.previous_shape_id = 1 ;
			Application.LoadLevel("mainMenu");	
		}
	
}
