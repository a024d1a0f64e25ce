using System;
using System.Collections;
using GoogleMobileAds.Api;
using Http;
using UnityEngine;
using uTools;

// ショップ画面を管理するクラス
public class ShopSceneManager : SingletonMonoBehaviour<ShopSceneManager>
{
    /// <summary>
    /// Static, so the banner is shown on one visit and hidden on the next, as in the other scenes.
    /// </summary>
    static bool _interstitialShow = false;

    [SerializeField]
    GameObject _buyConfirmObjectPopup;
    [SerializeField]
    GameObject _buyConfirmPopup;

    [SerializeField]
    GameObject _tutorialConfirm;
    [SerializeField]
    GameObject _tutorialScrollObject;

    ShopPanelObjectManager.BACK_PANEL_ID _panelID = ShopPanelObjectManager.BACK_PANEL_ID.BED;

    RewardBasedVideoAd _rewardBasedVideo;
    string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    bool _rewardFlag;

    void Start()
    {
        StartCoroutine(InitConnectLoad());

        if (_interstitialShow)
        {
            _interstitialShow = false;
            AdmobBannerDummyForInterStitialManager.Instance.Hide();
        }
        else {
            _interstitialShow = true;
            AdmobBannerDummyForInterStitialManager.Instance.Show();
        }
    }

    /// <summary>
    /// The reward callback only sets _rewardFlag; the purchase starts from here, as in the room.
    /// </summary>
    void Update()
    {
        if (_rewardFlag)
        {
            _rewardFlag = false;
            StartCoroutine(RewardThread());
        }
    }

    /// <summary>
    /// ユーザー情報を読み込んでパネルを表示する。購入後の再読み込みにも使う
    /// </summary>
    IEnumerator InitConnectLoad()
    {
        var flg = true;

        LoadingManager.Instance.SetActive(true);
        new GetUserApi();
        while (!GetUserApi._success)
        {
            yield return (GetUserApi._success == flg);
        }
        LoadingManager.Instance.SetActive(false);

        ShopPanelObjectManager.Instance.Init(_panelID);

        // The reward video handlers are attached once, as in the room.
        if (_rewardBasedVideo == null)
        {
            CreateNewRequest();
            _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        }

        var tutorial = PlayerPrefs.GetString(PlayerPrefsConstants.LIVING_TUTORIAL, string.Empty);
        if (tutorial == string.Empty)
        {
            PlayerPrefs.SetString(PlayerPrefsConstants.LIVING_TUTORIAL, "1");
            _tutorialConfirm.SetActive(true);
        }
    }

    /// <summary>
    /// タブ切り替え（ShopPanelObjectManager.BACK_PANEL_IDの値）
    /// </summary>
    public void TabButton(int panel_id)
    {
        _panelID = (ShopPanelObjectManager.BACK_PANEL_ID)panel_id;
        ShopPanelObjectManager.Instance.Init(_panelID);
    }

    public void TutorialOK()
    {
        _tutorialScrollObject.SetActive(true);
        _tutorialConfirm.SetActive(false);
    }

    public void TutorialCancel()
    {
        _tutorialScrollObject.SetActive(false);
        _tutorialConfirm.SetActive(false);
        CommonPopupManager.Instance.Open(MessageConstants.TUTORIAL_CONFIRM_END_MESSAGE);
    }

    public void OpenBuyConfirmPopup()
    {
        _buyConfirmObjectPopup.SetActive(true);
        _buyConfirmPopup.GetComponent<TweenScale>().from = new Vector3(1, 0, 1);
        _buyConfirmPopup.GetComponent<TweenScale>().to = new Vector3(1, 1, 1);
        _buyConfirmPopup.GetComponent<TweenScale>().duration = 0.2f;
        _buyConfirmPopup.GetComponent<TweenScale>().delay = 0;
        _buyConfirmPopup.GetComponent<TweenScale>().enabled = true;
        _buyConfirmPopup.GetComponent<TweenScale>().ResetToBeginning();
        _buyConfirmPopup.GetComponent<TweenScale>().Play(true);
    }

