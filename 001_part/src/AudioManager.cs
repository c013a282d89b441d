using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {

	public float fadeTime = 1.0f;

	public static void PlayClip(AudioSource audioSource)
	{
		audioSource.Play();
	}

	public static void StopClip(AudioSource audioSource)
	{
		audioSource.Stop();
	}

	/// <summary>
	/// Ramps the volume from silence up to full over fadeTime.
	/// </summary>
	public void FadeInClip(AudioSource audioSource)
	{
		StartCoroutine(Fade(audioSource, 0f, 1f));
	}

	/// <summary>
	/// Ramps the volume from where it is down to silence over fadeTime.
	/// </summary>
	public void FadeOutClip(AudioSource audioSource)
	{
		StartCoroutine(Fade(audioSource, audioSource.volume, 0f));
	}

	IEnumerator Fade(AudioSource audioSource, float from, float to)
	{
		for(float t = 0; t < fadeTime; t += Time.deltaTime)
		{
			audioSource.volume = Mathf.Lerp(from, to, t / fadeTime);
			yield return 0;
		}
		audioSource.volume = to;
	}
}
