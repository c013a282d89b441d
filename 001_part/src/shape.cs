using UnityEngine;

/// <summary>
/// A letter shape to trace. It takes no strokes while it loads; once it has started it can be
/// drawn on.
/// </summary>
public class shape : MonoBehaviour {

	public bool canDraw;
	public bool isloadingShape = true;
	/// <summary>
	/// The letter's sound, played when the shape picture is tapped.
	/// </summary>
	public AudioClip clip2;

	void Start()
	{
		isloadingShape = false;
		canDraw = true;
	}

	public AudioSource getAudioSource1()
	{
		return GetComponent<AudioSource>();
	}
}
