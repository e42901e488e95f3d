// Stand-in for Unity's device and settings classes (engine stand-in): Screen, Resolution, SleepTimeout, SystemInfo,
// QualitySettings, RenderSettings, RuntimePlatform, ThreadPriority. A 1280x720 Android phone.
namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private const int DisplayWidth = 1280, DisplayHeight = 720;

        public static int width { get; private set; } = DisplayWidth;
        public static int height { get; private set; } = DisplayHeight;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        // The display's own mode; SetResolution changes the game's drawing size only.
        public static Resolution currentResolution => new Resolution { width = DisplayWidth, height = DisplayHeight };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 2048;
    }

    // The device's vibrator: there is none here; each call is logged.
    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
