using UnityEngine;

//BGM再生を管理するクラス
public class SoundManager : MonoBehaviour {

    static SoundManager _instance;

    /// <summary>
    /// Kept across scenes so the BGM keeps playing instead of restarting on each load.
    /// </summary>
    void Start () {
        // Coming back to this scene brings a new copy; the one kept from before already plays.
        if (_instance != null) {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        //このクラスを持ったオブジェクトをシーンを超えて破壊しない
        DontDestroyOnLoad(this.gameObject);
        //BGM再生
        GetComponent<AudioSource>().Play();
    }
}
