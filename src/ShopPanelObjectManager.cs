using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Http;

// ショップの種類ごとのパネルを管理するクラス
public class ShopPanelObjectManager : SingletonMonoBehaviour<ShopPanelObjectManager>
{
    public enum BACK_PANEL_ID
    {
        BED = 0,
        LIGHT = 1,
        MIST = 2,
        HEATER = 3,
        TOYBOX = 4
    }

    [SerializeField]
    Image _panelImage;
    [SerializeField]
    List<ShopIcon> _shopIconList;

    /// <summary>
    /// Indexed by the enum values, so their order must match BACK_PANEL_ID.
    /// </summary>
    string[] _panelFileName = new string[]{"frame_bed","frame_light","frame_mist","frame_heater","frame_toybox"};
    string[] _iconAtlas = new string[]{ImageFileConstants.SHOP_BED_PANEL,ImageFileConstants.SHOP_LIGHT_PANEL,ImageFileConstants.SHOP_MIST_PANEL,ImageFileConstants.SHOP_HEATER_PANEL,ImageFileConstants.SHOP_TOY_BOX_PANEL};
    string[] _iconFileName = new string[]{"bed_","light_","mist_","heater_","toybox_"};

    /// <summary>
    /// 背景とその種類の商品アイコンを表示
    /// </summary>
    /// <param name="id">ショップ_バックパネルID</param>
    public void Init(BACK_PANEL_ID id)
    {
        _panelImage.GetComponent<Image>().sprite = ImageSpriteMager.GetSprite(ImageFileConstants.SHOP_BACKGROUND_PANEL,_panelFileName[(int)id]);

        var catalogue = ConstantsApi._httpCatchData.result;
        var user = GetUserApi._httpCatchData.result;
        // Each entry is id, price, description and unlock condition.
        var entries = new List<string[]>();
        // アイテムは毎回買い直すので所持扱いにしない
        var bought = new List<string>();
        switch(id)
        {
            case BACK_PANEL_ID.BED:
                foreach (var bed in catalogue.bed) entries.Add(new string[]{bed.id, bed.point, bed.description, bed.condition});
                foreach (var bed in user.bed) bought.Add(bed.bed_id);
                break;
            case BACK_PANEL_ID.LIGHT:
                foreach (var light in catalogue.light) entries.Add(new string[]{light.id, light.point, string.Empty, light.condition});
                foreach (var light in user.light) bought.Add(light.light_id);
                break;
            case BACK_PANEL_ID.MIST:
                foreach (var humidifier in catalogue.humidifier) entries.Add(new string[]{humidifier.id, humidifier.point, string.Empty, humidifier.condition});
                foreach (var humidifier in user.humidifier) bought.Add(humidifier.humidifier_id);
                break;
            case BACK_PANEL_ID.HEATER:
                foreach (var heater in catalogue.heater) entries.Add(new string[]{heater.id, heater.point, string.Empty, heater.condition});
                foreach (var heater in user.heater) bought.Add(heater.heater_id);
                break;
            case BACK_PANEL_ID.TOYBOX:
                foreach (var item in catalogue.item) entries.Add(new string[]{item.id, item.point, item.description, string.Empty});
                break;
        }

        // 商品数を超えるアイコンは非表示
        for (int i = 0; i < _shopIconList.Count; i++)
        {
            _shopIconList[i].gameObject.SetActive(i < entries.Count);
            if (i >= entries.Count)
            {
                continue;
            }
            var entry = entries[i];
            _shopIconList[i].Init(id, entry[0], entry[1], entry[2], entry[3], _iconAtlas[(int)id], _iconFileName[(int)id] + entry[0], bought.Contains(entry[0]));

            // 今持っているアイテムをもう一度買うときはスペシャル表示
            if (id == BACK_PANEL_ID.TOYBOX)
            {
                foreach (var item in user.item)
                {
                    if (item.item_id == entry[0])
                    {
                        _shopIconList[i].SetSpecial(true);
                    }
                }
            }
        }
    }
}
