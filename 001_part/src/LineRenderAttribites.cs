using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The points of one drawn line.
/// </summary>
public class LineRenderAttribites : MonoBehaviour {

	public int NumberOfPoints;
	public List<Vector3> Points = new List<Vector3>();
}
