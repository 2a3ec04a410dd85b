// Stand-in for the Android Java helper that reads the screen density: the device stand-in's dpi.
using UnityEngine;

public static class JarLoader {
	public static float GetDensity() {
		return Screen.dpi;
	}
}
