/*
 * Runs a click-to-catch frog game. Mouse input is recorded in Update, turned into a 2D raycast in
 * FixedUpdate, and whatever is hit decides what happens next: a butterfly or bug is eaten, a word
 * challenge begins, or an answer is scored. RotateToTarget only moves the cursor and sets
 * rotationAngle, while the endless LerpFrogHeadEulerAngle coroutine eases the head toward that
 * angle. ScaleFrogTongue extends and retracts the tongue. isHitClicked, isHitting,
 * isClickHitATarget and resetTongueFast carry state between the input, physics and coroutine
 * steps, and isLoading blocks input while BeginChallenge or OnAnswerCoroutine runs. When idle,
 * LateUpdate and WaitingButterFlyToLookAt make the head track a nearby butterfly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrogController : MonoBehaviour
{
	/// <summary>
	/// Radius in world units within which an idle frog tracks a butterfly; GetRandomButterFly picks
	/// only inside it and LateUpdate drops the butterfly once it leaves it.
	/// </summary>
	private const float minDistButterFlyFollow = 1.4f;

	public Spawner bugSpwanerComp;
	public GameObject[] bugWords;
	public GameObject specialStar;
	public GameObject starsEffect;
	public GameObject destroyEffect;
	public GameObject specialButterFliesPref;
	public Transform frogHead;
	public GameObject frogTongue;
	public Transform tongueEndPoint;
	public Transform tragetCursor;
	public GameObject frogTongueSign;
	private GameObject tongueCatchEnd;
	private GameObject randomButterFly;
	public Camera cam;
	/// <summary>
	/// Mouse position at press time; dragging away from it while the button is held re-aims the
	/// head.
	/// </summary>
	private Vector2 prevPos = Vector2.zero;
	/// <summary>
	/// Set by input in Update and consumed once in the next FixedUpdate, so a click is handled in
	/// the physics step.
	/// </summary>
	private bool isHitClicked;
	/// <summary>
	/// True from the consumed click until ScaleFrogTongue finishes retracting; while true a click
	/// does not fire again.
	/// </summary>
	private bool isHitting;
	private bool isMobile;
	/// <summary>
	/// When set, the tongue coroutines drop their per-step wait to zero so the current shot
	/// finishes quickly.
	/// </summary>
	private bool resetTongueFast;
	/// <summary>
	/// Makes FixedUpdate aim at the hit collider and makes ScaleFrogTongue show the catch end
	/// instead of a miss sign.
	/// </summary>
	private bool isClickHitATarget;
	private Vector2 clickPostion;
	/// <summary>
	/// Used in FixedUpdate together with the camera z to set the depth of the world point tested by
	/// the click raycast.
	/// </summary>
	private float rayCast2dDist;
	private Idl idlComp;
	private StarManager starManagerComp;
	/// <summary>
	/// Per-frame lerp factor is Time.deltaTime times this; it is 2 while idle and 22 after user
	/// input.
	/// </summary>
	private float rotationLerpSpeed = 20.0f;
	private float rotationAngle;
	/// <summary>
	/// Blocks a new shot until the button has been released after the previous press.
	/// </summary>
	private bool isMouseReleased = true;
	/// <summary>
	/// While true all input is ignored; BeginChallenge and OnAnswer set it for the length of their
	/// sequences.
	/// </summary>
	public bool isLoading;
	public bool showMouse;
	
	
	public AudioClip laddyBirdHuntSFX;
	public AudioClip frogEatSFX;
	public AudioClip correctAnswerSFX;
	public AudioClip wrongAnswerSFX;
	public AudioClip frogCroak;

	public AudioClip[] gameMusicSFX;

	private AudioSource mainAudioSource;
	private AudioSource[] frogAudioSources;

	private AudioManager audioManager;



	/// <summary>
	/// Fills unassigned references by scene lookup. frogTongue must be resolved before
	/// tongueEndPoint, because the end point is found as its direct child. A "bug-word" object must
	/// already exist, because PrepareButterFlyFollowTarget reads it.
	/// </summary>
	void Start ()
	{
			isMobile = (PlatformChecker.IsAndroid () || PlatformChecker.IsIOS ());
			if (cam == null) {
					cam = Camera.main;
					
			}
			if (frogHead == null) {
			frogHead = HierrachyManager.FindActiveGameObjectWithName ("frog-head").transform;
					
			}
			if (frogTongue == null) {

			frogTongue = HierrachyManager.FindActiveGameObjectWithName ("frog-tongue");
					
			}
			if (tongueEndPoint == null) {
			tongueEndPoint = HierrachyManager.getDirectChild (frogTongue.gameObject, "tongue-end-point").transform;
					
			}
			if (tragetCursor == null) {
			tragetCursor = HierrachyManager.FindActiveGameObjectWithName ("Target-Cursor").transform;
					
			}
	// The cursor sprite starts hidden; LateUpdate shows it only while an idle frog tracks a
	// butterfly.
	if(tragetCursor != null)
	    	tragetCursor.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		
			if (specialStar == null) {

			specialStar = HierrachyManager.FindActiveGameObjectWithName ("SpecialStar");
					
			}
			if (starsEffect == null) {
					starsEffect = Resources.Load ("DynamicElements_Effects/Stars/Stars0") as GameObject;
			}
	audioManager = GetComponent<AudioManager> ();
	// Index 0 plays eat, hunt and croak sounds and index 1 plays answer feedback, so the frog
	// needs at least two AudioSource components.
	frogAudioSources = GetComponents<AudioSource> ();
	mainAudioSource = HierrachyManager.FindActiveGameObjectWithName ("Main").GetComponent<AudioSource> ();
			idlComp = GetComponent<Idl> ();
			starManagerComp = GameObject.Find ("Stars").GetComponent<StarManager> ();
			StartCoroutine ("WaitingButterFlyToLookAt");
			StartCoroutine ("LerpFrogHeadEulerAngle");
			PrepareButterFlyFollowTarget ();
	audioManager.FadeInClip (mainAudioSource);
	}



	/// <summary>
	/// Mouse input is read on every platform through CheckOthersInput.
	/// </summary>
	void Update ()
		{
				if (isMobile) {
						CheckOthersInput ();
				} else {
						CheckOthersInput ();
				}
		}

	private void FixedUpdate ()
		{
		// A queued click is consumed here. The screen point is converted to world space, and a
		// Physics2D.Raycast with a zero direction returns the collider lying at that point.
		if (isHitClicked) {
			isHitClicked = false;
			isHitting = true;
			// ScreenToWorldPoint takes z as the distance from the camera. With the camera at z -10
			// and rayCast2dDist 0, this gives 10, so the point lands at world z 0.
			Vector3 point  = 	cam.ScreenToWorldPoint(new Vector3(clickPostion.x, clickPostion.y,
			                                    	rayCast2dDist-cam.transform.position.z));
			RaycastHit2D hit = Physics2D.Raycast (point, Vector2.zero);
			GameObject hittedGo = null;			
			
			if (hit.collider != null) {
					hittedGo = hit.collider.gameObject;
					// On a butterfly hit, its sibling "letter" is made to fall slowly. The tongue
					// catch end with the butterfly's id is hidden until the tongue reaches out,
					// and the butterfly itself is removed after 0.15 s.
					if (hittedGo.name == "butterfly") {
							GameObject letter = HierrachyManager.getDirectChild (hittedGo.transform.parent.gameObject, "letter");
							ButterFly butterflyComp = hittedGo.GetComponent<ButterFly> ();
							letter.rigidbody2D.fixedAngle = true;
							letter.rigidbody2D.gravityScale = 0.3f;
							tongueCatchEnd = 
				HierrachyManager.getDirectChild (this.frogHead.gameObject, "frog-tongue-catch-end " + hittedGo.GetComponent<ButterFly> ().id);
							tongueCatchEnd.SetActive (false);
							isClickHitATarget = true;

							StartCoroutine (StopGameObjectMovement (hittedGo, .15f, .045f));
							if (butterflyComp != null) {
									// A special butterfly is a quiz answer. If its id matches the
									// current word, its letter is kept kinematic and handed to
									// OnAnswer, and its container lives for 6 s so the letter can
									// fly to the word. A wrong id only plays the wrong-answer
									// sound.
									if (butterflyComp.isSpecial) {
											if (butterflyComp.id == 
													GameObject.Find ("bug-word").GetComponent<BugWord> ().id) {
													letter.rigidbody2D.isKinematic = true;
													Destroy(hittedGo.transform.parent.gameObject, 6f);
													
													frogAudioSources [1].clip = correctAnswerSFX;
													AudioManager.PlayClip (frogAudioSources [1]);
													
													
													letter.GetComponent<Animator>().SetBool("isRunning", true);
													OnAnswer(letter, true);
											} else {
													Destroy(hittedGo.transform.parent.gameObject, 1.3f);
													
													frogAudioSources [1].clip = wrongAnswerSFX;
													AudioManager.PlayClip (frogAudioSources [1]);
												
											}
									} else {
											Destroy (hittedGo.transform.parent.gameObject, 1.3f);
											// Ordinary butterflies count toward the next bug. With
											// bugMaxEatCount 5, the fifth one eaten resets the
											// count and spawns one bug.
											Bug.bugCount++;
											if (Bug.bugCount == Bug.bugMaxEatCount) {
													Bug.bugCount = 0;
													bugSpwanerComp.CreateInstance ();
											}
									}
							}
								
				
							frogAudioSources [0].volume = 1;
							frogAudioSources [0].clip = frogEatSFX;
							AudioManager.PlayClip (frogAudioSources [0]);
														
					} else if (hittedGo.name == "Bug") {
							// Only bugs at or above y -0.3 are catchable. A lower one leaves
							// isClickHitATarget false, so the tongue shoots as a miss.
							if (hittedGo.transform.position.y >= -.3f) {
								tongueCatchEnd = 
								HierrachyManager.getDirectChild ( this.frogHead.gameObject, "frog-tongue-catch-bug " + hittedGo.GetComponent<Bug> ().id);
									tongueCatchEnd.SetActive (false);
									Destroy (hittedGo.transform.parent.gameObject, 1.3f);
							isClickHitATarget = true;
							StartCoroutine (StopGameObjectMovement (hittedGo, .15f, 0));
							frogAudioSources [0].volume = 1;
							frogAudioSources [0].clip = laddyBirdHuntSFX;
							AudioManager.PlayClip (frogAudioSources [0]);
							
							// Catching a bug starts the word challenge sequence.
							StartCoroutine ("BeginChallenge");
							}			
					}
			
			}
			// isClickHitATarget is set only inside the collider branches above, so hit.collider is
			// present when aiming at it.
			if (isClickHitATarget) {
					RotateToTarget (frogHead, hit.collider.gameObject.transform.position);
			} else {
					
					RotateToTarget (frogHead, cam.ScreenToWorldPoint (clickPostion));
			}
			// Started after RotateToTarget, so the tongue length is measured to the cursor that
			// was just placed.
			StartCoroutine ("ScaleFrogTongue");
			
		}
		}

		private void LateUpdate ()
		{
			
				// While idle, the head follows randomButterFly only while it stays within range.
				// When it leaves range or is gone, the cursor hides and the head eases back to
				// upright.
				if (idlComp.isIdl) {
						if (randomButterFly != null) {
								if (Vector2.Distance (randomButterFly.transform.position, frogHead.transform.position) > minDistButterFlyFollow) {
										tragetCursor.gameObject.GetComponent<SpriteRenderer>().enabled = false;
										ResetIdlStatus (true);
								} else {
										tragetCursor.gameObject.GetComponent<SpriteRenderer>().enabled = true;
										RotateToTarget (frogHead, 
													randomButterFly.transform.position);
								}
						} else {
								tragetCursor.gameObject.GetComponent<SpriteRenderer>().enabled = false;
								ResetIdlStatus (true);
						}
				}
		}

	private void CheckOthersInput ()
	{
		// Marking the button as released here means a press held through loading cannot block the
		// first click afterwards.
		if (isLoading) {
			isMouseReleased = true;
			return;
		}
		Vector3 mousePosition = Input.mousePosition;

		// A press while the tongue is out only speeds up its retraction. Otherwise the click is
		// queued for FixedUpdate.
		if (Input.GetMouseButtonDown (0) && isMouseReleased) {
			ResetIdlStatus (false);
			if (!isHitting) {
				prevPos = mousePosition;
				resetTongueFast = false;
				isMouseReleased = false;
				clickPostion = mousePosition;
				isHitClicked = true;
			} else {
				resetTongueFast = true;
			}
		}
		if(Input.GetMouseButtonUp(0)) {
						isMouseReleased = true;
				}
		// Dragging with the button held re-aims the head without firing and speeds up any tongue
		// still out.
		if (!isMouseReleased && Vector2.Distance (prevPos, mousePosition) != 0 && !isHitting) {
			RotateToTarget (frogHead, cam.ScreenToWorldPoint (mousePosition));
			ResetIdlStatus (false);

			resetTongueFast = true;
		}
		
	}
	
	private void CheckMobileInput ()
		{
				// Touch path: a touch that has just begun queues a shot when no tongue is out, and
				// a moving touch re-aims and speeds up the tongue.
				if (Input.touchCount > 0) {
						ResetIdlStatus (false);
						Touch touch = Input.GetTouch (0);
						if (touch.phase == TouchPhase.Began && !isHitting) {
								clickPostion = touch.position;
								isHitClicked = true;
						} else if (touch.phase == TouchPhase.Moved) {
								resetTongueFast = true;
								RotateToTarget (frogHead, touch.position);
						}
				}
		}
	//rotationAngle 是最终的旋转角度， LerpFrogHeadEulerAngle 方法  一直在bu ju dong  lerpangle
	private void RotateToTarget (Transform sourceTransform, Vector3 targetPos)
		{
				if (sourceTransform == null) {
						Debug.Log ("null source transform");
						return;
				}
				// The target is clamped to the visible area. x stays one cursor width inside both
				// screen edges, and y stays between -0.35 and one cursor height below the top. The
				// cursor is then moved there, keeping its own z.
				Vector3 tragetPusher = targetPos;
			
				Vector3 sourcePos = sourceTransform.position;
				Vector2 screenWH = new Vector2 (Screen.width, Screen.height);
				Vector2 zeroWH = new Vector2 (0, 0);

				Vector2 maxDiffPoint = cam.ScreenToWorldPoint (screenWH);
				Vector2 minDiffPoint = cam.ScreenToWorldPoint (zeroWH);
		
				tragetPusher.y = Mathf.Clamp (tragetPusher.y, 
																-0.35f,
																 maxDiffPoint.y - tragetCursor.localScale.y);
				tragetPusher.x = Mathf.Clamp (tragetPusher.x, 
															minDiffPoint.x + tragetCursor.localScale.x, 							

							maxDiffPoint.x - tragetCursor.localScale.x);

				Vector3 pusher = tragetPusher;
				pusher.z = tragetCursor.transform.position.z;
				tragetCursor.transform.position = pusher;
				
				
				// Atan2 measures from +x, and subtracting 90 measures from +y instead. A target
				// straight above the head gives 0, and one directly to its right gives -90.
				rotationAngle = Mathf.Atan2 (tragetPusher.y - sourcePos.y, tragetPusher.x - sourcePos.x) * 180.0f / Mathf.PI - 90;
		}



		private IEnumerator LerpFrogHeadEulerAngle ()
		{
				// Never ends. LerpAngle takes the shorter way round, so going from 350 toward 10
				// passes through 0 instead of turning back through 180. Idle forces the slow speed
				// 2.
				Vector3 frogEulerAngles = Vector3.zero;
				while (true) {
						if (idlComp.isIdl) {
								rotationLerpSpeed = 2f;
						}
						
						frogEulerAngles = frogHead.rotation.eulerAngles;
						frogEulerAngles.z = Mathf.LerpAngle (frogEulerAngles.z, rotationAngle, Time.deltaTime * rotationLerpSpeed);
						frogHead.eulerAngles = frogEulerAngles;
						yield return 0;
				}
		}

		private IEnumerator StopGameObjectMovement (GameObject ob, float delayTime, float destoyEffectYOffset)
		{
				// Destroy takes effect at the end of the frame, so ob's position can still be read
				// after the call to place the effect.
				yield return new WaitForSeconds (delayTime);
				Destroy (ob);
				Vector3 pos = ob.transform.position;
				pos.y -= destoyEffectYOffset;
				Instantiate (destroyEffect, pos, Quaternion.identity);
		}

		private IEnumerator ScaleFrogTongue ()
		{
				// Grows the tongue's y scale by 0.15 per step to slightly short of the cursor
				// distance, then shrinks it by the same steps to 0. Example: a distance of 3.0
				// with the cursor above y 0 gives a target of 2.79, reached in 19 steps, with the
				// last step clamped from 2.85.
				float sleepTime = .0135f;
				float tragetScale = Vector2.Distance (tragetCursor.transform.position, frogTongue.transform.position);
		
				float yval = 0f;
				float offset = 0.15f;

				// The trim is 7% above y 0 and 5% below it, so the tongue tip stops just short of
				// the cursor.
				if (tragetCursor.transform.position.y >= 0) {
						tragetScale = tragetScale - tragetScale * 0.07f;	
				} else {
						tragetScale = tragetScale - tragetScale * 0.05f;
				}
				Vector3 tongueScale = frogTongue.transform.localScale;
		
				while (frogTongue.transform.localScale.y < tragetScale) {

						if (resetTongueFast) {
								sleepTime = 0f;
						}
			
						yval = frogTongue.transform.localScale.y + offset;
						if (yval > tragetScale) {
								yval = tragetScale;
						}

						frogTongue.transform.localScale = new Vector3 (tongueScale.x, yval, tongueScale.z);
						yield return new WaitForSeconds (sleepTime);
				}

				// A miss leaves a sign at the cursor for 2 s, parented under FrogContainer with a
				// fixed scale.
				if (!isClickHitATarget) {
						GameObject ob = 
								Instantiate (frogTongueSign, 
								tragetCursor.transform.position, frogTongueSign.transform.rotation)as GameObject;
						ob.transform.parent = HierrachyManager.FindActiveGameObjectWithName ("FrogContainer").transform;
							
						float xScale = 0.8675996f;
						float yScale = 0.933805f;
						
						ob.transform.localScale = new Vector3 (xScale, yScale, 0f);
						ob.SetActive (true);
						Destroy (ob, 2.0f);
				} else {
						// On a catch, the catch end rides the tongue tip while it retracts, after
						// a 0.2 s pause at full length.
						StartCoroutine ("TongueEndFollowsEndPoint");
						yield return new WaitForSeconds (0.2f);
			
				}

				while (frogTongue.transform.localScale.y > 0) {
						if (resetTongueFast) {
								sleepTime = 0.0f;
			
						}
						yval = frogTongue.transform.localScale.y - offset;
						if (yval < 0) {
								yval = 0;
						}
						frogTongue.transform.localScale = new Vector3 (tongueScale.x, yval, tongueScale.z);
						yield return new WaitForSeconds (sleepTime);
				}
				tongueScale = new Vector3 (frogTongue.transform.localScale.x, 0f, frogTongue.transform.localScale.z);
				frogTongue.transform.localScale = tongueScale;
				// Clearing isHitting only after full retraction is what allows the next shot to
				// fire.
				isHitting = false;
				isClickHitATarget = false;
				resetTongueFast = false;
				yield return 0;

		}
		private IEnumerator WaitingButterFlyToLookAt ()
		{
				// While idle, picks a nearby butterfly, waits 6 s, then croaks at half volume;
				// otherwise it polls every 0.15 s.
				while (true) {
						if (idlComp.isIdl) {
								randomButterFly = GetRandomButterFly ();
								yield return new WaitForSeconds (6f);
								frogAudioSources [0].volume = 0.5f;
			
								frogAudioSources [0].clip = frogCroak;
								AudioManager.PlayClip (frogAudioSources [0]);
						} else {
								yield return new WaitForSeconds (0.15f);
						}
				}
		}

		private IEnumerator TongueEndFollowsEndPoint ()
		{
				// Copies the tip's x and y onto the catch end while keeping its own z, until the
				// tongue scale falls below 0.01.
				tongueCatchEnd.SetActive (true);
				Vector3 tongueCatchEndPosition = tongueCatchEnd.transform.position;
				Vector3 tongueEndPointPos = Vector3.zero;
				while (frogTongue.transform.localScale.y >= .01f) {
						tongueEndPointPos = tongueEndPoint.transform.position;
						tongueCatchEnd.transform.position = new Vector3 (
												tongueEndPointPos.x, tongueEndPointPos.y, 
					tongueCatchEndPosition.z);
						yield return new WaitForSeconds (.01f);
				}
				tongueCatchEnd.SetActive (false);
		}

		private IEnumerator BeginChallenge ()
	{
			
			// About 6.5 s sequence: lock input, run the timer animation, stop all spawners, clear
			// the butterflies, switch to music track 1, send the special butterflies to target 0,
			// reveal the unfinished word, then start the countdown and unlock input.
			isLoading = true;

			GameObject frogTimerOb = GameObject.Find ("Timer");
			frogTimerOb.GetComponent<Animator>().SetBool("isRunning", true);
	
			ChangeSpwanersStatus ("ButterFliesSpwaners", false);
			ChangeSpwanersStatus ("BugsSpwaners", false);
			yield return new WaitForSeconds (0.5f);
			DestroyAllButterFlies (.045f);
			
			audioManager.FadeOutClip (mainAudioSource);
			yield return new WaitForSeconds (2.0f);
			audioManager.FadeInClip (mainAudioSource);

			mainAudioSource.clip = gameMusicSFX [1];
			AudioManager.PlayClip (mainAudioSource);



			StartCoroutine (MoveSpecialButterFliesToTarget (0));
			
			yield return new WaitForSeconds (3f);
		
			GameObject notfullBugWord = 
				HierrachyManager.getDirectChild 
					( GameObject.Find ("bug-word"), "bug-world-notfull");
			
			notfullBugWord.SetActive (true);
			notfullBugWord.GetComponent< Animator >().SetBool("isRunning", true);
			
			yield return new WaitForSeconds(1f);

			frogTimerOb.GetComponent<FrogTimer>().StartTimer();
		
			isLoading = false;
	}

		public void OnAnswer (GameObject butterFlyLetter, bool isCorrect)
		{
				// Only one answer is processed per challenge, whether it comes from a caught
				// letter or from a FrogTimer timeout, which passes a null letter with isCorrect
				// false.
				if (!isLoading) {
						isLoading = true;
						StartCoroutine (OnAnswerCoroutine (butterFlyLetter, isCorrect));
				}
		}
		private IEnumerator OnAnswerCoroutine (GameObject butterFlyLetter, bool isCorrect)
		{
				// The letter is touched only when isCorrect is true, so a null letter is accepted
				// for a miss.
				if (isCorrect) {
						yield return new WaitForSeconds (.35f);
						butterFlyLetter.GetComponent<FollowTarget> ().isRunning = true;
			 			yield return new WaitForSeconds (.8f);
				}
				GameObject bugWord = GameObject.Find ("bug-word");
				GameObject notfullBugWord = 
						HierrachyManager.getDirectChild (bugWord, "bug-world-notfull");
				if (isCorrect) {
						Destroy (butterFlyLetter);
				}
				notfullBugWord.SetActive (false);
				GameObject fullBugWord = 
						HierrachyManager.getDirectChild (bugWord, "bug-world-full");
				
								
				if (isCorrect) {
						
						
						fullBugWord.SetActive (true);
						yield return new WaitForSeconds (.3f);
						Instantiate (starsEffect, Vector3.zero, Quaternion.identity);
						
						// The special star flies to StarManager's current star and calls
						// AddingNewStarCallBack when it arrives.
						specialStar.GetComponent<Animator>().SetBool("isStartupRunning", true);

						FollowTarget speicalStarFollowTarget = 
						specialStar.GetComponent<FollowTarget> ();
						speicalStarFollowTarget.reachedTarget = false;
						speicalStarFollowTarget.traget [0] = starManagerComp.GetCurrentStar ().transform;
						speicalStarFollowTarget.reachedCallBack = starManagerComp.AddingNewStarCallBack;
						speicalStarFollowTarget.isRunning = true;
				}
	
	
	

				// The special butterflies are sent back along target index 1.
				StartCoroutine (MoveSpecialButterFliesToTarget (1));


				GameObject frogTimerOb = GameObject.Find ("Timer");
				frogTimerOb.GetComponent<FrogTimer>().Reset();
				frogTimerOb.GetComponent<Animator>().SetBool("isRunning", false);

				ChangeSpwanersStatus ("ButterFliesSpwaners", true);
				fullBugWord.SetActive (false);
				yield return new WaitForSeconds (2f);
				// DestroyImmediate is used so the Find calls below do not return the old word or
				// the old special butterflies within this frame.
				DestroyImmediate (bugWord);
				DestroyImmediate (GameObject.Find ("SpecialButterFlies"));
				GameObject specialb = 
						Instantiate (specialButterFliesPref, new Vector3 (0.2299502f, 1.368937f, 0f), 
								Quaternion.identity) as GameObject;
				// The new set takes the same name and parent, so later Find calls by path locate
				// it.
				specialb.name = "SpecialButterFlies";
				specialb.transform.parent = GameObject.Find ("Main").transform;

				// A miss repeats the same word. The index wraps to 0 after the last word; with 4
				// words the order is 0, 1, 2, 3, 0.
				if (isCorrect) {
						BugWord.currentBugWord++;
				}
				if (BugWord.currentBugWord == bugWords.Length) {
						BugWord.currentBugWord = 0;
				}
				bugWord = Instantiate (bugWords [BugWord.currentBugWord], Vector3.zero, 
								Quaternion.identity) as GameObject;
				bugWord.name = "bug-word";
				bugWord.transform.parent = GameObject.Find ("BugWords").transform;
		
				// Runs after the new word is named "bug-word", because the method finds it by that
				// name.
				PrepareButterFlyFollowTarget ();
				// Input unlocks before the music change, so play resumes during the 2 s fade.
				isLoading = false;


				audioManager.FadeOutClip (mainAudioSource);
				yield return new WaitForSeconds (2.0f);
				audioManager.FadeInClip (mainAudioSource);

				mainAudioSource.clip = gameMusicSFX [0];
				AudioManager.PlayClip (mainAudioSource);



		}

		private void PrepareButterFlyFollowTarget ()
		{



				// Links the letter of the special butterfly whose container id matches the current
				// word to that word's "letter-follow-point", as slot 0 of its FollowTarget
				// targets.
				int bugWordsId = GameObject.Find ("bug-word").GetComponent<BugWord> ().id;
				Transform[] targetTransform = 
						GameObject.Find ("SpecialButterFlies/butterflyContainer " + bugWordsId)
				          	.transform.Find ("letter").GetComponent<FollowTarget> ().traget;


		if (targetTransform == null) {
						targetTransform = new Transform[1];
				} 
		
						targetTransform [0] = 
								GameObject.Find ("BugWords/bug-word/letter-follow-point").transform;
		

		

		}


		private void ResetIdlStatus (bool isNotClickReset)
		{
				// true comes from idle losing its butterfly and eases the head slowly back to
				// upright. false comes from user input: it hides the cursor, speeds up rotation,
				// resets the idle state and forgets the tracked butterfly.
				if (isNotClickReset) {
						rotationLerpSpeed = 2f;
						rotationAngle = 0f;
				} else {
						tragetCursor.gameObject.GetComponent<SpriteRenderer>().enabled = false;
						rotationLerpSpeed = 22f;
						idlComp.reset ();
						randomButterFly = null;
				}
		
		}

		private GameObject GetRandomButterFly ()
		{
				// Gathers the "butterfly" child of each container under ButterFlies that lies
				// within range and picks one uniformly, since the int Random.Range excludes
				// list.Count. With none in range it also resets the idle state and returns null.
				List<GameObject>	list = new List<GameObject> ();
				GameObject baterFlyParentOb = HierrachyManager.FindActiveGameObjectWithName ("ButterFlies");
				int childCount = baterFlyParentOb.transform.childCount;

				Vector2 frogHeadVec2 = frogHead.transform.position;
				Vector2 butterFlyPos = Vector2.zero;
				GameObject butterfly;
				
				for (int i = 0; i < childCount; i++) {
						butterfly = HierrachyManager.getDirectChild ( baterFlyParentOb.transform.GetChild (i).gameObject, "butterfly");
						if (butterfly == null) {
								continue;
						}
						butterFlyPos = butterfly.transform.position;
						if (Vector2.Distance (new Vector2 (butterFlyPos.x, butterFlyPos.y), new Vector2 (frogHeadVec2.x, frogHeadVec2.y)) <= minDistButterFlyFollow) {
				
								list.Add (butterfly);
						} 

				}
		
				if (list.Count == 0) {

						ResetIdlStatus (false);
						return null;
				} else {
						return list [Random.Range (0, list.Count)];
				}
		}
		private void ChangeSpwanersStatus (string parentName, bool isRunning)
		{
				// Sets isRunning on each Spawner among the direct children of the named object;
				// children without a Spawner are skipped.
				GameObject spawners = GameObject.Find (parentName);
				int childCount = spawners.transform.childCount;
				GameObject spawnerGameObject;
				Spawner spawnerComp;
				for (int i = 0; i < childCount; i++) {
						spawnerGameObject = spawners.transform.GetChild (i).gameObject;
						spawnerComp = spawnerGameObject.GetComponent<Spawner> ();
						if (spawnerComp != null) {
								spawnerComp.isRunning = isRunning;
						}
				}
}

		private void DestroyAllButterFlies (float destoyEffectYOffset)
		{
				// Every container with a "butterfly" child gets a destroy effect shifted down by
				// the offset and is destroyed whole; containers without one are left alone.
				GameObject butterFlies = GameObject.Find ("ButterFlies");
				int childCount = butterFlies.transform.childCount;
				Transform butterflyParent;
				GameObject butterfly;
				Transform butterflyChild;
				Vector3 pos = Vector3.zero;
				for (int i = 0; i < childCount; i++) {
						butterflyParent = butterFlies.transform.GetChild (i);
						butterflyChild = butterflyParent.Find ("butterfly");
						if (butterflyChild == null) {
								continue;
						} 
						butterfly = butterflyChild.gameObject;

						pos = butterfly.transform.position; 
						pos.y -= destoyEffectYOffset;
						Instantiate (destroyEffect, pos, Quaternion.identity);
						Destroy (butterflyParent.gameObject);
				}
		
		
				
		}

		private IEnumerator MoveSpecialButterFliesToTarget (int tragetIndex)
		{
				// Stops each special butterfly's hoMove and starts its FollowTarget toward the
				// given index. For index 0, after 4 s it restarts hoMove on each one in turn, with
				// random gaps of 0.1 to 0.3 s.
				GameObject specialButterFliesParent = GameObject.Find ("SpecialButterFlies");
				int childCount = specialButterFliesParent.transform.childCount;
				GameObject butterflyParent;
				hoMove hmoveComp;
				for (int i = 0; i < childCount; i++) {
						
						
						butterflyParent = specialButterFliesParent.transform.GetChild (i).gameObject;
						FollowTarget followTargetComp = 
								butterflyParent.GetComponent<FollowTarget> ();
						hmoveComp = butterflyParent.GetComponent<hoMove> ();
						if (hmoveComp != null) {
								hmoveComp.Stop ();
						}
						if (followTargetComp != null) {
								followTargetComp.tragetIndex = tragetIndex;
								followTargetComp.reachedTarget = false;
								followTargetComp.isRunning = true;
						}
		
				}		
				
				if (tragetIndex == 0) {
						
						yield return new WaitForSeconds (4f);
		
			
						for (int i = 0; i < childCount; i++) {
				
				
								butterflyParent = specialButterFliesParent.transform.GetChild (i).gameObject;
								hmoveComp = butterflyParent.GetComponent<hoMove> ();
								if (hmoveComp != null) {
										yield return new WaitForSeconds(Random.Range(.1f,.3f));
										hmoveComp.StartMove ();
								}
								
								
						}
				}
				yield return 0;
		}	



}
