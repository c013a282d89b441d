/*
 * Shows a countdown by fading the parts out one after another. StartTimer resets the parts and
 * runs doJob. When every part has faded, it reports a miss to FrogController through
 * OnAnswer(null, false). Reset stops the countdown and restores full alpha.
 */
using UnityEngine;
using System.Collections;

public class FrogTimer : MonoBehaviour
{
	public int timeSteps;
	public Transform[] parts;
	private FrogController frogControllerComp;
	// Use this for initialization
	void Start ()
	{
		frogControllerComp = GameObject.Find ("Frog").GetComponent<FrogController> ();

	}


	public void StartTimer ()
	{
		Reset();
		StartCoroutine ("doJob");
	}
	private IEnumerator doJob ()
	{
		float sleepTime = .005f;
		float changeValue = .015f;
		foreach (Transform trans in parts) {
			SpriteRenderer sr = trans.GetComponent<SpriteRenderer>();
			Color currentColor = sr.color;
			// Starting from alpha 1 and dropping 0.015 per step, each part needs 67 steps to fade
			// out.
			while (currentColor.a > 0) {
				currentColor.a -= changeValue;
				sr.color = currentColor;
				yield return new WaitForSeconds(sleepTime);
			}
			currentColor.a = 0;
			sr.color = currentColor;
			timeSteps++;
			if(timeSteps == parts.Length){
				frogControllerComp.OnAnswer(null, false);
			}

		}

	}

	public void Reset(){
		StopCoroutine("doJob");
		foreach (Transform trans in parts) {
			Color currentColor  = trans.GetComponent<SpriteRenderer>().color;
			currentColor.a=1f;
			trans.GetComponent<SpriteRenderer>().color = currentColor;
				}
				timeSteps = 0;
	}
}
