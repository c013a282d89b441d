using UnityEngine;

/// <summary>
/// Phones take touch input; every other platform takes the mouse.
/// </summary>
public class PlatformChecker {

	public static bool IsAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool IsIOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
