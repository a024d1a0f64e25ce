using UnityEngine;

namespace Http {
    /// <summary>
    /// Values about the app and the device that every request posts.
    /// </summary>
    public class DeviceService {
        public static string GetAppVersion() {
            return Application.version;
        }

        public static string GetPlatformId() {
            #if UNITY_IOS
            return "1";
            #elif UNITY_ANDROID
            return "2";
            #else
            return "0";
            #endif
        }
    }
}
