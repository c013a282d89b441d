using UnityEngine;

/// <summary>
/// One shape of the drag-and-drop menu: its id and whether it is open to play.
/// </summary>
public class MenuShape : MonoBehaviour {

	public int id;
	public bool opened;
}
