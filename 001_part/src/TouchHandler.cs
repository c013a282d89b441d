/*
 * Runs a letter-tracing screen. It reads the first touch, or the mouse on non-mobile platforms,
 * and sends each hit to handlers for the on-screen buttons, a draggable letter train, the shape
 * picture and the letter's checkpoints. Strokes become LineRenderer lines dotted with circle
 * markers. Each stroke records the checkpoint indices it crosses, and on release
 * EndTouchLetterHandle compares them with the LetterPart orders, then keeps and smooths the line
 * or destroys it. Next, Back and a tap on a train letter change GameAttributes.current_shape_id
 * and rebuild the shape through one flag-guarded coroutine, while per-gesture flags are set during
 * a touch and cleared together when it ends.
 */
using UnityEngine;
using System.Collections;

public class TouchHandler : MonoBehaviour {

    /// <summary>
    /// Maximum distance for the 3D raycasts that find buttons, the train and the shape picture
    /// under a touch.
    /// </summary>
    private const int rayLength = 100;

    /// <summary>
    /// Set on the first Began that lands on a 2D collider, so the stroke start runs once per
    /// gesture; cleared when the touch or mouse button is released.
    /// </summary>
    bool touch_began;
    /// <summary>
    /// Each *_began flag below marks a button that is highlighted by the current touch;
    /// EndButtonsHandle acts on the first set flag at release and clears it.
    /// </summary>
    bool sound_button_began;
    bool next_button_began;
    bool back_button_began;
    bool menu_button_began;
    bool refresh_button_began;
    /// <summary>
    /// Once the drag leaves the train colliders, this stops train scrolling for the rest of the
    /// gesture.
    /// </summary>
    bool touchMovedOutOfTrainArea;
    /// <summary>
    /// True while TrainFollowTragetAfterRelease is waiting, so only one delayed re-centre runs at a
    /// time and a new train touch can cancel it.
    /// </summary>
    bool TrainFollowTragetStarted;
    /// <summary>
    /// Set when a stroke reaches "letter-bg"; it forces EndTouchLetterHandle to judge the stroke as
    /// failed.
    /// </summary>
    bool touchMoveOrBeganOutOfLetterArea;
    /// <summary>
    /// Set after a stroke that left the letter area has already been judged, so the release does
    /// not judge it a second time.
    /// </summary>
    bool istouchMovedOutOfLetterAreaChecked;
    /// <summary>
    /// Guards CreateCurrentShape so a second request is ignored while a rebuild is in progress.
    /// </summary>
    bool isCreatingCurretShape;

    /// <summary>
    /// Screen-space anchor of a train drag; movement is measured against it.
    /// </summary>
    Vector2 basepos = Vector2.zero;
    /// <summary>
    /// Shared by stroke drawing, where it holds the last plotted world point, and by train
    /// dragging, where it holds the last touch position in pixels.
    /// </summary>
    Vector2 prevpos = Vector2.zero;

    /// <summary>
    /// Last checkpoint index recorded, so staying on one checkpoint does not add its index again;
    /// reset to 0 after each stroke.
    /// </summary>
    int prevIndex;

    /// <summary>
    /// Ordered checkpoint indices (boxed ints) crossed by the current stroke.
    /// </summary>
    ArrayList touchindexes;
    GameObject shape_parent;
    Material drawingMaterial;
    Train trainComp;
    Idl idl_comp;
    shape shape_comp;

    /// <summary>
    /// Sprite sets indexed in CheckNextPrevButtonsIcons: default_buttons[0] and [3] are the active
    /// next and back icons, and off_buttons[0] and [1] are the disabled next and back icons.
    /// </summary>
    public Sprite[] default_buttons;
    public Sprite[] off_buttons;
    public GameObject Line_Render_Prefab;
    /// <summary>
    /// Line object of the stroke in progress; null between strokes, and a move can add points only
    /// after a Began on a checkpoint has created it.
    /// </summary>
    GameObject currentLineRender;
    public GameObject circle_point;
    public GameObject[] shapesPrefabs;

    /// <summary>
    /// Desktop only: true between mouse-down on a 2D collider and mouse-up, so dragging continues
    /// the stroke.
    /// </summary>
    bool started = false;

    /// <summary>
    /// One shared source for the feedback sounds, so each new cue cuts off the one before it.
    /// </summary>
    AudioSource audiosource1;
    public AudioClip reached_limit;
    public AudioClip oops_tryagain;
    public AudioClip positive_win;
    public AudioClip bubble_sound;

    bool isMobile;

