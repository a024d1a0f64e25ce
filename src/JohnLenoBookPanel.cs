/*
 * Drives one character panel in the book grid. Init loads the character image by number and blanks
 * the panel when no texture exists. It then checks the user's GetUserApi list for ownership,
 * showing owned characters with number and name and others as a black silhouette marked "???". A
 * per-character PlayerPrefs key makes the NEW badge appear only on the first render after the
 * character is owned. Tap opens the shared detail popup only for owned characters.
 */
using UnityEngine;
using UnityEngine.UI;
using Http;
using uTools;


public class JohnLenoBookPanel : MonoBehaviour
{
    [SerializeField]
    RawImage _johnLenoImage;
    [SerializeField]
    Text _noText;
    [SerializeField]
    Text _nameText;
    [SerializeField]
    GameObject _newImage;

    string _id;
    /// <summary>
    /// True means not owned; Tap reads it to refuse the detail popup.
    /// </summary>
    bool _showDisable = true;

    /// <summary>
    /// パネルの初期設定
    /// </summary>
    /// <param name="number">No</param>
    public void Init(string number)
    {
        _johnLenoImage.GetComponent<RawImage>().texture = Resources.Load(ImageFileConstants.COMMON_JOHN_LENO + ImageFileConstants.COMMON_JOHN_LENO_NAME + number) as Texture;
        //テクスチャがない場合。空表示。
        if (_johnLenoImage.GetComponent<RawImage>().texture == null)
        {
            // Zero alpha hides the image. This branch returns before _showDisable and _id are
            // updated.
            _johnLenoImage.GetComponent<RawImage>().color = new Color(0,0,0,0);
            _noText.gameObject.SetActive(false);
            _nameText.gameObject.SetActive(false);
            _newImage.SetActive(false);
            return;
        }
        // Reset on each call because the same panel is reused for other ids when the page changes.
        _showDisable = true;
        //キャラ取得数取得
        if (GetUserApi._httpCatchData.result.character != null)
        {
            foreach (var state in GetUserApi._httpCatchData.result.character)
            {
                if (state.character_id == number)
                {
                    _showDisable = false;
                    break;
                }
            }
        }

        //NEW表示
        _newImage.SetActive(false);
        // The key is the prefix plus the number, and it is written at once, so paging away and
        // back no longer shows NEW for that character.
        if(!_showDisable && !PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_GET_NEW+number)){
            _newImage.SetActive(true);
            PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_GET_NEW+number,"1");
        }

        _johnLenoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(_johnLenoImage.GetComponent<RawImage>().texture.width, _johnLenoImage.GetComponent<RawImage>().texture.height);

        //非表示（黒塗り）
		if (_showDisable)
		{
            // RawImage color multiplies the texture, so black with full alpha keeps only the
            // outline as a silhouette.
            _johnLenoImage.GetComponent<RawImage>().color = new Color(0, 0, 0, 1);
			_noText.gameObject.SetActive(true);
            _noText.text = "???";
            _nameText.gameObject.SetActive(false);
		}
		else {
            _johnLenoImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
            _noText.gameObject.SetActive(true);
            _noText.text = "No." + number;
            _nameText.gameObject.SetActive(true);
            // The 1-based number reads the 0-based master list: "7" reads index 6.
            _nameText.text = ConstantsApi._httpCatchData.result.character[int.Parse(number) - 1].name;
		}
        _id = number;
    }

    /// <summary>
    /// パネルタップ
    /// </summary>
    public void Tap()
    {
        //存在しているものなら詳細表示
		if (!_showDisable)
		{
            // The popup is filled before the opening tween starts, so it never scales up showing
            // the previous character.
            BookDetailPopupManager.Instance.Init(_id);
            BookSceneManager.Instance.OpenDetailPanel();

		}
    }
}
