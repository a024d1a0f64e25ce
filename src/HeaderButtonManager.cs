using UnityEngine;
using UnityEngine.UI;

//ヘッダーの表示を管理するクラス
public class HeaderButtonManager : SingletonMonoBehaviour<HeaderButtonManager> {
    [SerializeField] private Text _userIDText; //ユーザーID表示

    /// <summary>
    /// ユーザーIDを表示
    /// </summary>
    public void SetUserID(string id) {
        _userIDText.text = MessageConstants.USER_ID_TEXT + id;
    }
}
