// Platform store helpers for the Android build.
using UnityEngine;

public class AndroidUtils {

	/// <summary>
	/// True when the platform's own store is there to sell through (always on Android).
	/// </summary>
	public static bool isStoreInitialized()
	{
		return Application.platform == RuntimePlatform.Android;
	}
}
