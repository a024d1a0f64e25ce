// Stand-in for the Unity engine's scenes (UnityEngine.SceneManagement) and web requests (UnityEngine.Networking).
// LoadScene destroys every object not kept with DontDestroyOnLoad, then raises sceneLoaded, where the host
// builds the new scene. A web request is finished, over HTTP, before SendWebRequest returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static Scene _activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _activeScene;

        public static void LoadScene(string sceneName)
        {
            foreach (var root in Engine.roots.Where(g => !g._kept)) Object.Destroy(root);
            _activeScene = new Scene { name = sceneName };
            sceneLoaded?.Invoke(_activeScene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequest
    {
        static readonly HttpClient _client = new HttpClient();

        string _url;
        Dictionary<string, string> _form;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        // 0 where no reply came.
        public long responseCode { get; private set; }

        public string error { get; private set; }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            new UnityWebRequest { _url = uri, _form = formFields };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var reply = _client.PostAsync(_url, new FormUrlEncodedContent(_form)).GetAwaiter().GetResult();
                responseCode = (long)reply.StatusCode;
                downloadHandler.text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!reply.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + reply.ReasonPhrase;
            }
            catch (HttpRequestException e)
            {
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }
    }
}
