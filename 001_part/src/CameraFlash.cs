/*
 * Fades a white overlay: Flash plays the capture clip, then doFlash makes the material opaque and
 * lowers alpha by 0.04 roughly every 0.01 seconds. The static doingFlash, shared by all instances,
 * ignores calls until the fade finishes.
 */
using UnityEngine;
using System.Collections;

public class CameraFlash : MonoBehaviour {

	private Color guiColor;
	public static bool doingFlash = false;
	public AudioClip cameraCaptuerClip;
	// Use this for initialization
	void Awake() {
		guiColor = new Color(1f, 1f, 1f, 0f);
		renderer.material.color = guiColor;
	}
	
	public void Flash() {
		if(doingFlash)
			return;
		doingFlash = true;
		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.clip = cameraCaptuerClip;
		AudioManager.PlayClip(audioSource);

		StartCoroutine("doFlash");
	}
	
	IEnumerator doFlash()
	{
		guiColor = new Color(1f, 1f, 1f, 1f);
		float targetAlhpa = 0f;
		float alpha = 0.04f;
		float time = 0.01f;
		while (guiColor.a > targetAlhpa)
		{
			guiColor.a -= alpha;
			renderer.material.color = guiColor;
			yield return new WaitForSeconds(time);
		}
		// Float steps can end slightly below zero, so alpha is pinned to exactly 0.
		guiColor.a = 0f;
		renderer.material.color = guiColor;
		doingFlash = false;
		yield return 0;
	}
	
}
