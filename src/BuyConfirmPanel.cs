/*
 * Drives the shop's purchase confirmation popup. ShopIcon.Buy opens the popup through
 * ShopSceneManager and then calls Init or InitSpecial, which store the panel id and item id. The
 * button handlers later forward those stored ids to ShopSceneManager, so one of the two init
 * methods must run before BuyOK or UseOK. Init fills the normal view: a description that fixed
 * texts override for known ids, and either the buy or the select button depending on ownership.
 * BuyOK runs two local checks on TOYBOX items before requesting a purchase, and every handler that
 * proceeds closes the popup before making its call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmPanel : SingletonMonoBehaviour<BuyConfirmPanel>
{
    [SerializeField]
    private Text _descriptionText; // 補足説明
    [SerializeField]
    private Text _buyText; // 購入するボタンのテキスト
    [SerializeField]
    private Text _useText; // 選択するボタンのテキスト
    [SerializeField]
    private Button _buyButton; // 購入するボタン
    [SerializeField]
    private Button _useButton; // 選択するボタン

    [SerializeField]
    private GameObject _specialObject; // スペシャルのときの表示
    [SerializeField]
    private GameObject _normalObject; // 通常のときの表示

    /// <summary>
    /// Set by Init and InitSpecial, and passed unchanged to BuyConnectAPI and UseConnectAPI.
    /// </summary>
    private ShopPanelObjectManager.BACK_PANEL_ID _panelID; // 背景画像部屋種類
    private string _useID; // 商品ID


    /// <summary>
    /// 初期化
    /// </summary>
    public void Init
        (ShopPanelObjectManager.BACK_PANEL_ID panel_id,
        string use_id,
        string description,
        string condition,
        string price,
        bool is_bought)
    {
        _panelID = panel_id;
        _useID = use_id;

        // Init always switches back to the normal view, so a panel last shown by InitSpecial is
        // restored here.
        _specialObject.SetActive(false);
        _normalObject.SetActive(true);

        // The passed description is only a default. The switch below replaces it for BED ids 1 to
        // 4, every MIST, HEATER and LIGHT item, and TOYBOX ids 1 to 5. Any other id keeps the
        // passed text.
        _descriptionText.text = description;

        // 特別な文章がある場所は先に表示する
        switch (panel_id)
        {
            case ShopPanelObjectManager.BACK_PANEL_ID.BED:
                // use_id is parsed as an integer for BED and TOYBOX, so a non-numeric id throws
                // FormatException here. A numeric id with no case, such as 6, leaves the passed
                // description.
                switch (int.Parse(use_id))
                {
                    case 1: _descriptionText.text = "ごく普通のどこにでもある\nベッドです"; break;
                    case 2: _descriptionText.text = "ジョンレノが枯れにくい\nベッドです"; break;
                    case 3: _descriptionText.text = "ジョンレノが枯れやすい代わりに\nレアジョンレノが発生しやすい\nベッドです"; break;
                    case 4: _descriptionText.text = "ジョンレノの発生速度が上がり\nさらにレアジョンレノが\n少し発生しやすいベッドです"; break;
                }
                break;
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST: _descriptionText.text = "ジョンレノの\n発生速度を上げる家具です"; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER: _descriptionText.text = "ジョンレノが\n枯れにくくなる家具です"; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT: _descriptionText.text = "レアなジョンレノが\n発生しやすくなる家具です"; break;
            case ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX:
                switch (int.Parse(use_id))
                {
                    case 1: _descriptionText.text = "1時間だけジョンレノの発生速度を\n少し上げる人情が入った\nエキスです"; break;
                    case 2: _descriptionText.text = "1時間だけジョンレノの発生速度を\nあげる人情たっぷりの\nエキスです"; break;
                    case 3: _descriptionText.text = "ジョンレノの好物がなくなっても\n12時間ジョンレノが\n枯れないようにする家具です"; break;
                    case 4: _descriptionText.text = "ジョンレノの好物がなくなっても\n24時間ジョンレノが\n枯れないようにする家具です"; break;
                    case 5: _descriptionText.text = "枯れたジョンレノを元に戻す\nこれまた一興なエキスです"; break;
                }
                break;
        }

        // 所持していたなら表示切り替え(購入するから選択するへ)
        if (is_bought)
        {
            // An owned item shows only the select text and button, so only UseOK can be reached.
            // The else branch is the mirror and exposes only BuyOK.
            _buyText.gameObject.SetActive(false);
            _useText.gameObject.SetActive(true);
            _buyButton.gameObject.SetActive(false);
            _useButton.gameObject.SetActive(true);
        }
        else
        {
            _buyText.gameObject.SetActive(true);
            _useText.gameObject.SetActive(false);
            _buyButton.gameObject.SetActive(true);
            _useButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初期化(特別)
    /// この中では購入するボタンが押されたときの挙動はない
    /// </summary>
    public void InitSpecial(
        ShopPanelObjectManager.BACK_PANEL_ID panel_id,
        string use_id)
    {
        // Only the ids are stored. Description and buttons keep whatever the last Init set, but
        // they sit under the normal object, which is hidden below.
        _panelID = panel_id;
        _useID = use_id;

        _specialObject.SetActive(true);
        _normalObject.SetActive(false);
    }

    /// <summary>
    /// 動画広告報酬
    /// </summary>
    public void MovieReward()
    {
        // 確認ポップアップ閉じる
        SingletonMonoBehaviour<ShopSceneManager>.Instance.CloseBuyConfirmPopup();

        // 動画広告再生、成功したら追加Apiを呼ぶようにしておく
        SingletonMonoBehaviour<ShopSceneManager>.Instance.MovieRewardConnectAPI();
    }

    /// <summary>
    /// 購入する押下時
    /// </summary>
    public void BuyOK()
    {
        // 枯れたジョンレノのエキスのみ、枯れたジョンレノがいないと購入できないように
        if (_panelID == ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX && _useID == "5")
        {
            // Scans the fixed PlayerPrefs slots 0 to 29 under CHARA_NUMBER plus the index. Missing
            // keys are skipped by HasKey, and any slot holding the string "2" clears the flag. For
            // example, slot 7 holding "2" allows the purchase. The loop does not stop early, so
            // all 30 slots are read.
            bool bNot_Has_John = true;
            for (int i = 0; i < 30; i++)
            {
                string key = PlayerPrefsConstants.CHARA_NUMBER + i.ToString();
                if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key) == "2")
                {
                    // 枯れたジョンレノが存在した
                    bNot_Has_John = false;
                }
            }

            // 枯れたジョンレノが存在しないのでエラーを返す
            if (bNot_Has_John)
            {
                // Returning here leaves the confirm popup open and makes no purchase call.
                SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.NO_NEED_WITHER);
                return;
            }
        }
        // 時の舟券はポイントが1000未満のときは購入できないようにしておく
        if (_panelID == ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX && _useID == "1")
        {
            // The point balance is held as a string in the cached user data and parsed on each
            // tap, so a non-numeric value throws. With 999 points the purchase is refused, and
            // with 1000 it proceeds.
            if (int.Parse(Http.GetUserApi._httpCatchData.result.user.point) < 1000)
            {
                // As above, the popup stays open and BuyConnectAPI is not reached.
                SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.JP_SHORTAGE);
                return;
            }
        }

        // 確認ポップアップ閉じる
        SingletonMonoBehaviour<ShopSceneManager>.Instance.CloseBuyConfirmPopup();

        // 購入APIを呼び出す
        SingletonMonoBehaviour<ShopSceneManager>.Instance.BuyConnectAPI(_panelID, _useID);
    }

    /// <summary>
    /// 選択する押下時
    /// </summary>
    public void UseOK()
    {
        // 確認ポップアップ閉じる
        SingletonMonoBehaviour<ShopSceneManager>.Instance.CloseBuyConfirmPopup();

        // 選択APIを呼び出す
        SingletonMonoBehaviour<ShopSceneManager>.Instance.UseConnectAPI(_panelID, _useID);
    }

    /// <summary>
    /// キャンセル押下時
    /// </summary>
    public void Cancel()
    {
        // 確認ポップアップ閉じる
        SingletonMonoBehaviour<ShopSceneManager>.Instance.CloseBuyConfirmPopup();
    }
}