    // Use this for initialization
    IEnumerator Start() {
        // Hides the loading menu, starts the black-screen animation, creates the stroke material
        // with its starting red and caches components. The loop then builds shapes from 28 down to
        // 1. Each CreateCurretShapeCouroutine run reaches its only yield after clearing the guard
        // flag, so every pass replaces the shape at once, and the loop ends with shape 1 current.
        isMobile = PlatformChecker.IsAndroid() || PlatformChecker.IsIOS();
        audiosource1 = GetComponent<AudioSource>();

        GameObject generalOb = HierrachyManager.FindActiveGameObjectWithName("GeneralObject");
        generalOb.GetComponent<GeneralObject>().HideLoadingMenu(0);
        GameObject animatedBlackScreen = HierrachyManager.getDirectChild(generalOb, "animated-black-screen");
        animatedBlackScreen.SetActive(true);
        animatedBlackScreen.GetComponent<Animator>().SetBool("isRunning",true);

        drawingMaterial = new Material(Shader.Find("Sprites/Default"));
        drawingMaterial.color = new Color(189f / 255, 32f / 255, 38f / 255, 1f);
        touchindexes = new ArrayList();

        shape_parent = HierrachyManager.getDirectChild(gameObject, "shapes");
        shape_comp = HierrachyManager.getDirectChild(shape_parent, "shape").GetComponent<shape>();
        idl_comp = GetComponent<Idl>();
        trainComp = HierrachyManager.FindActiveGameObjectWithName("letters-train").GetComponent<Train>();
        trainComp.Resettrain_follow_target();

        for (int i = 28; i >= 1; --i) {
            GameAttributes.current_shape_id = i;

            CreateCurrentShape();
        }

        yield return 0;
    }

    // Update is called once per frame
    void Update () {

        // Escape leaves for the menu on every platform, before any input handling.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackToMenu();
        }

