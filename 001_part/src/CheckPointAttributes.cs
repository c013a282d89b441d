/*
 * Data-only component storing a checkpoint's index and single_touch flag.
 */
using UnityEngine;

public class CheckPointAttributes : MonoBehaviour {

	public int index;
	public bool single_touch;
}
