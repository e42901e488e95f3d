// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginCommon (device facts and small UI services).
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginCommon
    {
        static string clipboard;
        static bool activityIndicator;

        /// <summary>
        /// These getters return fixed values from device.json through AndroidDevice.Setting, which
        /// throws when the file or the key is missing, while the Java class reads them from the
        /// Android device itself.
        /// </summary>
        public static string getProductName() => (string)AndroidDevice.Setting("productName");
        public static string getBundleVersion() => (string)AndroidDevice.Setting("bundleVersion");
        public static string getUUID() => (string)AndroidDevice.Setting("uuid");
        public static string getMacAddress() => (string)AndroidDevice.Setting("macAddress");
        public static string getDeviceID() => (string)AndroidDevice.Setting("deviceId");
        public static string getCountry() => (string)AndroidDevice.Setting("country");
        public static string getLanguage() => (string)AndroidDevice.Setting("language");
        public static int getMaxTextureSize() => (int)AndroidDevice.Setting("maxTextureSize");
        public static string getCallbackName() => (string)AndroidDevice.Setting("callbackName");
        public static string getExternalFilesDir() => AndroidDevice.FilesDir();

        public static void copyToClipboard(string text)
        {
            clipboard = text;
            Debug.Log("[Android] clipboard: " + clipboard);
        }

        public static void showActivityIndicator(bool show)
        {
            activityIndicator = show;
            Debug.Log("[Android] activity indicator " + (activityIndicator ? "shown" : "hidden"));
        }

        // The exit dialog waits for the user's answer; nobody answers it here.
        public static void showExit(string message)
        {
            Debug.Log("[Android] exit dialog: " + message);
        }

        public static void showToast(string message, int duration)
        {
            Debug.Log("[Android] toast (" + duration + "): " + message);
        }
    }
}
