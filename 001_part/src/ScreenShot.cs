using UnityEngine;

/// <summary>
/// Saves a picture of the screen in the platform folder and flashes the screen.
/// </summary>
public class ScreenShot : MonoBehaviour {

	public CameraFlash cameraFlash;

	public void TakeShot()
	{
		Application.CaptureScreenshot("mydraw-" + System.DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".png");
		cameraFlash.Flash();
	}
}
