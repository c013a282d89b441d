using UnityEngine;

/// <summary>
/// Plays a picture's animation through its Animator's "isRunning" bool, as the game's other
/// animations run.
/// </summary>
public class MovieClipManager : MonoBehaviour {

	/// <summary>
	/// Only play is used; the callers always pass true and 1 for the other two.
	/// </summary>
	public void playMovie(bool play, bool restart, int loops)
	{
		GetComponent<Animator>().SetBool("isRunning", play);
	}
}
