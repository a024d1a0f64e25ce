using System;
using UnityEngine;
using Http;

//ネイティブから受け取る値と端末の識別子を管理するクラス
public class NativeRecieveManager : SingletonMonoBehaviour<NativeRecieveManager> {
    /// <summary>
    /// Kept across scenes, so the push plugin finds it whenever a token arrives.
    /// </summary>
    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// プッシュ通知のデバイストークンを受け取る（ネイティブプラグインから呼ばれる）
    /// </summary>
    public void SetDeviceToken(string device_token) {
        new SetDeviceTokenApi(device_token);
    }

    /// <summary>
    /// An install id, made once for the bundle and then kept.
    /// </summary>
    public static string GetUiid(string bundle) {
        var key = bundle + ".uiid";
        if (!PlayerPrefs.HasKey(key)) {
            PlayerPrefs.SetString(key, Guid.NewGuid().ToString());
        }
        return PlayerPrefs.GetString(key);
    }

    public static string GetUdid() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// On iOS the device identifier is the vendor id; elsewhere there is none.
    /// </summary>
    public static string GetIdfv() {
        #if UNITY_IOS
        return SystemInfo.deviceUniqueIdentifier;
        #else
        return string.Empty;
        #endif
    }
}
