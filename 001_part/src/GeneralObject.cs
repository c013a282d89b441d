using UnityEngine;
using System.Collections;

/// <summary>
/// The object every screen finds by the name "GeneralObject": the loading screen and the
/// drag-and-drop menu's state.
/// </summary>
public class GeneralObject : MonoBehaviour {

	public GameObject loadingMenu;
	public bool[] dragdropOpendShapes;
	public int drag_dropshape_selectedId = 1;
	public int drag_dropshape_count;

	public void HideLoadingMenu(float delay)
	{
		StartCoroutine(HideLoadingMenuAfter(delay));
	}

	IEnumerator HideLoadingMenuAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		loadingMenu.SetActive(false);
	}
}
