/*
 * Plays the intro movie full screen, then loads the main menu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class Startup : MonoBehaviour {

	IEnumerator Start ()
	{
		Handheld.PlayFullScreenMovie("joodlogo.mp4",Color.black,FullScreenMovieControlMode.Hidden,FullScreenMovieScalingMode.Fill);
		Application.LoadLevel("mainMenu");

		yield return 0;
	}
	
}
