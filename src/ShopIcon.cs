/*
 * Represents one purchasable shop icon. Init caches the item's ids, price, description and lock
 * message, then sets its overlays from the cached user API data: the owned check mark, the lock
 * from owned characters, the in-use mark from the bed, light, humidifier, heater and item lists,
 * and the video badge. Buy runs when the icon is tapped and gates on the lock and in-use overlays'
 * current active state. It then opens the confirm popup and fills BuyConfirmPanel with the cached
 * values. Because Init resets the special flag, SetSpecial must be called after Init for the
 * special confirm view to be used.
 */
using UnityEngine;
using UnityEngine.UI;

// ショップの変えられるもののアイコン
public class ShopIcon : MonoBehaviour
{
    [SerializeField]
    private GameObject _iconImageObject; // アイコン画像
    [SerializeField]
    private GameObject _lockImageObject; // ロックされている
    [SerializeField]
    private GameObject _usingImageObject; // 使用中だよの画像
    /// <summary>
    /// Shown for owned items, but always hidden for TOYBOX icons.
    /// </summary>
    [SerializeField]
    private GameObject _checkImageObject; // アップの印
    /// <summary>
    /// Optional reference; Init checks it for null and skips the badge when it is absent.
    /// </summary>
    [SerializeField]
    private GameObject _movieGet; //動画視聴で無料獲得
    [SerializeField]
    private Text _priceText; // アイコン下のテキスト
    /// <summary>
    /// Kept as passed and forwarded to BuyConfirmPanel.Init; the label shows the same string
    /// without formatting.
    /// </summary>
    private string _price;
    private string _description; // 説明文
    /// <summary>
    /// Also shown as the popup message when a locked icon is tapped.
    /// </summary>
    private string _condition; // 購入条件
    /// <summary>
    /// Chooses InitSpecial over Init in Buy.
    /// </summary>
    private bool _specialItem; // スペシャルか
    private bool _isBought; // 所持してたか

    private ShopPanelObjectManager.BACK_PANEL_ID _panelID; // 背景画像部屋種類
    private string _useID; // 商品ID
    

