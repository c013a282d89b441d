/*
 * Awake calls Play, which starts Playing by name; Playing starts the movie texture on this
 * renderer's material, then passes the attached AudioSource to AudioManager.
 */
using System;
using UnityEngine;
[System.Serializable]
public  class MP4 : MonoBehaviour
{
	
 
	public virtual void  Awake ()
	{
		
		Play ();
	}
	
	public virtual void  Play ()
	{
		
		StartCoroutine ("Playing");
    
    
	}
	
	
	public virtual void  Playing ()
	{
		
		PlayClip ();
		PlaySound ();
		
	}
	
	public virtual void  PlayClip ()
	{
		((MovieTexture)renderer.material.mainTexture).Play ();
	}
	
	public virtual void  PlaySound ()
	{
		AudioManager.PlayClip (GetComponent<AudioSource> ());
	}
	public virtual void Main()
	{
	}
}