        if (isMobile) {
            // On mobile, touches are ignored while the shape reports it is still loading.
            if (shape_comp.isloadingShape) {
                return;
            }
            if (Input.touches.Length != 0) {
                OnScreenTouches();
            }
        } else {
            // Uses the z gap between the camera and the letter collider as depth, so the mouse
            // maps onto the letter's plane before the zero-length 2D raycast tests what lies under
            // it.
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, (GameObject.Find("letter-animation-collider").transform.position.z - Camera.main.transform.position.z)));
		    RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
		    if (hit.collider != null) {
			    // A press on a collider starts a stroke; later frames continue it only while the
			    // button stays down, through the started flag.
			    if (Input.GetMouseButtonDown(0)) {
				    TouchLetterHandle(hit.collider.gameObject, true, Input.mousePosition);
				    started = true;
			    } else if (started) {
				    TouchLetterHandle(hit.collider.gameObject, false, Input.mousePosition);
			    }
		    }
		    // Release judges the stroke and clears the same per-gesture flags as the touch Ended
		    // path.
		    if (Input.GetMouseButtonUp(0)) {
			    EndTouchLetterHandle();
			    started = false;
    			
			    touchMovedOutOfTrainArea = false;
			    touchMoveOrBeganOutOfLetterArea = false;
			    istouchMovedOutOfLetterAreaChecked = false;
			    touch_began = false;
    			
		    }

            // Arrow keys count as clicks, so reaching either end plays the limit sound.
            if (Input.GetKeyDown(KeyCode.RightArrow)) {
                NextProcess( true);
            } else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                BackProcess(  true);
            }
        }
    }

    /// <summary>
    /// Handles only the first touch. Began and Moved run the 3D handlers (buttons, train, shape
    /// picture) and then the 2D letter-drawing handler; Ended and Canceled finish the train,
    /// buttons and stroke and reset the gesture flags.
    /// </summary>
    void OnScreenTouches() {

        Touch touch = Input.GetTouch(0);

        if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {

            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit = new RaycastHit();
            if( Physics.Raycast(ray, out hit, rayLength)) {
                if (touch.phase == TouchPhase.Began) {
                    // The shape picture reacts only to the start of a touch, while the train
                    // handles both Began and Moved.
                    TouchShapeHandle(hit.collider.gameObject, touch);
                    TouchLettersTrainHandle(hit.collider.gameObject, touch);
                } else if (touch.phase == TouchPhase.Moved) {
                    TouchLettersTrainHandle(hit.collider.gameObject, touch);
                }
                TouchButtonsHandle(hit.collider.gameObject, touch);

            } else {
                // Passing null on a miss lets a finger moving off a button clear that button's
                // highlight.
                TouchButtonsHandle(null, touch);
            }

            Vector2 pos = touch.position;
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, (GameObject.Find("letter-animation-collider").transform.position.z - Camera.main.transform.position.z)));

            RaycastHit2D hit2d = Physics2D.Raycast(touchPos, Vector2.zero);
            if (hit2d.collider != null) {
                // touch_began keeps a second Began in the same gesture from restarting the stroke.
                if (touch.phase == TouchPhase.Began && !touch_began) {
                    touch_began = true;
                    TouchLetterHandle(hit2d.collider.gameObject, true, touch.position);
                } else if (touch.phase == TouchPhase.Moved) {
                    TouchLetterHandle(hit2d.collider.gameObject, false, touch.position);
                }
            }



        } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit = new RaycastHit();
            if( Physics.Raycast(ray, out hit, rayLength)) {
                EndTrainHandle(hit.collider.gameObject);
            }else {
                EndTrainHandle(null);
            }
            EndButtonsHandle();
            EndTouchLetterHandle();
            // The train's touch flags are cleared only after EndTrainHandle has read them to tell
            // a tap from a drag.
            trainComp.trainTouchMoved = false;
            trainComp.trainTouchBegan = false;
 
 
			touchMovedOutOfTrainArea = false;
			touchMoveOrBeganOutOfLetterArea = false;
			istouchMovedOutOfLetterAreaChecked = false;
			touch_began = false;

        }



    }

    /// <summary>
    /// Adds to the stroke in progress. A Began on a checkpoint starts a stroke; a Move over the
    /// letter collider, a checkpoint or "letter-bg" extends it, or aborts it if the finger reached
    /// "letter-bg". Points come from the screen position converted to world space with z fixed at
    /// -5.
    /// </summary>
    void TouchLetterHandle( GameObject ob, bool isTouchBegain, Vector3 touchPos) {

        string obname = ob.name;

        // Extending needs an existing line, so a stroke has to begin on a checkpoint; a Move with
        // no line falls through and does nothing.
        bool canCeate = (obname == "letter-animation-collider" || obname == "check-point" || obname == "letter-bg") &&
            shape_comp.canDraw && currentLineRender != null ;

        bool isStarted = obname == "check-point" && shape_comp.canDraw;

        if (canCeate && !isTouchBegain ) {
            if (obname == "check-point" ) {
                CheckPointAttributes cpa = ob.GetComponent<CheckPointAttributes>();
                int index = cpa.index;

                // prevent adding a checkpoint if it's single
                if (cpa.single_touch) {
                    return;
                }

                // Consecutive hits on the same checkpoint collapse to one entry, so a path 2,2,3
                // is stored as 2,3.
                if (index!= prevIndex) {
                    touchindexes.Add(index);
                    prevIndex = index;
                }
            } else if (obname == "letter-bg") {
                // Leaving the letter area ends the stroke now: EndTouchLetterHandle sees this
                // flag, plays the oops sound and destroys the line. The checked flag is set
                // afterwards so the later release skips judging it again.
                touchMoveOrBeganOutOfLetterArea = true;
                EndTouchLetterHandle();
                istouchMovedOutOfLetterAreaChecked = true;
                started = false;
                return;
            }
            	
            Vector3 vec = Camera.main.ScreenToWorldPoint(touchPos);
            vec.z = -5f;
            // prevpos is a Vector2, so only x and y count. Points closer than 0.25 world units are
            // skipped: from (1,1) to (1.1,1.1) is about 0.14 and is dropped.
            float distance = Mathf.Abs(Vector3.Distance(vec, new Vector3(prevpos.x, prevpos.y, vec.z)));

            if (distance <= 0.25f) { 
                return; 
            }
            prevpos = vec;



            InstaitaeCirclePoint(vec, currentLineRender.transform,false );

            LineRenderer lineRenderer = currentLineRender.GetComponent<LineRenderer>();
            LineRenderAttribites line_attributes = currentLineRender.GetComponent<LineRenderAttribites>();
            int NumberOfPoints = line_attributes.NumberOfPoints;
            // NumberOfPoints, the Points list and the renderer's vertex count grow together by
            // one, so the new vertex index is NumberOfPoints - 1.
            ++NumberOfPoints;

            line_attributes.Points.Add(new Vector3(vec.x, vec.y, vec.z));

            line_attributes.NumberOfPoints = NumberOfPoints;

            lineRenderer.SetVertexCount(NumberOfPoints);
            lineRenderer.SetPosition(NumberOfPoints - 1, new Vector3(vec.x, vec.y, vec.z));



        } else if (isStarted && isTouchBegain) {

            // Begin path: record the starting checkpoint, create the line object if none exists
            // yet, and place the first point.
            CheckPointAttributes cpa = ob.GetComponent<CheckPointAttributes>();
            int index = cpa.index;

            if (index != prevIndex) {
                touchindexes.Add(index);
                prevIndex = index;

                if (currentLineRender == null) {
                    currentLineRender = (GameObject)Instantiate(Line_Render_Prefab);
                    currentLineRender.GetComponent<LineRenderer>().material = drawingMaterial;
                }

                Vector3 vec = Camera.main.ScreenToWorldPoint(touchPos);
                vec.z = -5f;
                prevpos = vec;

                // A single-touch start gets one enlarged circle and no line vertex, so the
                // finished mark is a dot.
                if (cpa.single_touch) {
                    InstaitaeCirclePoint(vec, currentLineRender.transform,true);

                } else {
                    InstaitaeCirclePoint(vec, currentLineRender.transform,false );

                    LineRenderer lineRenderer = currentLineRender.GetComponent<LineRenderer>();
                    LineRenderAttribites line_attributes = currentLineRender.GetComponent<LineRenderAttribites>();
                    int NumberOfPoints = line_attributes.NumberOfPoints;
                    ++NumberOfPoints;

                    // A new line object from the prefab may have no Points list yet.
                    if (line_attributes.Points == null) {
                        line_attributes.Points = new System.Collections.Generic.List<Vector3>();
                    }
                    line_attributes.Points.Add(new Vector3(vec.x, vec.y, vec.z));
                    line_attributes.NumberOfPoints = NumberOfPoints;

                    lineRenderer.SetVertexCount(NumberOfPoints);
                    lineRenderer.SetPosition(NumberOfPoints - 1, new Vector3(vec.x, vec.y, vec.z));
                }

            }

        }

    }

    /// <summary>
    /// Tapping the shape picture while drawing is allowed restarts the shape's clip2 on its audio
    /// source and plays the picture's movie; nothing happens if the shape has no audio source.
    /// </summary>
    void TouchShapeHandle( GameObject ob, Touch touch) {
        string obname = ob.name;

        if (obname == "shape-picture" && shape_comp.canDraw) {
			
			AudioSource audiosource = shape_comp.getAudioSource1();
            if(audiosource == null){
            	return;
            }
            
			MovieClipManager mc_manager = ob.GetComponent<MovieClipManager>();

			AudioManager.StopClip (audiosource);
			audiosource.clip = shape_comp.clip2;
			AudioManager.PlayClip (audiosource);

			mc_manager.playMovie (true, true, 1);

        }

    }

    /// <summary>
    /// Highlights a button while the first touch is on it. Began or Moved over a button turns on
    /// its "selected-icon-button" child, and a Move off it turns the highlight off and clears the
    /// flag, which cancels the press. A touch that started on the train never highlights or
    /// un-highlights buttons; the action itself fires later in EndButtonsHandle.
    /// </summary>
    void TouchButtonsHandle( GameObject ob, Touch touch) {

        bool isBegan = touch.phase == TouchPhase.Began ? true : false;
        bool isMoved = touch.phase == TouchPhase.Moved ? true : false;
        bool validPhase = isBegan || isMoved;
        bool trainTouched = trainComp.trainTouchBegan;
        // Stays empty when the raycast missed, so no button name matches and only the un-highlight
        // branches can run.
        string obname = string.Empty;

        if (ob != null) {
            obname = ob.name;
        }

        if (obname == "back-button") {
            if (validPhase && !back_button_began && !trainTouched) {
                back_button_began = true;
                HierrachyManager.getDirectChild(ob, "selected-icon-button").SetActive(true);

                
            }
        } else if (isMoved && back_button_began && !trainTouched) {
            back_button_began = false;
            HierrachyManager.getDirectChild(GameObject.Find("back-button"), "selected-icon-button").SetActive(false);

        }

        if (obname == "next-button") {
            if (validPhase && !next_button_began && !trainTouched) {
                next_button_began = true;
                HierrachyManager.getDirectChild(ob, "selected-icon-button").SetActive(true);

                


            }
        } else if (isMoved && next_button_began && !trainTouched) {
            next_button_began = false;
            HierrachyManager.getDirectChild(GameObject.Find("next-button"), "selected-icon-button").SetActive(false);


        }

        if (obname == "refresh-button") {
            if (validPhase && !refresh_button_began && !trainTouched) {
                refresh_button_began = true;
                HierrachyManager.getDirectChild(ob, "selected-icon-button").SetActive(true);

                

            }
        } else if (isMoved && refresh_button_began && !trainTouched) {
            refresh_button_began = false;
            HierrachyManager.getDirectChild(GameObject.Find("refresh-button"), "selected-icon-button").SetActive(false);


        }

		if(obname == "menu-button"){
            if (validPhase && !menu_button_began && !trainTouched) {
			    HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true);
			    menu_button_began = true;
            }
		} else  if(isMoved && menu_button_began && !trainTouched){
			menu_button_began = false;
			HierrachyManager.getDirectChild(GameObject.Find("menu-button"),"selected-icon-button").SetActive(false);

		}

    }

    /// <summary>
    /// Scrolls the train while the first touch drags across its colliders. A Began on the train
    /// arms the drag and cancels any pending re-centre. A move only counts once it passes basepos
    /// by a threshold of 1% of the screen width, rounded: 1080 px gives 10.8, so 11 px. Leaving the
    /// train area stops scrolling until the next gesture.
    /// </summary>
    void TouchLettersTrainHandle(GameObject ob, Touch touch) {
        string obname = ob.name;
        bool canTouch = false;

        if (obname == "train-letters" || obname == "train-letter" || obname == "train-pocket") {
            canTouch = true;
        }

        if (touch.phase == TouchPhase.Moved && canTouch && trainComp.trainTouchBegan && !touchMovedOutOfTrainArea) {

            Vector2 currentTouchPos = touch.position;
            float threshold = Mathf.Round(0.01f * Screen.width);

            // Past the threshold to the left: if the finger is still going left, the anchor moves
            // up to the previous position and the train moves with direction false; if it has
            // turned back, the train is moved with direction true from the old anchor.
            if (currentTouchPos.x < basepos.x - threshold) {/* to left*/
                if (currentTouchPos.x < prevpos.x) {
                    basepos = prevpos;
                    prevpos = currentTouchPos;
                    trainComp.MoveTrain(false, prevpos, basepos);

                } else {
                    trainComp.MoveTrain(true, prevpos, basepos);
                }

            }else if (currentTouchPos.x > basepos.x + threshold) {/* to Right*/
                if (currentTouchPos.x > prevpos.x) {
                    basepos = prevpos;
                    prevpos = currentTouchPos;
                    trainComp.MoveTrain(true, prevpos, basepos);

                } else {
                    trainComp.MoveTrain(false, prevpos, basepos);
                }
            }

            // Updated on every counted move, so the next frame's direction test compares with this
            // frame.
            prevpos = currentTouchPos;

        } else if (touch.phase == TouchPhase.Began && canTouch) {

            trainComp.trainTouchBegan = true;
            // Sets the train's smoothing value for direct dragging.
            trainComp.smoothSpeed =  0.2f;

            // Started by name, so it can be stopped by name here.
            if (TrainFollowTragetStarted) {
                StopCoroutine("TrainFollowTragetAfterRelease");
                TrainFollowTragetStarted = false;
            }

            if (trainComp.FollowTrainTarget) {
                trainComp.Resettrain_follow_target();
                trainComp.trainTouchMoved = false;
            }

            basepos = touch.position;
            prevpos = basepos;

        } else if (touch.phase == TouchPhase.Moved && trainComp.trainTouchBegan && !canTouch) {

            touchMovedOutOfTrainArea = true;
        }

    }

    /// <summary>
    /// At release, a train touch that began but never moved is a tap: releasing on a "train-letter"
    /// selects it, rebuilds the shape, updates the arrows and centres the train on it. Any other
    /// release, including one that never touched the train, schedules a re-centre on the current
    /// letter unless one is already waiting.
    /// </summary>
    void EndTrainHandle(GameObject ob) {

        if (!trainComp.trainTouchMoved && trainComp.trainTouchBegan) {
            if (ob == null) { return; }
            if (ob.name == "train-letter") {
                ShowSelectedLetter(ob);
                CreateCurrentShape();
                CheckNextPrevButtonsIcons();
                trainComp.MoveTrainToTarget(ob);
                
            }

        } else if (!TrainFollowTragetStarted) {
            GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id);
            StartCoroutine("TrainFollowTragetAfterRelease", currentletter);
        }

    }

    /// <summary>
    /// Judges the finished stroke. It looks for a LetterPart not yet succeeded whose order equals
    /// touchindexes exactly, element by element, and whose lower-priority parts are done. Example:
    /// order {1,2,3} matches [1,2,3], but [1,3] fails on length and [1,3,2] fails at the second
    /// element. A match marks the part succeeded, keeps the line and plays the positive sound;
    /// otherwise the line is destroyed with the oops sound.
    /// </summary>
    void EndTouchLetterHandle() {

        // Skips strokes already failed by leaving the letter area, releases with no line, and
        // lines with no recorded checkpoint.
        if (istouchMovedOutOfLetterAreaChecked || currentLineRender == null || touchindexes.Count == 0) {
            return;
        }


        LetterPart[] lparts = HierrachyManager.FindActiveGameObjectWithName("check-points").GetComponents<LetterPart>();

        bool suceeded = false;
        if (!touchMoveOrBeganOutOfLetterArea) {
            foreach (LetterPart lpart in lparts) {
                // suceeded is reset only when a part passes these checks, and the loop stops at
                // the first match, so at most one part is marked per stroke.
                if (touchindexes.Count == lpart.order.Length && !lpart.succeded && PreviousLettersPartsSucceeded(lpart, lparts)) {
                    suceeded = true;
                    for (int i = 0; i < touchindexes.Count; ++i) {
                        int touch = (int)touchindexes[i];
                        if (touch != lpart.order[i]) {
                            suceeded = false;
                            break;
                        }
                    }
                }
                if (suceeded) {
                    lpart.succeded = true;
                    break;
                }
            }
        }


        if (suceeded) {

            // A one-checkpoint stroke is a dot with nothing to smooth, so its line is released as
            // it stands; longer strokes are rebuilt by SmoothCurrentLine, which also releases the
            // line.
            if (touchindexes.Count != 1) {
                StartCoroutine("SmoothCurrentLine");
            } else {
                currentLineRender = null;
            }
            playPositiveSound();

        } else {
            
            playOppsSound();
            Destroy(currentLineRender); currentLineRender = null;

        }

        // Resets stroke state so the next Began starts a fresh index list and distance check.
        prevpos = Vector2.zero;
        touchindexes.Clear();
        prevIndex = 0;


    }

    /// <summary>
    /// Runs the action of the highlighted button at release. Only one fires, checked in the order
    /// back, next, refresh, menu, and its highlight is turned off first.
    /// </summary>
    void EndButtonsHandle() {

        GameObject button_go = null;

        if (back_button_began) {
            back_button_began = false;
            button_go = HierrachyManager.FindActiveGameObjectWithName("back-button");
            HierrachyManager.getDirectChild(button_go, "selected-icon-button").SetActive(false);
            BackProcess( true);

        } else if (next_button_began) {
            next_button_began = false;
            button_go = HierrachyManager.FindActiveGameObjectWithName("next-button");
            HierrachyManager.getDirectChild(button_go, "selected-icon-button").SetActive(false);
            NextProcess( true);

        } else if (refresh_button_began) {
            refresh_button_began = false;
            button_go = HierrachyManager.FindActiveGameObjectWithName("refresh-button");
            HierrachyManager.getDirectChild(button_go, "selected-icon-button").SetActive(false);
            RefreshProcess();


        } else if (menu_button_began) {
            menu_button_began = false;
            button_go = HierrachyManager.FindActiveGameObjectWithName("menu-button");
            HierrachyManager.getDirectChild(button_go, "selected-icon-button").SetActive(false);
            BackToMenu();
        }

    }

    /// <summary>
    /// Stops pending coroutines, resets both shape ids to 1 and loads the main menu scene.
    /// </summary>
    void BackToMenu() {
        StopAllCoroutines();
        GameAttributes.current_shape_id = 1;
        GameAttributes.previous_shape_id = 1;
        Application.LoadLevel("mainMenu");
    }

    /// <summary>
    /// Steps to the previous letter unless already on letter 1, where only a click plays the limit
    /// sound. ShowSelectedLetter must run before CreateCurrentShape so the colour and letter covers
    /// match the new id.
    /// </summary>
    void BackProcess( bool isClick) {
		if (GameAttributes.current_shape_id == 1) {
            if (isClick) {
                PlayReachedLimitSound();
            }
            return;
        }
        PlayBubbleSound();

        --GameAttributes.current_shape_id;
        GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id);
        ShowSelectedLetter(currentletter);
        CreateCurrentShape();
        CheckNextPrevButtonsIcons();


        trainComp.MoveTrainToTarget(currentletter);


    }

    /// <summary>
    /// Same as BackProcess toward letter 28, the last id this code accepts.
    /// </summary>
    public void NextProcess( bool isClick) {
		if (GameAttributes.current_shape_id == 28) {
            if (isClick) {
                PlayReachedLimitSound();
            }
            return;
        }
        PlayBubbleSound();

        ++GameAttributes.current_shape_id;
        GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id);
        ShowSelectedLetter(currentletter);
        CreateCurrentShape();
        CheckNextPrevButtonsIcons();
        trainComp.MoveTrainToTarget(currentletter);


    }

    /// <summary>
    /// Clears the letter for retracing, but only while the shape allows drawing: every line is
    /// destroyed and every part's succeeded flag is reset, so the priority order starts over.
    /// </summary>
    void RefreshProcess() {
        if (!shape_comp.canDraw) {
            return;
        }

        RefreshLines();
        LetterPart[] lparts = HierrachyManager.FindActiveGameObjectWithName("check-points").GetComponents<LetterPart>();
        foreach (LetterPart lpart in lparts) {
           lpart.succeded = false;
        }

    }

    void RefreshLines() {
        // Stops any running smoothing before its line object is destroyed.
        StopCoroutine("SmoothCurrentLine");
        GameObject[] lfs = HierrachyManager.FindActiveGameObjectsWithTag("line-render-carrier");
        if (lfs == null) { return; }
        foreach (GameObject lf in lfs) {
            Destroy(lf);
        }
    }

    /// <summary>
    /// Ignores requests while a rebuild is in progress; the coroutine clears the flag.
    /// </summary>
    void CreateCurrentShape() {
        if (!isCreatingCurretShape) {
            isCreatingCurretShape = true;
            StartCoroutine("CreateCurretShapeCouroutine");
        }

    }

    /// <summary>
    /// Swaps in the shape for GameAttributes.current_shape_id: clears lines and part progress on
    /// the old shape, resets Idl, destroys the old shape and instantiates the new one under
    /// shape_parent. An inspector prefab is used when the array has a non-null entry at id - 1;
    /// otherwise the prefab is loaded from Resources. For id 5 that is shapesPrefabs[4] or
    /// "prefabs/writingletters/5/shape".
    /// </summary>
    IEnumerator CreateCurretShapeCouroutine() {
        RefreshProcess();
        idl_comp.isRunning = false;
        idl_comp.reset();


        Destroy(shape_comp.gameObject);

        GameObject prefab = null;

        bool loadFromResources = false;
        if (shapesPrefabs == null) {
            loadFromResources = true;
        } else if (GameAttributes.current_shape_id > shapesPrefabs.Length) {
            loadFromResources = true;
        } else if(shapesPrefabs[GameAttributes.current_shape_id - 1] == null){
            loadFromResources = true;
        }

        if (loadFromResources) {
            prefab = Resources.Load(
                "prefabs/writingletters/" + GameAttributes.current_shape_id + "/shape") as GameObject;
        } else {
            prefab = shapesPrefabs[GameAttributes.current_shape_id - 1];
        }


        if (prefab != null) {
            GameObject current = (GameObject)Instantiate(prefab);
            // Renamed to "shape" under the parent, the name Start looks for.
            current.name = "shape";
            current.transform.parent = shape_parent.transform;

            // shape_comp is replaced only when a prefab was found.
            shape_comp = current.GetComponent<shape>();

        }

        trainComp.TurnTrainPartStarAlphaOn(GameAttributes.current_shape_id);

        // The flag is cleared before the yield, so when started from Start the whole rebuild
        // finishes within the StartCoroutine call.
        isCreatingCurretShape = false;
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Makes the given train letter current: stroke colour comes from its RGBA bytes (255 becomes
    /// 1.0, 51 becomes 0.2) and its id becomes current_shape_id. When the id changed, the previous
    /// letter's "Bg" cover is shown and the new letter's is hidden.
    /// </summary>
    void ShowSelectedLetter(GameObject ob) {

        TrainLetter attributes = ob.GetComponent<TrainLetter>();

        drawingMaterial.color = new Color(attributes.RGBA[0] / 255f, attributes.RGBA[1] / 255f,
            attributes.RGBA[2] / 255f, attributes.RGBA[3] / 255f);

        GameAttributes.current_shape_id = attributes.id;

        if (GameAttributes.current_shape_id != GameAttributes.previous_shape_id) {
            GameObject prevletter = trainComp.getLetterTrainById(GameAttributes.previous_shape_id);
            GameObject current_coverer = HierrachyManager.getDirectChild(ob, "Bg");
            GameObject prev_coverer = HierrachyManager.getDirectChild(prevletter, "Bg");
            prev_coverer.SetActive(true);
            current_coverer.SetActive(false);

        }
        GameAttributes.previous_shape_id = GameAttributes.current_shape_id;

    }

    /// <summary>
    /// Waits 3 seconds after a release, then centres the train on the letter that is current at
    /// that moment, which is looked up again because the id may have changed during the wait.
    /// </summary>
    IEnumerator TrainFollowTragetAfterRelease(GameObject ob) {
        TrainFollowTragetStarted = true;
        yield return new WaitForSeconds(3f);
        if (ob.name == "train-letter") {
            GameObject currentletter = trainComp.getLetterTrainById(GameAttributes.current_shape_id);
            trainComp.MoveTrainToTarget(currentletter);
            
        }
        TrainFollowTragetStarted = false;
    }

    /// <summary>
    /// Replaces the recorded stroke with the points from SmoothCurve.MakeSmoothCurve (called with
    /// 10). Old circle markers are destroyed, then a marker and a vertex are added for each
    /// smoothed point. Destroy takes effect at the end of the frame, so child indices stay valid
    /// during the loop. Finally the line is released so the next stroke creates a new one.
    /// </summary>
    IEnumerator SmoothCurrentLine() {

        LineRenderAttribites line_attributes = currentLineRender.GetComponent<LineRenderAttribites>();
        LineRenderer ln = currentLineRender.GetComponent<LineRenderer>();

        Vector3[] vectors = SmoothCurve.MakeSmoothCurve( line_attributes.Points.ToArray(),10);

        int childscount = currentLineRender.transform.childCount;
        for (int i = 0; i < childscount; ++i) {
            Destroy(currentLineRender.transform.GetChild(i).gameObject);
        }
        line_attributes.Points.Clear();

        for (int i = 0; i < vectors.Length; ++i) {
            InstaitaeCirclePoint(vectors[i], currentLineRender.transform,false);
            line_attributes.NumberOfPoints = ( i + 1);
            line_attributes.Points.Add(vectors[i]);
            ln.SetVertexCount(i + 1);
            ln.SetPosition(i, vectors[i]);
        }

        currentLineRender = null;
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Priority 1 parts are always allowed. Any other part needs every lower-priority part to be
    /// succeeded, except single-checkpoint parts, which never block. Example: with priority 1 done
    /// and a one-point priority 2 not done, a priority 3 part is allowed.
    /// </summary>
    public static bool PreviousLettersPartsSucceeded(LetterPart currentpart, LetterPart[] lparts) {
        int priority = currentpart.priority;
        if (priority == 1) {
            return true;
        }
        bool result = true;
        foreach (LetterPart lp in lparts) {
            if (lp.priority < priority && !lp.succeded && lp.order.Length != 1) {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Greys out Back on letter 1 and Next on letter 28 and shows both active otherwise, using the
    /// id stored on the current train letter.
    /// </summary>
    void CheckNextPrevButtonsIcons() {
        GameObject back_button = HierrachyManager.FindActiveGameObjectWithName("back-button");
        GameObject next_button = HierrachyManager.FindActiveGameObjectWithName("next-button");
        SpriteRenderer back_renderer = back_button.GetComponent<SpriteRenderer>();
        SpriteRenderer next_renderer = next_button.GetComponent<SpriteRenderer>();

        int current_letter_id = trainComp.getLetterTrainById(GameAttributes.current_shape_id).GetComponent<TrainLetter>().id;

        if (current_letter_id == 1) {
            back_renderer.sprite = off_buttons[1];
            next_renderer.sprite = default_buttons[0];

        } else if (current_letter_id == 28) {
            next_renderer.sprite = off_buttons[0];
            back_renderer.sprite = default_buttons[3];

        } else {
            back_renderer.sprite = default_buttons[3];
            next_renderer.sprite = default_buttons[0];
        }
    }

    /// <summary>
    /// Each sound helper stops the shared source before swapping its clip, so a new cue replaces
    /// one still playing.
    /// </summary>
    private void PlayReachedLimitSound() {
        AudioManager.StopClip(audiosource1);
        audiosource1.clip = reached_limit;
        AudioManager.PlayClip(audiosource1);
    }

    private void PlayBubbleSound() {
        AudioManager.StopClip(audiosource1);
        audiosource1.clip = bubble_sound;
        AudioManager.PlayClip(audiosource1);
    }

    void playPositiveSound() {
        AudioManager.StopClip(audiosource1);
        audiosource1.clip = positive_win;
        AudioManager.PlayClip(audiosource1);
    }

    void playOppsSound() {
        AudioManager.StopClip(audiosource1);
        audiosource1.clip = oops_tryagain;
        AudioManager.PlayClip(audiosource1);
    }

    /// <summary>
    /// Markers are parented to the line object, so destroying a line removes its dots too; a
    /// single-touch dot is drawn at 1.5 times the prefab scale.
    /// </summary>
    void InstaitaeCirclePoint(Vector3 position, Transform parent, bool single) {
        GameObject cp = (GameObject)Instantiate(circle_point);
        cp.transform.parent = parent;
        cp.renderer.material = drawingMaterial;
        cp.transform.position = position;
        if (single) {
            cp.transform.localScale = cp.transform.localScale * 1.5f;
        }
    }
}
