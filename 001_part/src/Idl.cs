using UnityEngine;

/// <summary>
/// Counts the time without input while running; after idlTime seconds it reports idle until reset.
/// </summary>
public class Idl : MonoBehaviour {

	public bool isRunning = true;
	public bool isIdl;
	public float idlTime = 5.0f;
	private float time;

	void Update()
	{
		if(!isRunning)
			return;
		time += Time.deltaTime;
		if(time >= idlTime)
			isIdl = true;
	}

	public void reset()
	{
		time = 0;
		isIdl = false;
	}
}
