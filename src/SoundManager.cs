using UnityEngine;

//BGM再生を管理するクラス
public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Kept across scenes so the BGM keeps playing instead of restarting on each load.
    /// </summary>
    void Start () {
        //このクラスを持ったオブジェクトをシーンを超えて破壊しない
        DontDestroyOnLoad(this.gameObject);
        //BGM再生
        GetComponent<AudioSource>().Play();
    }
}
