/*
 * Shows one of three guide descriptions inside a shared scroll view. Init scrolls to the top,
 * picks the background sprite by using the enum value as an index into _panelFileName, and turns
 * on exactly one description object while turning off the other two.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidePanelManager : SingletonMonoBehaviour<GuidePanelManager>
{
    public enum BACK_PANEL_ID
    {
        /// <summary>
        /// The numeric values are used as indexes into _panelFileName, so their order must match
        /// that array.
        /// </summary>
        ROOM_GUIDE = 0,
        TOYBOX_GUIDE = 1,
        LIVING_GUIDE = 2
    }

    [SerializeField]
    Image _panelImage;
    [SerializeField]
    ScrollRect _scrollView;

    [SerializeField]
    GameObject _roomDescription;
    [SerializeField]
    GameObject _livingDescription;
    [SerializeField]
    GameObject _treasureDescription;

    /// <summary>
    /// Index 1 (TOYBOX_GUIDE) maps to "frame_treasure", which matches the treasure description
    /// chosen below.
    /// </summary>
    string[] _panelFileName = new string[]{"frame_room","frame_treasure","frame_living"};
    /// <summary>
    /// 画像等初期化
    /// </summary>
    /// <param name="id">説明パネル_バックパネルID</param>
    public void Init(BACK_PANEL_ID id)
    {
        // In a ScrollRect a vertical normalized position of 1 is the top, so each guide opens at
        // its start.
        _scrollView.verticalNormalizedPosition = 1f;

        // A value outside 0 to 2 would throw here, before the switch is reached.
        _panelImage.GetComponent<Image>().sprite = ImageSpriteMager.GetSprite(ImageFileConstants.GUIDE_BACKGROUND_PANEL,_panelFileName[(int)id]);
        switch(id)
        {
            case BACK_PANEL_ID.LIVING_GUIDE:
                _livingDescription.SetActive(true);
                _roomDescription.SetActive(false);
                _treasureDescription.SetActive(false);
                break;
            case BACK_PANEL_ID.ROOM_GUIDE:
                _livingDescription.SetActive(false);
                _roomDescription.SetActive(true);
                _treasureDescription.SetActive(false);
				break;
            case BACK_PANEL_ID.TOYBOX_GUIDE:
                _livingDescription.SetActive(false);
                _roomDescription.SetActive(false);
                _treasureDescription.SetActive(true);
				break;
        }
    }
}
