using UnityEngine;
using UnityEngine.UI;

//共通メッセージポップアップを管理するクラス
public class CommonPopupManager : SingletonMonoBehaviour<CommonPopupManager> {
    [SerializeField] private GameObject _popupObject; //ポップアップ
    [SerializeField] private Text _messageText;       //メッセージ

    /// <summary>
    /// Kept across scenes, so any scene can open it.
    /// </summary>
    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// メッセージを表示してポップアップを開く
    /// </summary>
    public void Open(string message) {
        _messageText.text = message;
        _popupObject.SetActive(true);
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void Close() {
        _popupObject.SetActive(false);
    }
}