    /// <summary>
    /// 連続購入を行ったがスペシャル状態にするため
    /// </summary>
    public void SetSpecial(bool active)
    {
        // Init overwrites this with false, so calling SetSpecial before Init has no effect.
        _specialItem = active;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(
        ShopPanelObjectManager.BACK_PANEL_ID panel_id,
        string use_id,
        string price,
        string description,
        string lockmessage,
        string image_atlas,
        string image_name,
        bool is_bought)
    {
        // Forwarded to the confirm panel, where it selects the buy or select button.
        _isBought = is_bought;
        _specialItem = false;

        // id
        _panelID = panel_id;
        _useID = use_id;

        // 金額テキスト
        _priceText.text = price;
        _price = price;

        // 説明文
        _description = description;

        // ロック解除条件
        _condition = lockmessage;

        // 所持していたならprintを表示させる
        if (_isBought)
        {
            // The check mark follows ownership here, before the TOYBOX override below.
            _checkImageObject.gameObject.SetActive(true);
        }
        else
        {
            _checkImageObject.gameObject.SetActive(false);
        }

        // アイテムは所持表示がなくなりました
        if (_panelID == ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX)
        {
            // TOYBOX overrides ownership, so its check mark stays hidden even for owned items.
            _checkImageObject.gameObject.SetActive(false);
        }

        // ロック表示
        _lockImageObject.SetActive(CheckLock(panel_id, use_id));
        // CheckLock returns true for TOYBOX because that panel has no case, so this override is
        // what keeps TOYBOX icons tappable.
        if (_panelID == ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX)
        {
            _lockImageObject.gameObject.SetActive(false);
        }
        // 使用中
        _usingImageObject.SetActive(false);
        // The overlay is hidden just before this call. CheckUsed turns it on only when it finds a
        // match and never clears it for furniture, so it needs that clean start.
        CheckUsed(panel_id, use_id);

        // When the badge is assigned it defaults to hidden, and only TOYBOX item "1" turns it on.
        if (_movieGet != null)
        {
            // デフォルトは動画報酬なしに
            _movieGet.SetActive(false);

            // 時の舟券(最初に舟券を買わせるための特殊なあれ)
            if (panel_id == ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX && use_id == "1")
            {
                _movieGet.SetActive(true);
            }
        }


        // アイコン登録
        _iconImageObject.GetComponent<Image>().sprite = ImageSpriteMager.GetSprite(image_atlas, image_name);
    }

    /// <summary>
    /// ロックされているか
    /// </summary>
    public bool CheckLock(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        // Returns false (unlocked) for id "1" of BED, LIGHT, MIST and HEATER, or when the cached
        // character list contains the character id tied to that item. For example, LIGHT "3"
        // unlocks once a character with id "8" is owned. Any other id, and any panel not listed
        // here such as TOYBOX, returns true.
        switch (panel_id)
        {
            // ベッド
            case ShopPanelObjectManager.BACK_PANEL_ID.BED:
                switch (use_id)
                {
                    case "1": return false;
                    case "2": // フカフカベッド
                        // Returns on the first matching character. With no match the loop ends,
                        // the switch breaks, and control reaches the final return true.
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "5") return false;
                        }
                        break;
                    case "3": // ぺちゃんこベッド
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "10") return false;
                        }
                        break;
                    case "4": // 特別ベッド
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "15") return false;
                        }
                        break;
                }
                break;
            // ライト
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT:
                switch (use_id)
                {
                    case "1": return false;
                    case "2": // ビンテージライト
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "3") return false;
                        }
                        break;
                    case "3": // おしゃれライト
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "8") return false;
                        }
                        break;
                    case "4": // 特別ライト
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "12") return false;
                        }
                        break;
                }
                break;
            // 加湿器
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST:
                switch (use_id)
                {
                    case "1": return false;
                    case "2": // 加湿器(壺)
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "2") return false;
                        }
                        break;
                    case "3": // 加湿器(琥珀)
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "7") return false;
                        }
                        break;
                    case "4":  // 特別加湿器
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "11") return false;
                        }
                        break;
                }
                break;
            // ヒーター
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER:
                switch (use_id)
                {
                    case "1": return false;
                    case "2": // ストーブ
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "4") return false;
                        }
                        break;
                    case "3": // こたつ
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "9") return false;
                        }
                        break;
                    case "4": // 特別ヒーター
                        foreach (var chara in Http.GetUserApi._httpCatchData.result.character)
                        {
                            if (chara.character_id == "11") return false;
                        }
                        break;
                }
                break;
        }

        // Reached for a missing character, an unlisted id, or an unhandled panel.
        return true;
    }

    /// <summary>
    /// 使用中か
    /// </summary>
    public void CheckUsed(ShopPanelObjectManager.BACK_PANEL_ID panel_id, string use_id)
    {
        // The in-use mark is turned on when a matching entry exists. For furniture, a match is an
        // entry with the same id whose is_use is "1". The mark is only cleared for some TOYBOX
        // items.
        switch (panel_id)
        {
            // ベッド
            case ShopPanelObjectManager.BACK_PANEL_ID.BED:
                // Several matching entries are harmless, since each only sets the same overlay
                // active.
                foreach (var bed in Http.GetUserApi._httpCatchData.result.bed)
                {
                    if (bed.bed_id == use_id && bed.is_use == "1")
                    {
                        _usingImageObject.SetActive(true);
                    }
                }
                break;
            // ライト
            case ShopPanelObjectManager.BACK_PANEL_ID.LIGHT:
                foreach (var light in Http.GetUserApi._httpCatchData.result.light)
                {
                    if (light.light_id == use_id && light.is_use == "1")
                    {
                        _usingImageObject.SetActive(true);
                    }
                }
                break;
            // 加湿器
            case ShopPanelObjectManager.BACK_PANEL_ID.MIST:
                foreach (var humi in Http.GetUserApi._httpCatchData.result.humidifier)
                {
                    if (humi.humidifier_id == use_id && humi.is_use == "1")
                    {
                        _usingImageObject.SetActive(true);
                    }
                }
                break;
            // ヒーター
            case ShopPanelObjectManager.BACK_PANEL_ID.HEATER:
                foreach (var heater in Http.GetUserApi._httpCatchData.result.heater)
                {
                    if (heater.heater_id == use_id && heater.is_use == "1")
                    {
                        _usingImageObject.SetActive(true);
                    }
                }
                break;
            // おもちゃBOX
            case ShopPanelObjectManager.BACK_PANEL_ID.TOYBOX:
                // For TOYBOX, any entry with the same item_id counts as in use, and is_use is not
                // checked.
                if (Http.GetUserApi._httpCatchData.result.item != null)
                {
                    foreach (var item in Http.GetUserApi._httpCatchData.result.item)
                    {
                        if (item.item_id == use_id)
                        {
                            _usingImageObject.SetActive(true);
                        }
                    }
                }

                // With no item list there is nothing to compare, so the pairing pass is skipped.
                if (Http.GetUserApi._httpCatchData.result.item == null)
                {
                    break;
                }

                // Items 1 and 2 form a pair, as do items 3 and 4. When both items of a pair are
                // present, the one with the earlier start_timestamp loses its in-use mark. For
                // example, item 1 starting at 100 and item 2 at 200 clears icon "1" and leaves
                // icon "2" marked. Timestamps are parsed as long, so non-numeric values throw.
                foreach (var item in Http.GetUserApi._httpCatchData.result.item)
                {
                    if (item.item_id == "1")
                    {
                        foreach (var item2 in Http.GetUserApi._httpCatchData.result.item)
                        {
                            if (item2.item_id == "2" && long.Parse(item.start_timestamp) < long.Parse(item2.start_timestamp))
                            {
                                if (use_id == "1")
                                {
                                    _usingImageObject.SetActive(false);
                                }
                                // Stops scanning for partners once one later partner is found.
                                break;
                            }
                        }
                    }
                    if (item.item_id == "2")
                    {
                        foreach (var item2 in Http.GetUserApi._httpCatchData.result.item)
                        {
                            if (item2.item_id == "1" && long.Parse(item.start_timestamp) < long.Parse(item2.start_timestamp))
                            {
                                if (use_id == "2")
                                {
                                    _usingImageObject.SetActive(false);
                                }
                                break;
                            }
                        }
                    }
                    // The same rule applied to the 3/4 pair.
                    if (item.item_id == "3")
                    {
                        foreach (var item2 in Http.GetUserApi._httpCatchData.result.item)
                        {
                            if (item2.item_id == "4" && long.Parse(item.start_timestamp) < long.Parse(item2.start_timestamp))
                            {
                                if (use_id == "3")
                                {
                                    _usingImageObject.SetActive(false);
                                }
                                break;
                            }
                        }
                    }
                    // This mirrors the case above: item 4 yields to a later item 3.
                    if (item.item_id == "4")
                    {
                        foreach (var item2 in Http.GetUserApi._httpCatchData.result.item)
                        {
                            if (item2.item_id == "3" && long.Parse(item.start_timestamp) < long.Parse(item2.start_timestamp))
                            {
                                if (use_id == "4")
                                {
                                    _usingImageObject.SetActive(false);
                                }
                                break;
                            }
                        }
                    }

                    // 枯れたジョンレノのエキスは常時使用中にしない。あくまで購入したばかりのときのみで枯れた場合は復活するので
                    if (item.item_id == "5")
                    {
                        // Only item 5's own icon loses its in-use mark.
                        if (use_id == "5")
                        {
                            _usingImageObject.SetActive(false);
                        }
                    }
                }
                // An item_id outside 1 to 5 keeps whatever the first pass set.
                break;
        }
    }

    /// <summary>
    /// 購入する
    /// </summary>
    public void Buy()
    {
        // ロックがかかっているなら動かない
        if (_lockImageObject.activeSelf)
        {
            // A locked icon shows its unlock condition and stops here, before the confirm popup
            // opens.
            SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(_condition);
            return;
        }

        // 使用中なら動かない
        if (_usingImageObject.activeSelf)
        {
            // Icons marked as in use ignore taps silently.
            return;
        }

        // 購入確認ポップアップ表示
        SingletonMonoBehaviour<ShopSceneManager>.Instance.OpenBuyConfirmPopup();

        // スペシャルなら別ポップアップ
        if (_specialItem)
        {
            // The popup is already open at this point. The special path passes only the two ids.
            SingletonMonoBehaviour<BuyConfirmPanel>.Instance.InitSpecial(_panelID, _useID);
        }
        // 通常の確認ポップアップ
        else
        {
            // The normal path passes every cached value from Init, including ownership, which
            // decides whether the popup offers buy or select.
            SingletonMonoBehaviour<BuyConfirmPanel>.Instance.Init(
                    _panelID,
                    _useID,
                    _description,
                    _condition,
                    _price,
                    _isBought
                    );
        }
    }
}
