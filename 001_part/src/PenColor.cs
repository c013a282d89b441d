using UnityEngine;
using System.Collections;

/// <summary>
/// A pen of the drawing screen. The chosen pen moves forward by forwardOffset, the others back;
/// when a pen has come forward the drawing handler takes pen taps again.
/// </summary>
public class PenColor : MonoBehaviour {

	public enum MoveCase {
		FORWARD,
		BACKWARD
	};

	// Line widths of the three brush sizes, thickness3 the thickest.
	public static float thickness1 = 0.05f;
	public static float thickness2 = 0.1f;
	public static float thickness3 = 0.15f;

	public string penName;
	public Material drawingMaterial;
	public MoveCase currentmovecase = MoveCase.BACKWARD;
	public Vector3 forwardOffset = new Vector3(0, 0.3f, 0);
	public float speed = 2.0f;
	private Vector3 backPosition;

	void Awake()
	{
		backPosition = transform.localPosition;
	}

	public void MoveForward()
	{
		currentmovecase = MoveCase.FORWARD;
		StopAllCoroutines();
		StartCoroutine(Move(backPosition + forwardOffset));
	}

	public void MoveBackward()
	{
		currentmovecase = MoveCase.BACKWARD;
		StopAllCoroutines();
		StartCoroutine(Move(backPosition));
	}

	IEnumerator Move(Vector3 target)
	{
		while(transform.localPosition != target)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
			yield return 0;
		}
		if(currentmovecase == MoveCase.FORWARD)
		{
			DrawingHandler drawingHandler = (DrawingHandler)FindObjectOfType(typeof(DrawingHandler));
			drawingHandler.canMove = true;
		}
	}
}
