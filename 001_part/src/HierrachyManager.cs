using UnityEngine;

/// <summary>
/// Scene lookups shared by every screen.
/// </summary>
public class HierrachyManager {

	public static GameObject FindActiveGameObjectWithName(string name)
	{
		return GameObject.Find(name);
	}

	/// <summary>
	/// The direct child of root with that name, active or not; null when root is null or has none.
	/// </summary>
	public static GameObject getDirectChild(GameObject root, string name)
	{
		if(root == null)
			return null;
		for(int i = 0; i < root.transform.childCount; i++)
		{
			Transform child = root.transform.GetChild(i);
			if(child.name == name)
				return child.gameObject;
		}
		return null;
	}

	public static GameObject[] FindActiveGameObjectsWithTag(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag);
	}
}
