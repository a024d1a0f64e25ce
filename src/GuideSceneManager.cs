using UnityEngine;

public class GuideSceneManager : SingletonMonoBehaviour<GuideSceneManager>
{
	static bool _interstitialShow = false;

    [SerializeField]
    GameObject _mainSelectPanel;
    [SerializeField]
    GameObject _howtoPlayPanel;
    [SerializeField]
    GameObject _backupPanel;
    [SerializeField]
    GameObject _linksPanel;

    [SerializeField]
    GameObject _descriptionScrollPanel;

	void Start()
	{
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
    /// あそびかた
    /// </summary>
    public void HowtoPlayButton()
    {
        _mainSelectPanel.SetActive(false);
        _howtoPlayPanel.SetActive(true);
    }
    /// <summary>
    /// バックアップパネル
    /// </summary>
    public void BackupButton()
    {
        _mainSelectPanel.SetActive(false);
        _backupPanel.SetActive(true);
    }
    /// <summary>
    /// リンク
    /// </summary>
    public void LinkButton()
    {
        _mainSelectPanel.SetActive(false);
        _linksPanel.SetActive(true);
    }

    /// <summary>
    /// ショップ説明ボタン
    /// </summary>
    public void HowtoShopButton()
    {
        _howtoPlayPanel.SetActive(false);
        _descriptionScrollPanel.SetActive(true);
        //説明文設定
        GuidePanelManager.Instance.Init(GuidePanelManager.BACK_PANEL_ID.LIVING_GUIDE);
    }

    /// <summary>
    /// へやボタン説明
    /// </summary>
    public void HowtoRoomButton()
    {
        _howtoPlayPanel.SetActive(false);
        _descriptionScrollPanel.SetActive(true);
        //説明文設定
        GuidePanelManager.Instance.Init(GuidePanelManager.BACK_PANEL_ID.ROOM_GUIDE);
    }

    /// <summary>
    /// ずかんボタン説明
    /// </summary>
    public void HowtoBookButton()
    {
        _howtoPlayPanel.SetActive(false);
        _descriptionScrollPanel.SetActive(true);
        //説明文設定
        GuidePanelManager.Instance.Init(GuidePanelManager.BACK_PANEL_ID.TOYBOX_GUIDE);
    }

    public void HowtoBackButton()
    {
        _howtoPlayPanel.SetActive(false);
        _mainSelectPanel.SetActive(true);
    }

    public void HowtoScrollBackButton()
    {
        _descriptionScrollPanel.SetActive(false);
        _howtoPlayPanel.SetActive(true);
    }

    public void Link1()
    {
        #if UNITY_ANDROID
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
        #elif UNITY_IOS
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
        #else
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
        #endif   
    }

    public void Link2()
    {
        #if UNITY_ANDROID
        Application.OpenURL("https://twitter.com/example_account_one");
        #elif UNITY_IOS
        Application.OpenURL("https://twitter.com/example_account_one");
        #else
        Application.OpenURL("https://twitter.com/example_account_one");
        #endif   
    }

    public void Link3()
    {
        #if UNITY_ANDROID
        Application.OpenURL("https://twitter.com/example_account_two");
        #elif UNITY_IOS
        Application.OpenURL("https://twitter.com/example_account_two");
        #else
        Application.OpenURL("https://twitter.com/example_account_two");
        #endif   
    }
    public void LinksBackButton()
    {
        _linksPanel.SetActive(false);
        _mainSelectPanel.SetActive(true);
    }

    public void BackupBackButton()
    {
        _backupPanel.SetActive(false);
        _mainSelectPanel.SetActive(true);
    }
}
