using System.Collections;
using UnityEngine;
using Http;

//タイトル画面を管理するクラス
public class TitleSceneManager : SingletonMonoBehaviour<TitleSceneManager> {
    void Start() {
        StartCoroutine(InitConnectLoad());
    }

    /// <summary>
    /// Registers the device, loads the catalogue, then moves to the room.
    /// </summary>
    IEnumerator InitConnectLoad() {
        bool loadFinish = true;

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new RegistUserApi();
        while (!RegistUserApi._success) {
            yield return (RegistUserApi._success == loadFinish);
        }
        new ConstantsApi();
        while (!ConstantsApi._success) {
            yield return (ConstantsApi._success == loadFinish);
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);

        SingletonMonoBehaviour<SceneTransitionManager>.Instance.SceneMove("MainRoom");
    }
}
