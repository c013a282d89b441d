/*
 * Marks a drop target. Entering and leaving a trigger named "collision-area" sets and clears
 * reachedDest, which the level handler reads while dragging and on release. Setting isPlaying from
 * outside starts a one-shot pulse that grows the x and y scale and then shrinks it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragDropDestOb : MonoBehaviour {

	//
	public int id;
	public bool reachedDest = false;
	//
	public Sprite doneSprite;
	public bool isPlaying  = false;

	// Update is called once per frame
	void Update () {
		if(isPlaying){
			isPlaying = false;
			StartCoroutine("Wait");
		}
	}
	/// <summary>
	/// Two steps of 0.025 up and two down, 0.08 s apart, so the scale returns to where it started.
	/// </summary>
	IEnumerator Wait(){
		float scalex = transform.localScale.x;
		float scaley = transform.localScale.y;
		float frac = 0.025f;
		int count = 2;
		float time = 0.08f;
		for (int i=0;i<count;i++){
			scalex+=frac;
			scaley+=frac;
			transform.localScale = new Vector3(scalex,scaley,transform.localScale.z);
			yield return new WaitForSeconds (time);
		}
		scalex = transform.localScale.x;
		scaley = transform.localScale.y;
		for (int i=0;i<count;i++){
			scalex-=frac;
			scaley-=frac;
			transform.localScale = new Vector3(scalex,scaley,transform.localScale.z);
			yield return new WaitForSeconds (time);
		}
	}
	void OnTriggerEnter(Collider col){
		if(col.name == "collision-area"){
			reachedDest = true;
		}
	}
	void OnTriggerExit(Collider col){
		if(col.name == "collision-area"){
			reachedDest = false;
		}
	}
}
