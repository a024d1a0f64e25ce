using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Http {
    /// <summary>
    /// Posts a request's fields as a form from a coroutine on a hidden object kept across scenes, and calls
    /// back with the reply, or with null after opening the error message.
    /// </summary>
    public class HttpHandler : MonoBehaviour {
        private static HttpHandler _instance;

        public static void Send<T>(string url, Dictionary<string, string> postDatas, Action<T> callBack) where T : class {
            if (_instance == null) {
                var handlerObject = new GameObject("HttpHandler");
                DontDestroyOnLoad(handlerObject);
                _instance = handlerObject.AddComponent<HttpHandler>();
            }
            _instance.StartCoroutine(Post(url, postDatas, callBack));
        }

        private static IEnumerator Post<T>(string url, Dictionary<string, string> postDatas, Action<T> callBack) where T : class {
            UnityWebRequest request = UnityWebRequest.Post(url, postDatas);
            yield return request.SendWebRequest();

            // 通信できなかった
            if (request.responseCode == 0) {
                SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.NETWORK_ERROR);
                callBack(null);
                yield break;
            }
            // サーバーからのエラー
            if (request.responseCode != 200) {
                var error = JsonUtility.FromJson<ErrorEntity.Result>(request.downloadHandler.text);
                SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(string.Join("\n", error.result.error));
                callBack(null);
                yield break;
            }
            callBack(JsonUtility.FromJson<T>(request.downloadHandler.text));
        }
    }
}
