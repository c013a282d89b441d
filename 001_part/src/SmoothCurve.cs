/*
 * Turns control points into a Bezier curve sampled evenly in t, computing each sample by repeated
 * linear interpolation over a fresh copy of the points.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmoothCurve : MonoBehaviour {

	public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness) {
		
		List<Vector3> points;
		List<Vector3> curvedPoints;
		int pointsLength = 0;
		int curvedLength = 0;

		if (smoothness < 1.0f)
			smoothness = 1.0f;

		pointsLength = arrayToCurve.Length;
		// Four points with smoothness 2.4 round to 2, giving 7, so 8 samples are taken at t = 0,
		// 1/7, …, 1.
		curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
		curvedPoints = new List<Vector3>(curvedLength);

		float t = 0.0f;
		for(int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++) {
			t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

			points = new List<Vector3>(arrayToCurve);

			for(int j = pointsLength - 1; j > 0; j--) {
				for(int i = 0; i < j; i++) {
					points[i] = (1-t) * points[i] + t * points[(i + 1)];
				}
			}

			curvedPoints.Add(points[0]);
		}
		
		return(curvedPoints.ToArray());
	}
}
