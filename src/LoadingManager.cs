using UnityEngine;

//通信中のローディング表示を管理するクラス
public class LoadingManager : SingletonMonoBehaviour<LoadingManager> {
    [SerializeField] private GameObject _loadingObject; //ローディング表示

    /// <summary>
    /// Kept across scenes, since every scene's requests show the same overlay.
    /// </summary>
    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// ローディング表示の切り替え
    /// </summary>
    public void SetActive(bool active) {
        _loadingObject.SetActive(active);
    }
}
