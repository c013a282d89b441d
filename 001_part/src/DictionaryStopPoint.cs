/*
 * Snaps the Dictionary's follow target back onto the stop point on entering this trigger, and
 * resumes following on exit, except while dragging.
 */
using UnityEngine;

public class DictionaryStopPoint : MonoBehaviour {

	private Dictionary dictionary;

	void Start()
	{
		dictionary = GameObject.Find("letters-dictionry").GetComponent<Dictionary>();
	}
 
	void  OnTriggerEnter(  Collider  col  ) {
		// Colliders are matched by name, so any object sharing the target's name also triggers
		// this.
		if(col.name == dictionary.dictionary_follow_target.name && !dictionary.dragging)
		{
			dictionary.ResetCam_follow_target();
		}
	}
	void  OnTriggerExit(  Collider  col  ) {
		if(col.name == dictionary.dictionary_follow_target.name && !dictionary.dragging)
		{
			dictionary.follow_target = true;
		}
	}
}
