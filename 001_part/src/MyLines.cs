using UnityEngine;

/// <summary>
/// The depth, ray and camera values of one shape's "Lines" group, kept while other shapes are shown.
/// </summary>
public class MyLines : MonoBehaviour {

	public float maxLineZ;
	public float currentLineZ;
	public int rayLength;
	public float cameraZPostition;
	public float farClipPlane;
}
