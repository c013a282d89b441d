/*
 * Shows stars as on or off by toggling each star's star-on and star-off children. A current index
 * advances through the array as stars are added and wraps back to zero.
 */
using UnityEngine;

public class StarManager : MonoBehaviour {

	private enum ChangeType {
		ON,
		OFF
	};

	public int currentIndex;
	public GameObject[] stars;

	public void TurnStarOnAt(int index)
	{
		ChangeStarStatus(index,ChangeType.ON);
	}

	public void TurnStarOffAt(int index)
	{
		ChangeStarStatus(index,ChangeType.OFF);
	}

	public void TurnCurrentStarOn()
	{
		ChangeStarStatus(currentIndex,ChangeType.ON);
	}

	void ChangeStarStatus(int index,ChangeType changeType)
	{
		if(stars == null) return;
		// Out-of-range indexes and a missing array are ignored silently.
		if(index < 0||index >= stars.Length) return;
		
		GameObject star_ob = stars[index];
		GameObject on_ob = HierrachyManager.getDirectChild(star_ob,"star-on");
		GameObject off_ob = HierrachyManager.getDirectChild(star_ob,"star-off");

		if(changeType == ChangeType.ON)
		{
			on_ob.SetActive(true);
			off_ob.SetActive(false);
		}
		else if(changeType == ChangeType.OFF) {
			on_ob.SetActive(false);
			off_ob.SetActive(true);
		}
	}

	/// <summary>
	/// Lights the current star, then advances; with 3 stars, index 2 lights the last one and wraps
	/// to 0.
	/// </summary>
	public void AddingNewStarCallBack() {
		TurnCurrentStarOn();
		currentIndex ++;
		if(currentIndex == stars.Length)
		{
			currentIndex = 0;
		}
	}

	public GameObject GetCurrentStar() {
		return stars[currentIndex];
	}

}
