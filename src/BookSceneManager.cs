/*
 * Runs the collection book screen. A coroutine waits for the static GetUserApi success flag, then
 * works out the page count in groups of six and fills the panel list for page 1. It also shows the
 * completion percentage and the tutorial confirm on the first visit. The current and maximum page
 * live only as text in _nowPageText and _maxPageText, which the arrow buttons parse and update.
 * The static _interstitialShow flips on every Start, so the banner manager is shown and hidden on
 * alternate visits to this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Http;


public class BookSceneManager : SingletonMonoBehaviour<BookSceneManager>
{
    /// <summary>
    /// Static, so it keeps its value across scene loads for the whole app session.
    /// </summary>
    static bool _interstitialShow = false;

    [SerializeField]
    GameObject _detailPanel;
    [SerializeField]
    List<GameObject> _johnLenoPanelList;

    [SerializeField]
    Text _nowPageText;
    [SerializeField]
    Text _maxPageText;

    [SerializeField]
    Text _completePercentageText;

    [SerializeField]
    GameObject _tutorialConfirm;
    [SerializeField]
    GameObject _tutorialScrollObject;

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

    void Start()
    {
        // Started before the banner toggle, but only its first step runs now; the rest resumes on
        // later frames.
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
    /// 初期設定
    /// </summary>
    /// <returns></returns>
    IEnumerator InitConnectLoad()
    {
        var flg = true;

        LoadingManager.Instance.SetActive(true);
        var getUserApi = new GetUserApi();
        // Waits on a static flag, so the loop is skipped at once if an earlier request already set
        // it.
        while (!GetUserApi._success)
        {
            // Yielding a plain value only waits one frame, so this polls the flag once per frame.
            yield return (GetUserApi._success == flg);
        }
        LoadingManager.Instance.SetActive(false);

        _nowPageText.text = "1";
        // Ceiling division by six panels per page: 20 characters give 20/6 = 3 with remainder 2,
        // so 4 pages.
        int maxpage = ConstantsApi._httpCatchData.result.character.Count/6;
        if((ConstantsApi._httpCatchData.result.character.Count % 6) > 0)
        {
            maxpage++;
        }
        _maxPageText.text = maxpage.ToString();
        // The displayed page is 1-based and Init takes a 0-based index, so page 1 becomes Init(0).
        Init(int.Parse(_nowPageText.text)-1);

        if (GetUserApi._httpCatchData.result.character.Count > 0 && ConstantsApi._httpCatchData.result.character.Count > 0)
        {
            // Owned count over total, times 100, truncated: 5 of 20 gives 25. Both counts are
            // checked above so the division never runs on an empty total.
            _completePercentageText.text = ((int)(((float)GetUserApi._httpCatchData.result.character.Count / (float)ConstantsApi._httpCatchData.result.character.Count) * 100)).ToString();
        }
        else {
            _completePercentageText.text = "0";
        }

        var tutorial = PlayerPrefs.GetString(PlayerPrefsConstants.TREASURE_TUTORIAL, string.Empty);
        // An empty value means the key was never set; it is written before the confirm opens, so
        // the tutorial is offered only once per device.
        if(tutorial == string.Empty){
            PlayerPrefs.SetString(PlayerPrefsConstants.TREASURE_TUTORIAL,"1");
            _tutorialConfirm.SetActive(true);
        }
    }

    public void Init(int page_no)
    {
        // Page index 1 gives ids 7, 8, 9 and so on, one per panel in list order. A panel whose id
        // has no texture blanks itself.
        var character_id = page_no * 6 + 1;
        foreach(var john in _johnLenoPanelList){
            john.GetComponent<JohnLenoBookPanel>().Init(character_id.ToString());
            character_id++;
        }
    }

    /// <summary>
    /// 詳細パネル表示
    /// </summary>
    public void OpenDetailPanel()
    {
        // Open and Close set the same TweenScale with from and to swapped. It is reset to the
        // start before Play, so a tween that already ran plays again. Z stays 1 while X and Y
        // scale.
        _detailPanel.GetComponent<TweenScale>().from = new Vector3(0,0,1);
        _detailPanel.GetComponent<TweenScale>().to = new Vector3(1,1,1);
        _detailPanel.GetComponent<TweenScale>().duration = 0.1f;
        _detailPanel.GetComponent<TweenScale>().delay = 0f;
        _detailPanel.GetComponent<TweenScale>().enabled = true;
        _detailPanel.GetComponent<TweenScale>().ResetToBeginning();
        _detailPanel.GetComponent<TweenScale>().Play();
    }

    /// <summary>
    /// 詳細パネル非表示
    /// </summary>
    public void CloseDetailPanel()
    {
        _detailPanel.GetComponent<TweenScale>().from = new Vector3(1,1,1);
        _detailPanel.GetComponent<TweenScale>().to = new Vector3(0,0,1);
        _detailPanel.GetComponent<TweenScale>().duration = 0.1f;
        _detailPanel.GetComponent<TweenScale>().delay = 0f;
        _detailPanel.GetComponent<TweenScale>().enabled = true;
        _detailPanel.GetComponent<TweenScale>().ResetToBeginning();
        _detailPanel.GetComponent<TweenScale>().Play();
    }

    public void LeftButton()
    {
        var page = int.Parse(_nowPageText.text);
        // Stops at page 1; no page 0 is ever loaded.
        if(page<=1)
        {
            return;
        }
        page--;
        _nowPageText.text = page.ToString();
        Init(int.Parse(_nowPageText.text)-1);
    }

    public void RightButton()
    {
        var page = int.Parse(_nowPageText.text);
        // The upper bound is read back from the max page text set during loading.
        if(page>=int.Parse(_maxPageText.text))
        {
            return;
        }
        page++;
        _nowPageText.text = page.ToString();
        Init(int.Parse(_nowPageText.text)-1);
    }
}