    /// <summary>
    /// Old listeners are removed first, so the close callback is attached only once.
    /// </summary>
    public void CloseBuyConfirmPopup()
    {
        _buyConfirmPopup.GetComponent<TweenScale>().onFinished.RemoveAllListeners();

        _buyConfirmPopup.GetComponent<TweenScale>().from = new Vector3(1, 1, 1);
        _buyConfirmPopup.GetComponent<TweenScale>().to = new Vector3(1, 0, 1);
        _buyConfirmPopup.GetComponent<TweenScale>().duration = 0.2f;
        _buyConfirmPopup.GetComponent<TweenScale>().delay = 0;
        _buyConfirmPopup.GetComponent<TweenScale>().enabled = true;
        _buyConfirmPopup.GetComponent<TweenScale>().onFinished.AddListener(CloseBuyConfirmPopupCallBack);
        _buyConfirmPopup.GetComponent<TweenScale>().ResetToBeginning();
        _buyConfirmPopup.GetComponent<TweenScale>().Play(true);
    }

    private void CloseBuyConfirmPopupCallBack()
    {
        _buyConfirmPopup.GetComponent<TweenScale>().onFinished.RemoveAllListeners();
        _buyConfirmObjectPopup.SetActive(false);
    }

    public void BuyConnectAPI(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        StartCoroutine(BuyConnectThread(panel_id, use_id));
    }

    /// <summary>
    /// Checks the server's point value against the catalogue price, as the food purchase does, then buys
    /// and reloads.
    /// </summary>
    IEnumerator BuyConnectThread(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        var flg = true;
        var catalogue = ConstantsApi._httpCatchData.result;
        var index = int.Parse(use_id) - 1;

        string price = string.Empty;
        switch (panel_id)
        {
            case ShopPanelObjectManager.BACK_PANEL_ID.BED: price = catalogue.bed[index].point; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT: price = catalogue.light[index].point; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST: price = catalogue.humidifier[index].point; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER: price = catalogue.heater[index].point; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX: price = catalogue.item[index].point; break;
        }
        if (int.Parse(GetUserApi._httpCatchData.result.user.point) < int.Parse(price))
        {
            CommonPopupManager.Instance.Open(MessageConstants.JP_SHORTAGE);
            yield break;
        }

        LoadingManager.Instance.SetActive(true);
        Func<bool> success = null;
        switch (panel_id)
        {
            case ShopPanelObjectManager.BACK_PANEL_ID.BED: new BuyBedApi(use_id); success = () => BuyBedApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT: new BuyLightApi(use_id); success = () => BuyLightApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST: new BuyHumidifierApi(use_id); success = () => BuyHumidifierApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER: new BuyHeaterApi(use_id); success = () => BuyHeaterApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX: new UseItemApi(use_id); success = () => UseItemApi._success; break;
        }
        while (!success())
        {
            yield return (success() == flg);
        }
        LoadingManager.Instance.SetActive(false);

        StartCoroutine(InitConnectLoad());
    }

    public void UseConnectAPI(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        StartCoroutine(UseConnectThread(panel_id, use_id));
    }

    /// <summary>
    /// 家具を使用中にして再読み込み。アイテムには選択がない
    /// </summary>
    IEnumerator UseConnectThread(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        var flg = true;

        LoadingManager.Instance.SetActive(true);
        Func<bool> success = () => true;
        switch (panel_id)
        {
            case ShopPanelObjectManager.BACK_PANEL_ID.BED: new UseBedApi(use_id); success = () => UseBedApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT: new UseLightApi(use_id); success = () => UseLightApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST: new UseHumidifierApi(use_id); success = () => UseHumidifierApi._success; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER: new UseHeaterApi(use_id); success = () => UseHeaterApi._success; break;
        }
        while (!success())
        {
            yield return (success() == flg);
        }
        LoadingManager.Instance.SetActive(false);

        StartCoroutine(InitConnectLoad());
    }

    /// <summary>
    /// 動画広告を再生、報酬を受け取ったらUpdateからアイテム購入
    /// </summary>
    public void MovieRewardConnectAPI()
    {
        if (_rewardBasedVideo.IsLoaded())
        {
            _rewardBasedVideo.Show();
        }
        else
        {
            CommonPopupManager.Instance.Open("動画の読み込みに失敗しました");
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        _rewardFlag = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        CreateNewRequest();
    }

    private void CreateNewRequest()
    {
        _rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();

        _rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// 動画報酬：動画マークのアイテム（おもちゃ箱の1）を0Jpで購入
    /// </summary>
    IEnumerator RewardThread()
    {
        var flg = true;

        LoadingManager.Instance.SetActive(true);
        new UseItemApi("1", "0");
        while (!UseItemApi._success)
        {
            yield return (UseItemApi._success == flg);
        }
        LoadingManager.Instance.SetActive(false);

        CommonPopupManager.Instance.Open(MessageConstants.REWARD_ITEMBUY);
        StartCoroutine(InitConnectLoad());
    }
}
