using UnityEngine;

/// <summary>
/// One stroke of a letter: the check-point indices in the order they are traced, and when it may
/// be traced.
/// </summary>
public class LetterPart : MonoBehaviour {

	public int[] order;
	public int priority;
	public bool succeded;
}
