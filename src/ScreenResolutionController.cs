using UnityEngine;

/// <summary>
/// Lowers the render resolution and caps the frame rate, set once by the splash screen.
/// </summary>
public class ScreenResolutionController {

	/// <summary>
	/// Sets the screen height to targetResolution keeping the aspect ratio: 1920x1080 with 720
	/// becomes 1280x720.
	/// </summary>
	public void SetDeviceResolution (int targetResolution) {
		int width = (int)((float)Screen.width / Screen.height * targetResolution);
		Screen.SetResolution(width, targetResolution, true);
	}

	public void SetFramerateLimit (int targetFPS) {
		Application.targetFrameRate = targetFPS;
	}
}
