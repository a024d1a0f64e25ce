/*
 * Holds string constants used across the game: resource paths for images, Japanese UI messages,
 * and the key names used with PlayerPrefs.
 */
using UnityEngine;
using Http;

//画像ファイルのパスをまとめたスクリプト
public class ImageFileConstants {
    public static string SHOP_BACKGROUND_PANEL = "Texture/Image/Shop/BackGroundPanel"; //ショップ画面 背景画像
    public static string SHOP_BED_PANEL = "Texture/Image/Shop/ShopBedAtlas";             //ショップ画面 ベッド画像 アトラス化
    public static string SHOP_LIGHT_PANEL = "Texture/Image/Shop/ShopLightAtlas";         //ショップ画面 ライト画像 アトラス化
    public static string SHOP_MIST_PANEL = "Texture/Image/Shop/ShopMistAtlas";           //ショップ画面 加湿器画像 アトラス化
    public static string SHOP_HEATER_PANEL = "Texture/Image/Shop/ShopHeaterAtlas";        //ショップ画面 ヒーター画像 アトラス化
    public static string SHOP_TOY_BOX_PANEL = "Texture/Image/Shop/ShopToyBoxAtlas";       //ショップ画面 おもちゃ箱画像 アトラス化
    public static string GUIDE_BACKGROUND_PANEL = "Texture/Image/Guide/GuideBackGroundPanel";  //解説画面 背景画像

    /// <summary>
    /// This folder path ends with a slash so a file name can be appended directly;
    /// COMMON_JOHN_LENO_NAME is the prefix of those file names.
    /// </summary>
    public static string COMMON_JOHN_LENO = "Texture/RawImage/Common/";//共通画像 ジョンレノ画像
    public static string COMMON_JOHN_LENO_NAME = "johnlenno_";//共通画像名前の頭
}

/// <summary>
/// メッセージ類
/// </summary>
public static class MessageConstants {
    /// <summary>
    /// Both this and CHARA_TIME_LIMIT begin with a space, so they read correctly when appended
    /// after a duration value.
    /// </summary>
    public static string CHARA_INTERVAL = " に一度ジョンレノが生える";  //キャラクター出現間隔
    public static string CHARA_TIME_LIMIT = " 効果がつづく";  //キャラクター効果持続時間

    public static string NEED_JP = "Jpが必要です";     //Jp不足
    /// <summary>
    /// TIME, MINUTE and SECOND are unit words for building a duration string from its hour, minute
    /// and second parts.
    /// </summary>
    public static string TIME = "時間";                //時間表記
    public static string MINUTE = "分";                //分表記
    public static string SECOND = "秒";                //秒表記

    public static string USER_ID_TEXT = "ユーザーID ";
    public static string NETWORK_ERROR = "ネットワークに接続出来ませんでした";

    public static string JP_SHORTAGE = "Jpが足りません";

    public static string REWARD_ITEMBUY = "動画を見てアイテムを購入しました";
    public static string REWARD_ITEMGET = "動画を見てアイテムをGETしました";

    /// <summary>
    /// Contains a line break, so the text takes two lines where it is shown.
    /// </summary>
    public static string TUTORIAL_CONFIRM_END_MESSAGE = "説明画面はタンスから\nいつでも確認することができます";
    
    public static string NO_NEED_WITHER = "現在このアイテムは必要ありません";
    
}

//PlayerPrefsで使用しているキー
public class PlayerPrefsConstants {
    /// <summary>
    /// Renaming any of these keys loses access to values already saved under the old name on
    /// players' devices.
    /// </summary>
    public static string CHARA_CHECK_TIME = "chara_check_time";//キャラクター出現時間
    public static string CHARA_NUMBER = "chara_number"; //キャラクター位置：部屋何色か
    public static string CHARA_POSITION = "chara_position"; //キャラクター位置：部屋どこか

    public static string CHARA_GET_NEW = "chara_get_new"; //キャラクター数

    public static string LAST_ACCESS_TIME = "last_access_time"; //前のプレイ時間

    public static string ROOM_TUTORIAL = "room_tutorial";//チュートリアル完了（部屋）
    public static string LIVING_TUTORIAL = "living_tutorial"; //チュートリアル完了（リビング）
    public static string TREASURE_TUTORIAL = "treasure_tutorial"; //チュートリアル完了（タンスペイン）
}
