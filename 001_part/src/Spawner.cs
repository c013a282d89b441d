using UnityEngine;

/// <summary>
/// While running, creates one of its prefabs under parent every interval seconds.
/// </summary>
public class Spawner : MonoBehaviour {

	public GameObject[] prefabs;
	public Transform parent;
	public float interval = 3.0f;
	public bool isRunning = true;
	private float time;

	void Update()
	{
		if(!isRunning)
			return;
		time += Time.deltaTime;
		if(time >= interval)
		{
			time = 0;
			CreateInstance();
		}
	}

	public void CreateInstance()
	{
		GameObject instance = Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform.position, Quaternion.identity) as GameObject;
		instance.transform.parent = parent;
	}
}
