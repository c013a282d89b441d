/*
 * Holds a shape's id and the clip played when its picture is touched.
 */
using UnityEngine;

public class DragDropShape : MonoBehaviour {

	//
	public int id;
	//
	public AudioClip shape_nameclip;

}
