using UnityEngine;
using GoogleMobileAds.Api;

//インターステイシャルの代わりに表示するバナー広告を管理するクラス
public class AdmobBannerDummyForInterStitialManager : SingletonMonoBehaviour<AdmobBannerDummyForInterStitialManager> {
    private string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private BannerView _bannerView;

    /// <summary>
    /// The banner is made here, because the scenes call Show or Hide from their own Start.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        _bannerView = new BannerView(adUnitId);
    }

    /// <summary>
    /// Kept across scenes with its banner.
    /// </summary>
    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    public void Show() {
        _bannerView.Show();
    }

    public void Hide() {
        _bannerView.Hide();
    }
}
