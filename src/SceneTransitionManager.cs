/*
 * Changes scenes behind a fade panel: SceneMove stores the target name and tweens the panel's
 * alpha from 0 to 1 over 0.2 s, the finish callback loads the scene and tweens it back to 0, then
 * hides the panel. Leaving MainRoom with characters waiting, CheckGetChara first reports them
 * through CatchCharacterApi and waits for success before loading. One TweenAlpha drives both
 * fades, so each phase swaps its onFinished listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Http;
//シーン遷移のAnimationを管理するクラス
public class SceneTransitionManager : SingletonMonoBehaviour<SceneTransitionManager> {
    [SerializeField] private GameObject _fadePanel; //フェードアニメーション

    //遷移先のシーン名
    string _sceneName;
    /// <summary>
    /// Without this, LoadScene would destroy the panel that FadeInAnimation animates right after
    /// the load call.
    /// </summary>
    void Start() {
        //フェードアニメーション用のパネルを子に持つ親オブジェクトをシーンを超えて破壊しない
        DontDestroyOnLoad(gameObject);
    }
    //**************************************************
    //シーン遷移public用関数
    //**************************************************
    /*****
	 * シーン遷移public用関数.
     * 外側から呼ばれる(シーン遷移はする)
     * 
     * string scene_name 遷移するシーンの名前
     * 
     * return なし.
	 */
    public void SceneMove(string scene_name) {
        // If _fadePanel is unset, only the name is stored: the scene load happens solely from the
        // fade-out's finish callback, so no transition occurs.
        _sceneName = scene_name;
        FadeOutAnimation();
    }
    //**************************************************
    //シーン遷移アニメーション関連
    //**************************************************
    /*****
	 * シーン内フェードイン.
     * 
     * return なし.
	 */
    void FadeInAnimation() {
        if (_fadePanel != null) {
            // Removing listeners first stops FinishSceneAndMove, left from the fade-out, from
            // firing again and reloading the scene when this fade ends.
            _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.RemoveAllListeners();
            _fadePanel.GetComponent<uTools.TweenAlpha>().from = 1.0f;
            _fadePanel.GetComponent<uTools.TweenAlpha>().to = 0f;
            _fadePanel.GetComponent<uTools.TweenAlpha>().duration = 0.2f;
            // The panel stays fully opaque for 0.5 s before clearing, versus no delay on the fade
            // to opaque.
            _fadePanel.GetComponent<uTools.TweenAlpha>().delay = 0.5f;
            _fadePanel.GetComponent<uTools.TweenAlpha>().enabled = true;
                _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.AddListener(FinishInScene);
                _fadePanel.GetComponent<uTools.TweenAlpha>().ResetToBeginning();
                _fadePanel.GetComponent<uTools.TweenAlpha>().Play();
        }
    }
    /*****
	 * フェードイン終了後の処理.
     * フェードイン用のパネルを非アクティブにする
     * 
     * return なし.
	 */
    void FinishInScene() {
        _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.RemoveAllListeners();
        _fadePanel.SetActive(false);
    }

    /*****
	 * シーン内フェードアウト.
     * 
     * return なし.
	 */
    void FadeOutAnimation() {
        if (_fadePanel != null) {
            _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.RemoveAllListeners();
                _fadePanel.SetActive(true);
                _fadePanel.GetComponent<uTools.TweenAlpha>().from = 0f;
                _fadePanel.GetComponent<uTools.TweenAlpha>().to = 1.0f;
                _fadePanel.GetComponent<uTools.TweenAlpha>().duration = 0.2f;
                _fadePanel.GetComponent<uTools.TweenAlpha>().delay = 0f;
                _fadePanel.GetComponent<uTools.TweenAlpha>().enabled = true;
                _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.AddListener(FinishSceneAndMove);
                _fadePanel.GetComponent<uTools.TweenAlpha>().ResetToBeginning();
                _fadePanel.GetComponent<uTools.TweenAlpha>().Play();
        }
    }

    /*****
	 * フェードアウト終了後の処理.
     * シーン遷移前に遷移を阻害する物がないか確認
     * 
     * return なし.
	 */
    void FinishSceneAndMove() {
        _fadePanel.GetComponent<uTools.TweenAlpha>().onFinished.RemoveAllListeners();
        // Only leaving MainRoom can delay the load; any other scene loads as soon as the panel is
        // opaque.
        if(SceneManager.GetActiveScene().name == "MainRoom") {
            SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaInstantly();
            //取る物リストに何かあったら
            if (SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList().Count > 0) {
                // The return skips the immediate load below; CheckGetChara performs the load and
                // fade-in itself once the catch is reported.
                StartCoroutine(CheckGetChara());
                return;
            }
        }
        //それ以外、ただのシーン遷移
        SceneManager.LoadScene(_sceneName);
        FadeInAnimation();
    }
    /*****
	 * あるならキャラ捕獲
     * 
     * return IEnumerator
	 */
    IEnumerator CheckGetChara() {
        bool b = true;
        // Ids are collected in list order, which becomes the character_id index order in the
        // request.
        List<RoomMainSceneManager.CharaData> chara_list = SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList();
        List<string> data_list = new List<string>();
        foreach (RoomMainSceneManager.CharaData d in chara_list) {
            data_list.Add(d._getID);
        }
        //ローディングを表示
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new CatchCharacterApi(data_list);
        // The constructor does not return the reply, so the coroutine polls the static flag,
        // yielding a plain bool each time, which Unity treats as a one-frame wait.
        while (!CatchCharacterApi._success) {
            yield return CatchCharacterApi._success == b;
        }
        //ローディングを非表示
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        //最後にキャラをすべて消す
        SingletonMonoBehaviour<RoomMainSceneManager>.Instance.ClearCharaObject();
        SceneManager.LoadScene(_sceneName);
        FadeInAnimation();
    }
    
}
