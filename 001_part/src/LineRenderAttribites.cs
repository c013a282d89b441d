using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The points of one drawn line; Points may start null.
/// </summary>
public class LineRenderAttribites : MonoBehaviour {

	public int NumberOfPoints;
	public List<Vector3> Points;
}
