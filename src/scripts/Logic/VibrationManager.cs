using UnityEngine;

public static class VibrationManager
{
	// 옵션에서 진동이 켜져 있을 때(0 - ON, 1 - OFF)만 진동
	public static void Vibrate()
	{
		if (ConfigUI.vibration != 0)
			return;

		Handheld.Vibrate();
	}
}
