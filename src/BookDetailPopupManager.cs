/*
 * Fills the character detail popup for one 1-based character number: it loads that character's
 * image from Resources, sizes the image to the texture, and copies the name, points and profile
 * from the ConstantsApi character list. It also copies the caught count from the user's GetUserApi
 * list. Each call overwrites every field, so one popup can be reused for any character.
 */
using UnityEngine;
using UnityEngine.UI;
using Http;

public class BookDetailPopupManager : SingletonMonoBehaviour<BookDetailPopupManager>
{
    [SerializeField]
    RawImage _charaTexture;
    [SerializeField]
    Text _noText;
    [SerializeField]
    Text _charaName;
    [SerializeField]
    Text _getJPText;
    [SerializeField]
    Text _getCount;
    [SerializeField]
    Text _description;

    /// <summary>
    /// No,名前等必要情報セット
    /// </summary>
    /// <param name="number">ジョンレノID</param>
    public void Init(string number)
    {
        // The Resources path is a prefix plus the number string, so "7" loads the asset whose name
        // ends in 7.
        _charaTexture.texture = Resources.Load(ImageFileConstants.COMMON_JOHN_LENO+ImageFileConstants.COMMON_JOHN_LENO_NAME+number) as Texture;
        // Sizes the RawImage to the texture's own pixel size, so the art shows unscaled.
        _charaTexture.GetComponent<RectTransform>().sizeDelta = new Vector2(_charaTexture.texture.width, _charaTexture.texture.height);
        _noText.text = "No." + number;
        // The number is 1-based and the master list is 0-based: "7" reads index 6. A non-numeric
        // number throws in int.Parse.
        _charaName.text = ConstantsApi._httpCatchData.result.character[int.Parse(number)-1].name;
        _getJPText.text = ConstantsApi._httpCatchData.result.character[int.Parse(number)-1].point;
        // Cleared first so a character with no matching user record shows an empty count, not the
        // previous character's.
        _getCount.text = string.Empty;
        //獲得数取得
        foreach (var state in GetUserApi._httpCatchData.result.character)
        {
            // Ids are compared as strings, so "7" only matches an id stored exactly as "7".
            if (state.character_id == number)
            {
                _getCount.text = state.catch_count;
                break;
            }
        }
        _description.text = ConstantsApi._httpCatchData.result.character[int.Parse(number) - 1].profile;
    }
}
