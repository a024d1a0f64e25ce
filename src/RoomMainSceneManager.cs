/*
 * Runs the room scene: it loads the user's state from the server and draws the equipped furniture.
 * It spawns characters from food time and lets the player spend points on food or watch a rewarded
 * video for food. Characters live in PlayerPrefs under slot keys 0–29: a kind number in
 * CHARA_NUMBER+slot and a grid cell in CHARA_POSITION+slot. Init and CreateCharaForPosition
 * rebuild GameObjects from those keys. Update advances a float clock (_progressTime) measured from
 * a saved base timestamp (CHARA_CHECK_TIME), and SetCharaPrefs turns elapsed time into new slot
 * entries. Caught characters queue in _GetCharaIDList until a CatchCharacterApi call succeeds;
 * only then are their prefs keys removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using GoogleMobileAds.Api;
using Http;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Object = UnityEngine.Object;

/// <summary>
/// Scene singleton; coroutines here reach their own members through
/// SingletonMonoBehaviour&lt;RoomMainSceneManager&gt;.Instance, so a second instance in the scene
/// would split that state.
/// </summary>
public class RoomMainSceneManager : SingletonMonoBehaviour<RoomMainSceneManager>
{
    /// <summary>
    /// True while a GetUserApi reload is pending; Update returns early so it never reads
    /// GetUserApi._httpCatchData while that reload is still pending.
    /// </summary>
    private bool _nowInitializeLoad;
    /// <summary>
    /// Set just before a rewarded video is shown, so the resume from that video skips the full
    /// reload in OnApplicationPause and keeps _progressTime.
    /// </summary>
    private bool _rewardMovieAfter;
    /// <summary>
    /// Stops Update from starting another spawn pass every frame while one is running;
    /// CreateCharaForPosition clears it when it finishes.
    /// </summary>
    private bool _nowCreateChara;
    /// <summary>
    /// Raised by the ad reward callback and consumed in Update, which then starts the food request
    /// coroutine.
    /// </summary>
    private bool _rewardFlag;

    /// <summary>
    /// Per-frame driver: advances the elapsed-time clock, drains the food meter, starts a spawn
    /// pass when one is due, and handles a pending video reward.
    /// </summary>
    private void Update()
    {
        // The clock advances even during a reload, but every place that reloads resets it to zero
        // or keeps it on purpose.
        _progressTime += Time.deltaTime;
        if (_nowInitializeLoad)
        { 
            return;
        }

        // The meter is only active while food is running, so spawn checks stop once CheckCharaTime
        // or this method hides it.
        if (_meterColorRate.activeSelf)
        {
            var prefs_time = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_CHECK_TIME, string.Empty);

            // With no saved base time, the server's current timestamp becomes the base so later
            // elapsed values have a starting point.
            if (prefs_time == string.Empty)
            {
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, GetUserApi._httpCatchData.result.current_timestamp);
                prefs_time = GetUserApi._httpCatchData.result.current_timestamp;
            }

            var last_time = long.Parse(prefs_time);

            // Base time plus elapsed seconds is the estimated current time; once it reaches food
            // end every food panel turns gray and the meter hides, which also stops further checks
            // here.
            if (last_time + (long)_progressTime >= long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp))
            {
                foreach (var t in _foodPanelList)
                {
                    t.GetComponent<Image>().color = Color.gray;
                }
                _meterColorRate.SetActive(false);
                _meterChara.SetActive(false);
                return;
            }

            var startTime = long.Parse(GetUserApi._httpCatchData.result.user.food_start_timestamp);
            var endTime   = long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp);

            // Fraction of food time still left; for example start 1000, end 4600, base 2800,
            // elapsed 900 gives 1 - 2700/3600 = 0.25, so the meter is scaled to a quarter height.
            var delayRate = 1 - ((last_time - startTime + _progressTime) / (endTime - startTime));

            _meterColorRate.transform.localScale = new Vector3(1, delayRate, 1);

            // The check-only call writes nothing; it only reports whether at least one spawn
            // interval has passed since the base time.
            if (SetCharaPrefs((long)_progressTime, true) && !_nowCreateChara)
            {
                _nowCreateChara = true;
                // Pending catches are sent before the spawn pass, because the pass reads slot keys
                // that ClearCharaObject removes once the catch request succeeds.
                if (_GetCharaIDList.Count > 0)
                {
                    // リストにあったらAPI Send & 配列渡して、棚卸しで配置再分配
                    StartCoroutine(BeforeCreateSendAPI((long)_progressTime));
                }
                else
                {
                    CreateCharaForPosition((long)_progressTime);
                }
            }
        }

        if (_rewardFlag)
        {
            _rewardFlag = false;
            CreateNewRequest();
            StartCoroutine(RewardTheread());            
        }
    }

    /// <summary>
    /// Sends every pending catch ID through CatchCharacterApi, waits for success, then removes the
    /// caught slots from prefs and empties the pending list.
    /// </summary>
    private IEnumerator BeforeCreateCatchCharaCheck()
    {
        bool loadFinish = true;

        List<CharaData> charaList = SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList();
        List<string> dataList = new List<string>();
        
        foreach (var data in charaList)
        {
            dataList.Add(data._getID);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new CatchCharacterApi(dataList);

        // Yielding a bool makes Unity resume the coroutine on the next frame, so this loop polls
        // the static success flag once per frame with no timeout.
        while (!CatchCharacterApi._success)
        {
            yield return (CatchCharacterApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        SingletonMonoBehaviour<RoomMainSceneManager>.Instance.ClearCharaObject();
    }

    /// <summary>
    /// Same catch-and-clear sequence, followed by a spawn pass using the elapsed time captured when
    /// Update decided a spawn was due.
    /// </summary>
    private IEnumerator BeforeCreateSendAPI(long progress_time)
    {
        bool loadFinish = true;

        List<CharaData> charaList = SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList();
        List<string> dataList = new List<string>();
        
        foreach (var data in charaList)
        {
            dataList.Add(data._getID);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new CatchCharacterApi(dataList);

        while (!CatchCharacterApi._success)
        {
            yield return (CatchCharacterApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        SingletonMonoBehaviour<RoomMainSceneManager>.Instance.ClearCharaObject();

        CreateCharaForPosition(progress_time);
    }

    /// <summary>
    /// Writes new slot entries for the elapsed time, then creates GameObjects only for slots that
    /// have no live object yet, and re-sorts all live objects by height.
    /// </summary>
    private void CreateCharaForPosition(long progress_time)
    {
        // 帰ってきた瞬間の時間を渡す
        SetCharaPrefs(progress_time);

        List<int> positionList = new List<int>();

        for (int i = 0; i < 30; i++)
        {
            positionList.Add(i);
        }

        foreach (var chara in _charaList)
        {
            positionList.Remove(chara.GetComponent<CharaObject>().GetPositionIndex());
        }

        for (int i = 0; i < 30; i++)
        {
            // Slots are read in index order 0–29; an empty string means the slot holds no
            // character.
            var charaPrefs = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_NUMBER + i, string.Empty);
            if (charaPrefs != string.Empty)
            {
                // A live object whose prefs index equals this slot means the slot is already
                // drawn; skipping it keeps existing characters from being duplicated.
                bool alreadyCreate = false;
                foreach (var existChara in _charaList)
                {
                    if (existChara.GetComponent<CharaObject>().GetPrefsIndex() == i.ToString())
                    {
                        alreadyCreate = true;
                        break;
                    }
                }

                if (alreadyCreate) { continue; }

                var chara    = Instantiate(_charaPrefab);
                chara.SetActive(true);
                chara.transform.SetParent(_charaTransformParent);
                chara.transform.localScale = new Vector3(1, 1, 1);

                // Cells form a 10-wide grid from the stored index: cell 23 gives x = -330 + 3*80 =
                // -90 and y = 2*45 + 100 = 190; a missing key falls back to cell 0.
                var prefsPositionKey = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_POSITION + i, "0");
                var makePosition     = int.Parse(prefsPositionKey);
                chara.transform.localPosition = new Vector3(-330 + ((makePosition % 10) * 80) , ((makePosition / 10) * 45) + 100, 0);
                var create = int.Parse(charaPrefs);
                chara.GetComponent<CharaObject>().Init(create.ToString(), i.ToString(), makePosition);
                chara.GetComponent<RawImage>().texture = Resources.Load(ImageFileConstants.COMMON_JOHN_LENO + ImageFileConstants.COMMON_JOHN_LENO_NAME + create) as Texture;
                // The size comes from the loaded texture at 70 percent; a kind with no matching
                // resource leaves texture null and this line then throws.
                chara.GetComponent<RectTransform>().sizeDelta = new Vector2(chara.GetComponent<RawImage>().texture.width * 0.7f, 
                    chara.GetComponent<RawImage>().texture.height * 0.7f);

                _charaList.Add(chara);
            }
        }

        // y座標で再配置
        List<GameObject> fixedList = new List<GameObject>();
        // Insertion sort: each object goes before the first already placed object whose y is lower
        // or equal, so fixedList ends in descending y order.
        for (int i = 0; i < _charaList.Count; i++)
        {
            if (fixedList.Count == 0)
            {
                fixedList.Add(_charaList[i]);
            }
            else
            {
                int listCount = 0;
                bool listInsert = false;
                foreach (var g in fixedList)
                {
                    if (g.transform.localPosition.y <= _charaList[i].transform.localPosition.y)
                    {
                        listInsert = true;
                        fixedList.Insert(listCount, _charaList[i]);
                        break;
                    }

                    listCount++;
                }

                if (!listInsert)
                {
                    fixedList.Add(_charaList[i]);
                }
            }
        }

        _charaList = fixedList;

        // Moving each object to the end in that order makes lower characters render after, and so
        // in front of, higher ones.
        foreach (var chara in _charaList)
        {
            chara.transform.SetAsLastSibling();
        }
        _nowCreateChara = false;
    }

    /// <summary>
    /// On pause, pending catches are sent; on resume the scene reloads unless the pause came from
    /// the rewarded video.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (_GetCharaIDList.Count > 0)
            {
                StartCoroutine(CheckGetChara());
                // StartCoroutine runs CheckGetChara up to its first yield at once, so the catch
                // request object already exists; the sleep then blocks the main thread for one
                // second.
                Thread.Sleep(1000);
            }
        }
        else
        {
            if (_rewardMovieAfter)
            {
                _rewardMovieAfter = false;
            }
            else
            {
                // Resetting the clock before the reload matters because CheckCharaTime measures
                // time from the saved base, and a leftover value would be counted twice.
                _progressTime = 0;
                StartCoroutine(InitConnectLoad());
            }
        }
    }

    /// <summary>
    /// Catch-and-clear sequence used on pause: sends pending IDs, waits, then removes the caught
    /// slots.
    /// </summary>
    private IEnumerator CheckGetChara()
    {
        bool loadFinish = true;

        List<CharaData> charaList = SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList();
        List<string> dataList = new List<string>();
        
        foreach (var data in charaList)
        {
            dataList.Add(data._getID);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new CatchCharacterApi(dataList);
        while (!CatchCharacterApi._success)
        {
            yield return (CatchCharacterApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        SingletonMonoBehaviour<RoomMainSceneManager>.Instance.ClearCharaObject();
    }

    public List<CharaData> GetCharaIDList()
    {
        return _GetCharaIDList;
    }

    /// <summary>
    /// Deletes both prefs keys of every caught slot and empties the pending list; callers run it
    /// only after CatchCharacterApi reports success, so an unsent catch keeps its slot.
    /// </summary>
    public void ClearCharaObject()
    {
        foreach (var data in _GetCharaIDList)
        {
            if (PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_NUMBER + data._prefsIndex))
            {
                PlayerPrefs.DeleteKey(PlayerPrefsConstants.CHARA_NUMBER + data._prefsIndex);
            }

            if (PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_POSITION + data._prefsIndex))
            {
                PlayerPrefs.DeleteKey(PlayerPrefsConstants.CHARA_POSITION + data._prefsIndex);
            }
        }

        _GetCharaIDList.Clear();
    }

    /// <summary>
    /// Loads user data and toggles the interstitial placeholder banner.
    /// </summary>
    public void Start()
    {
        // 起動時初期化
        StartCoroutine(InitConnectLoad());

        // インターステイシャル表示用
        if (_interstitialShow)
        {
            // The flag is static, so it survives scene reloads and the banner alternates between
            // hide and show on successive Start calls.
            _interstitialShow = false;
            SingletonMonoBehaviour<AdmobBannerDummyForInterStitialManager>.Instance.Hide();
        }
        else
        {
            _interstitialShow = true;
            SingletonMonoBehaviour<AdmobBannerDummyForInterStitialManager>.Instance.Show();
        }
    }

    private static bool _interstitialShow = false;

    /// <summary>
    /// Marks a reload, waits for GetUserApi, then rebuilds the room; the ad is set up once and the
    /// tutorial prompt appears only on the first run.
    /// </summary>
    private IEnumerator InitConnectLoad()
    {
        bool loadFinish = true;

        _nowInitializeLoad = true;
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new Http.GetUserApi();

        while (!GetUserApi._success)
        {
            yield return (GetUserApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        // With no catch data the room is left as it was, but the reload flag is still cleared
        // below.
        if (GetUserApi._httpCatchData != null)
        {
            Init();

            // Only the first successful load subscribes the ad handlers; later calls reuse the
            // instance that CreateNewRequest stored.
            if (_rewardBasedVideo == null)
            {
                RequestRewardBasedVideo();
            }

            var tut = PlayerPrefs.GetString(PlayerPrefsConstants.ROOM_TUTORIAL, string.Empty);
            if (tut == string.Empty)
            {
                PlayerPrefs.SetString(PlayerPrefsConstants.ROOM_TUTORIAL, "1");
                _tutorialConfirm.SetActive(true);
            }
        }

        _nowInitializeLoad = false;
    }
    

    /// <summary>
    /// Opens the offer page in the external browser with the registered user key appended, then
    /// hides the confirm dialog.
    /// </summary>
    public void OfferOK()
    {
        Application.OpenURL("http://offerwall.example/ad_redirect.php?user_key=" + RegistUserApi._httpCatchData.result.user.user_key);
        _offerwallConfirm.SetActive(false);
    }

    public void OfferCancel()
    {
        _offerwallConfirm.SetActive(false);
    }

    public void JpPlusButton()
    {
        _offerwallConfirm.SetActive(true);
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

        // 無限にダイアログ出たら邪魔になるのでこれでとめたい
        SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.TUTORIAL_CONFIRM_END_MESSAGE);
    }

    /// <summary>
    /// Shows the meter at full height; used after food starts, when the remaining fraction is back
    /// to one.
    /// </summary>
    public void MeterInit()
    {
        _meterColorRate.SetActive(true);
        _meterChara.SetActive(true);
        _meterColorRate.transform.localScale = new Vector3 (1, 1, 1);
    }

    /// <summary>
    /// Rebuilds the room from server data and prefs: furniture textures, time-based spawns,
    /// withering, character objects, food panels, point total and user ID.
    /// </summary>
    public void Init()
    {
        // Item IDs are 1-based indexes into the texture lists; an ID larger than the list length
        // throws here.
        foreach (var bedState in GetUserApi._httpCatchData.result.bed)
        {
            if (bedState.is_use == "1")
            {
                _bed.texture = _bedTexture[int.Parse(bedState.bed_id) - 1];
                _bed.GetComponent<RectTransform>().sizeDelta = new Vector2(_bed.GetComponent<RawImage>().texture.width, _bed.GetComponent<RawImage>().texture.height);
            }
        }

        foreach (var light in GetUserApi._httpCatchData.result.light)
        {
            if (light.is_use == "1")
            {
                _light.texture = _lightTexture[int.Parse(light.light_id) - 1];
                _light.GetComponent<RectTransform>().sizeDelta = new Vector2(_light.GetComponent<RawImage>().texture.width, _light.GetComponent<RawImage>().texture.height);
            }
        }

        foreach (var humidifier in GetUserApi._httpCatchData.result.humidifier)
        {
            if (humidifier.is_use == "1")
            {
                _humidifier.texture = _humidifierTexture[int.Parse(humidifier.humidifier_id) - 1];
                _humidifier.GetComponent<RectTransform>().sizeDelta = new Vector2(_humidifier.GetComponent<RawImage>().texture.width, _humidifier.GetComponent<RawImage>().texture.height);
            }
        }

        foreach (var heater in GetUserApi._httpCatchData.result.heater)
        {
            if (heater.is_use == "1")
            {
                _heater.texture = _heaterTexture[int.Parse(heater.heater_id) - 1];
                _heater.GetComponent<RectTransform>().sizeDelta = new Vector2(_heater.GetComponent<RawImage>().texture.width, _heater.GetComponent<RawImage>().texture.height);
            }
        }

        // Every live character is destroyed and re-created from prefs, so prefs are the single
        // source for which characters exist.
        foreach (var chara in _charaList)
        {
            // ここで戻す
            Destroy(chara);
        }
        _charaList.Clear();

        // Spawn time is applied before wither time, so characters created for the absent period
        // can also be withered in the same load.
        CheckCharaTime();

        // 枯れたかどうか確認
        CheckWither();

        List<int> presetList = new List<int>();

        for (int i = 0; i < 30; i++)
        {
            presetList.Add(i);
        }
        for (int i = 0; i < 30; i++)
        {
            var charaPrefs = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_NUMBER + i, string.Empty);
            if (charaPrefs != string.Empty)
            {
                var chara    = Instantiate(_charaPrefab);
                chara.SetActive(true);
                chara.transform.SetParent(_charaTransformParent);
                chara.transform.localScale = new Vector3(1, 1, 1);

                // Unlike CreateCharaForPosition, a slot with no saved cell here gets a random cell
                // 0–29, and that choice is not written back to prefs.
                var prefsPositionKey = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_POSITION + i, UnityEngine.Random.Range(0, 30).ToString());
                var makePosition     = int.Parse(prefsPositionKey);
                chara.transform.localPosition = new Vector3(-330 + ((makePosition % 10) * 80) , ((makePosition / 10) * 45) + 100, 0);
                presetList.Remove(makePosition);

                var create = int.Parse(charaPrefs);
                chara.GetComponent<CharaObject>().Init(create.ToString(), i.ToString(), makePosition);
                chara.GetComponent<RawImage>().texture= Resources.Load(ImageFileConstants.COMMON_JOHN_LENO + ImageFileConstants.COMMON_JOHN_LENO_NAME + create) as Texture;
                chara.GetComponent<RectTransform>().sizeDelta = new Vector2(
                    chara.GetComponent<RawImage>().texture.width * 0.7f, 
                    chara.GetComponent<RawImage>().texture.height * 0.7f);

                _charaList.Add(chara);
            }
        }

        // y座標で再配置
        List<GameObject> fixedList = new List<GameObject>();
        for (int i = 0; i < _charaList.Count; i++)
        {
            if (fixedList.Count == 0)
            {
                fixedList.Add(_charaList[i]);
            }
            else
            {
                int listCount = 0;
                bool listInsert = false;
                foreach (var g in fixedList)
                {
                    if (g.transform.localPosition.y <= _charaList[i].transform.localPosition.y)
                    {
                        listInsert = true;
                        fixedList.Insert(listCount, _charaList[i]);
                        break;
                    }

                    listCount++;
                }

                if (!listInsert)
                {
                    fixedList.Add(_charaList[i]);
                }
            }
        }

        _charaList = fixedList;

        foreach (var chara in _charaList)
        {
            chara.transform.SetAsLastSibling();
        }


        // Only the panel of the current food stays white, and only while the server time is before
        // its end time; all others are gray.
        foreach (var foodPanel in _foodPanelList)
        {
            if (foodPanel.GetComponent<FoodPanel>().GetID() == GetUserApi._httpCatchData.result.user.food_id)
            {
                if (long.Parse(GetUserApi._httpCatchData.result.current_timestamp) < long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp))
                {
                    foodPanel.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    foodPanel.GetComponent<Image>().color = Color.gray;
                }
            }
            else
            {
                foodPanel.GetComponent<Image>().color = Color.gray;
            }
        }

        // An empty point string from the server is shown as 0, because GetPoint and
        // UseFoodConnectThread parse this text as an integer.
        _pointText.text = GetUserApi._httpCatchData.result.user.point;
        if (_pointText.text == null || _pointText.text == string.Empty)
        {
            _pointText.text = "0";
        }

        SingletonMonoBehaviour<HeaderButtonManager>.Instance.SetUserID(GetUserApi._httpCatchData.result.user.id);
    }

    /// <summary>
    /// Computes time passed since the last check, capped at food end, updates the meter, stores the
    /// server time as the new base, and turns the elapsed time into spawns.
    /// </summary>
    private void CheckCharaTime()
    {
        long foodTime = 0;
        long startTime = 0;
        long endTime = 0;
        long currentTime = 0;
        long progressTime = 0;
        long prefsTime = 0;

        currentTime = long.Parse(GetUserApi._httpCatchData.result.current_timestamp);
        var prefs_time = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_CHECK_TIME, string.Empty);
        if (prefs_time != string.Empty)
        {
            prefsTime = long.Parse(prefs_time);
        }

        // With no food timestamps nothing is measured and the meter keeps whatever state it had.
        if (GetUserApi._httpCatchData.result.user.food_start_timestamp == string.Empty || GetUserApi._httpCatchData.result.user.food_end_timestamp == string.Empty)
        {
            return;
        }

        startTime = long.Parse(GetUserApi._httpCatchData.result.user.food_start_timestamp);
        endTime   = long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp);

        foodTime = endTime - startTime;

        // No saved base means elapsed time runs from food start; for example start 1000, now 2500,
        // end 4600 gives 1500 seconds.
        if (prefsTime == 0)
        {
            progressTime = currentTime - startTime;
            if (currentTime >= endTime)
            {
                progressTime = endTime - startTime;
                _meterColorRate.SetActive(false);
                _meterChara.SetActive(false);
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, currentTime.ToString());
            }
            else
            {
                _meterChara.SetActive(true);
                _meterColorRate.SetActive(true);
                // The float cast keeps the ratio fractional; integer division of the longs would
                // always give 0 or 1.
                var delayRate = 1 - ((currentTime - startTime) / (float)(endTime - startTime));
                _meterColorRate.transform.localScale = new Vector3 (1, delayRate, 1);
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, currentTime.ToString());
            }
        }
        else // prefsTimeはある
        {
            // A base at or past food end means that food time was already used up, so no spawns
            // are computed.
            if (prefsTime >= endTime) // prefsの方が大きかった（進んでた）らいらないです（居なければ始まらないはずだけど・・）
            {
                _meterColorRate.SetActive(false);
                _meterChara.SetActive(false);
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, currentTime.ToString());
                return;
            }

            // Elapsed time runs from the saved base, and is capped at food end just below: base
            // 3000, end 4600, now 5000 gives 1600, not 2000.
            progressTime = currentTime - prefsTime;

            if (currentTime >= endTime)
            {
                progressTime = endTime - prefsTime;
                _meterColorRate.SetActive(false);
                _meterChara.SetActive(false);
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, currentTime.ToString());
            }
            else
            {
                _meterChara.SetActive(true);
                _meterColorRate.SetActive(true);
                var delayRate = 1 - ((currentTime - startTime) / (float)(endTime - startTime));
                _meterColorRate.transform.localScale = new Vector3 (1, delayRate, 1);
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, currentTime.ToString());
            }
        }

        // The base was just set to now; SetCharaPrefs adds the running clock and subtracts the
        // unused remainder from that base.
        SetCharaPrefs(progressTime);
    }

    /// <summary>
    /// Turns elapsed seconds into a spawn count for the current food and writes new slots; with
    /// check_only it just reports whether a spawn is due.
    /// </summary>
    private bool SetCharaPrefs(long elapsed_time, bool check_only = false)
    {
        // The cast drops any fractional seconds, so only whole seconds count toward an interval.
        var progressTime = (int)elapsed_time;

        int createNum = 0;

        float accelNumBase = 0;
        float plusFromItem = 0;

        // ヒューミディファイアー
        foreach (var humidifier in GetUserApi._httpCatchData.result.humidifier)
        {
            if (humidifier.is_use == "1" && humidifier.humidifier_id == "2")
            {
                accelNumBase += 3;
            }
            if (humidifier.is_use == "1" && humidifier.humidifier_id == "3")
            {
                accelNumBase += 5;
            }
            if (humidifier.is_use == "1" && humidifier.humidifier_id == "4")
            {
                accelNumBase += 8;
            }
        }

        // ベッドアイテム
        foreach (var bed in GetUserApi._httpCatchData.result.bed)
        {
            if (bed.is_use == "1" && bed.bed_id == "4")
            {
                accelNumBase += 10;
            }
        }

        // 持ってるアイテム
        long itemLimit = 0;
        string itemID = "0";
        // Only the item with the latest start timestamp counts; ties keep the earlier one in the
        // list, and with no items the ID stays "0".
        foreach (var item in GetUserApi._httpCatchData.result.item)
        {
            if (itemLimit < long.Parse(item.start_timestamp))
            {
                itemLimit = long.Parse(item.start_timestamp);
                itemID = item.item_id;
            }
        }
        if (itemID == "1")
        {
            plusFromItem = 20;
        }
        if (itemID == "2")
        {
            plusFromItem = 30;
        }
        accelNumBase += plusFromItem;

        int mod = 0;

        // The interval is the food's base value shortened by accelNumBase percent, truncated;
        // accelNumBase must stay below 100 or the divisor reaches zero. An unknown food ID leaves
        // the count at zero.
        switch (int.Parse(GetUserApi._httpCatchData.result.user.food_id))
        {
            // 30分に1回
            case 1:
                // Example with food 2, humidifier 3 and bed 4 (15 percent): 60 - 9 = 51, so 130
                // elapsed gives 2 spawns and a remainder of 28.
                createNum = progressTime / (30 - (int)(30 * (accelNumBase / 100)));
                mod = progressTime % (30 - (int)(30 * (accelNumBase / 100)));
                break;
            // 60分に1回
            case 2:
                createNum = progressTime / (60 - (int)(60 * (accelNumBase / 100)));
                mod = progressTime % (60 - (int)(60 * (accelNumBase / 100)));
                break;
            // 120分に1回
            case 3:
                createNum = progressTime / (120 - (int)(120 * (accelNumBase / 100)));
                mod = progressTime % (120 - (int)(120 * (accelNumBase / 100)));
                break;
            // 240分に1回
            case 4:
                createNum = progressTime / (240 - (int)(240 * (accelNumBase / 100)));
                mod = progressTime % (240 - (int)(240 * (accelNumBase / 100)));
                break;
            // 300分に1回
            case 5:
                createNum = progressTime / (300 - (int)(300 * (accelNumBase / 100)));
                mod = progressTime % (300 - (int)(300 * (accelNumBase / 100)));
                break;

        }

        // Even if the slot writes fail because all 30 slots are full, the base time still advances
        // below.
        if (createNum > 0)
        {
            // Preは進めない
            if (check_only)
            {
                return true;
            }

            // ここは経過時間足さないとだめよ
            var prefs_time = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_CHECK_TIME, string.Empty);
            long nextCreateTime = 0;

            if (prefs_time != string.Empty)
            {
                // Moves the base timestamp forward by the seconds used for spawns. _progressTime
                // then keeps only the unused remainder, so the stored time plus the counter still
                // equals now.
                nextCreateTime = long.Parse(prefs_time) + (long)_progressTime - mod;
            }
            else
            {
                // Without a base time nothing is spawned; the server time becomes the base and the
                // count is dropped.
                PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, GetUserApi._httpCatchData.result.current_timestamp);
                return false;
            }

            PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, nextCreateTime.ToString());
            _progressTime = mod;
            var shoot = SetCharaData(createNum);

            return shoot;
        }

        return false;
    }

    /// <summary>
    /// For each requested spawn, fills the lowest empty slot with a rolled kind and a random free
    /// cell; returns true if at least one slot was written.
    /// </summary>
    private bool SetCharaData(int create_num)
    {
        bool isCreate = false;

        for (int i = 0; i < create_num; i++)
        {
            for (int j = 0; j < 30; j++)
            {
                // A kind is rolled for every probed slot, but only the roll made at the first
                // empty slot is stored.
                int rareChara = CreateRareCheck();

                // ここはデータ書き込まなきゃね
                if (!PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_NUMBER + j))
                {
                    isCreate = true;
                    PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_NUMBER + j, rareChara.ToString());

                    List<int> createList = new List<int>();
                    for (int k = 0; k < 30; k++)
                    {
                        createList.Add(k);
                    }

                    // Cells already claimed by any slot's position key are removed, so a new
                    // character lands on a cell no other character uses when one is left.
                    for (int k = 0; k < 30; k++)
                    {
                        if (PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_POSITION + k))
                        {
                            string check = PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_POSITION + k, "-1");
                            if (check != "-1")
                            {
                                createList.Remove(int.Parse(check));
                            }
                        }
                    }

                    if (createList.Count > 0)
                    {
                        string free = createList[UnityEngine.Random.Range(0, createList.Count)].ToString();
                        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_POSITION + j, free);
                    }
                    else
                    {
                        // With all 30 cells taken the character shares cell 0.
                        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_POSITION + j, "0");
                    }

                    // One slot per spawn; once all 30 kind keys exist, further spawns write
                    // nothing.
                    break;
                }
            }
        }

        return isCreate;
    }

    /// <summary>
    /// Marks characters as withered when the player stayed away longer than the protection time
    /// allowed by heater, bed and items.
    /// </summary>
    private void CheckWither()
    {
        long nowTime = long.Parse(GetUserApi._httpCatchData.result.current_timestamp);

        // With no saved last access, the server's last access time is used, so the gap is measured
        // from the server's record.
        var prefs_last_time = PlayerPrefs.GetString(PlayerPrefsConstants.LAST_ACCESS_TIME, string.Empty);
        if (prefs_last_time == string.Empty)
        {
            prefs_last_time = GetUserApi._httpCatchData.result.user.lastaccess_timestamp;
        }

        long lastTime = long.Parse(prefs_last_time);
        var diffTime = nowTime - lastTime;
        // The stored value is the server's last access time, not the current time, and the next
        // check measures from it.
        PlayerPrefs.SetString(PlayerPrefsConstants.LAST_ACCESS_TIME, GetUserApi._httpCatchData.result.user.lastaccess_timestamp);

        // 通常は2時間耐える
        long maxTime = 7200; 

        // ヒーター
        foreach (var heater in GetUserApi._httpCatchData.result.heater)
        {
            // Heater protection replaces the 7200-second default rather than adding to it; if
            // several heaters are in use, the last match in the list wins.
            if (heater.is_use == "1" && heater.heater_id == "2")
            {
                maxTime = 9000;
            }
            if (heater.is_use == "1" && heater.heater_id == "3")
            {
                maxTime = 10200;
            }
            if (heater.is_use == "1" && heater.heater_id == "4")
            {
                maxTime = 12600;
            }
        }

        // ベッドアイテム
        foreach (var bed in GetUserApi._httpCatchData.result.bed)
        {
            // Bed 2 adds half an hour of protection and bed 3 removes half an hour.
            if (bed.is_use == "1" && bed.bed_id == "2")
            {
                maxTime += 1800;
            }
            if (bed.is_use == "1" && bed.bed_id == "3")
            {
                maxTime -= 1800;
            }
        }

        // 持ってるアイテム
        long itemLimit = 0;
        string itemID = "0";
        // As in SetCharaPrefs, only the item with the latest start timestamp is considered.
        foreach (var item in GetUserApi._httpCatchData.result.item)
        {
            if (itemLimit < long.Parse(item.start_timestamp))
            {
                itemLimit = long.Parse(item.start_timestamp);
                itemID = item.item_id;
            }
        }

        // 無敵薬
        if (itemID == "3")
        {
            itemLimit = 43200;
        }
        // プレミアムジュース
        if (itemID == "4")
        {
            itemLimit = 86400;
        }

        // Any other newest item allows no more time; itemLimit then still holds its timestamp.
        maxTime += (itemID == "3" || itemID == "4") ? itemLimit : 0;

        var prefsProgress = 0;
        var chara = 0;
        // Every full 600 seconds beyond protection withers one character: gap 9000 with protection
        // 7200 leaves 1800, so three characters wither.
        var progress = diffTime - maxTime;
        if (progress > 0)
        {
            prefsProgress = (int)progress;
            // ジョンレノを枯れさす（10分に1回）
            chara = prefsProgress / 600; 
        }
        else
        {
            return;
        }

        // 人数分枯れさせます
        for (int i = 0; i < chara; i++)
        {
            // Each pass sets the first slot whose kind is not "2" to "2"; slots already at "2" are
            // skipped, so once every slot is "2" the remaining passes change nothing.
            for (int j = 0; j < 30; j++)
            {
                if (PlayerPrefs.HasKey(PlayerPrefsConstants.CHARA_NUMBER + j))
                {
                    if (PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_NUMBER + j) != "2")
                    {
                        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_NUMBER + j, "2");
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rolls a character kind: a float roll against cumulative thresholds widened by luck from bed,
    /// light and food, after which the lowest equipment grade pulls rare kinds back to kind 1.
    /// </summary>
    private int CreateRareCheck()
    {
        // ここを調整
        int addChara = 1;

        // 0～100
        float randChara = UnityEngine.Random.Range(1f, 100.1f);

        // Bed 3 or 4, light 2 to 4 and food 1 or 2 each add luck; the total lowers the common band
        // and widens each rare band by a ninth of it.
        float lucky = 0;

        foreach (var bed in GetUserApi._httpCatchData.result.bed)
        {
            if (bed.is_use == "1" && bed.bed_id == "3")
            {
                lucky += 4;
            }
            if (bed.is_use == "1" && bed.bed_id == "4")
            {
                lucky += 2;
            }
        }

        foreach (var light in GetUserApi._httpCatchData.result.light)
        {
            if (light.is_use == "1" && light.light_id == "2")
            {
                lucky += 2;
            }
            if (light.is_use == "1" && light.light_id == "3")
            {
                lucky += 4;
            }
            if (light.is_use == "1" && light.light_id == "4")
            {
                lucky += 6;
            }
        }

        if (GetUserApi._httpCatchData.result.user.food_id == "1")
        {
            lucky += 5;
        }
        if (GetUserApi._httpCatchData.result.user.food_id == "2")
        {
            lucky += 3;
        }

        float luckAction = 0;

        if (lucky > 0)
        {
            luckAction = lucky / 9;
        }

        // With no luck the band edges are 88.5, 92.5, 95.5, 97.5, 98.5, 99, 99.4, 99.7 and 99.9; a
        // roll above 99.9 gives kind 20.
        var offset7  = 88.5f - lucky;

        var offset6  = 4f   + luckAction + offset7;
        var offset5  = 3f   + luckAction + offset6;
        var offset4  = 2f   + luckAction + offset5;
        var offset3  = 1f   + luckAction + offset4;
        var offset2  = 0.5f + luckAction + offset3;
        var offset1R = 0.4f + luckAction + offset2;
        var offset1E = 0.3f + luckAction + offset1R;
        var offset1D = 0.2f + luckAction + offset1E;
        var offset1C = 0.1f + luckAction + offset1D;
        var offset1B = 0.1f + luckAction + offset1C;
        // offset1Aは20のみ・・

        var grade = GradeCheck();

        // The kind-1 band ends at offset7 minus luck, so with luck 9 a roll between 70.5 and 79.5
        // matches no branch and keeps the default kind 1.
        if (randChara <= offset7 - lucky)
        {
            addChara = 1;
        }
        else if (offset7 < randChara && randChara <= offset6)
        {
            // Integer Random.Range excludes its upper bound, so this gives 3 to 5, the next band 6
            // to 9 and the one after 11 to 15.
            addChara = UnityEngine.Random.Range(3, 6);
        }
        else if (offset6 < randChara && randChara <= offset5)
        {
            addChara = UnityEngine.Random.Range(6, 10);
        }
        else if (offset5 < randChara && randChara <= offset4)
        {
            addChara = UnityEngine.Random.Range(11, 16);
        }
        else if (offset4 < randChara && randChara <= offset3)
        {
            addChara = 16;
        }
        else if (offset3 < randChara && randChara <= offset2)
        {
            addChara = 17;
        }
        else if (offset2 < randChara && randChara <= offset1R)
        {
            addChara = 18;
        }
        else if (offset1R < randChara && randChara <= offset1E)
        {
            addChara = 19;
        }
        else if (offset1E < randChara && randChara <= offset1D)
        {
            // This band returns kind 10, which no range band above produces.
            addChara = 10;
        }
        else if (randChara > offset1D) // 残りは20
        {
            addChara = 20;
        }

        // Grade gates: kinds 6–10 need grade 2 or higher, kinds 11–15 need 3 or higher, kinds
        // 16–20 need 4 or higher, otherwise the result becomes kind 1; kinds 3–5 are never
        // changed.
        switch (addChara)
        {
            case 6:
                {
                    if (grade == 1)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 7:
                {
                    if (grade == 1)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 8:
                {
                    if (grade == 1)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 9:
                {
                    if (grade == 1)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 10:
                {
                    if (grade == 1)
                    {
                        addChara = 1;
                    }
                    break;
                }

            case 11:
                {
                    if (grade <= 2)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 12:
                {
                    if (grade <= 2)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 13:
                {
                    if (grade <= 2)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 14:
                {
                    if (grade <= 2)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 15:
                {
                    if (grade <= 2)
                    {
                        addChara = 1;
                    }
                    break;
                }

            case 16:
                {
                    if (grade <= 3)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 17:
                {
                    if (grade <= 3)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 18:
                {
                    if (grade <= 3)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 19:
                {
                    if (grade <= 3)
                    {
                        addChara = 1;
                    }
                    break;
                }
            case 20:
                {
                    if (grade <= 3)
                    {
                        addChara = 1;
                    }
                    break;
                }
        }

        return addChara;
    }

    /// <summary>
    /// Returns the lowest ID among all in-use beds, humidifiers, heaters and lights; with nothing
    /// in use it returns 100, which passes every grade gate.
    /// </summary>
    public int GradeCheck()
    {
        // 登録されているもののうち最も低い
        List<int> val = new List<int>();
        foreach (var bed in GetUserApi._httpCatchData.result.bed)
        {
            if (bed.is_use == "1")
            {
                val.Add(int.Parse(bed.bed_id));
            }
        }
        foreach (var hum in GetUserApi._httpCatchData.result.humidifier)
        {
            if (hum.is_use == "1")
            {
                val.Add(int.Parse(hum.humidifier_id));
            }
        }
        foreach (var heater in GetUserApi._httpCatchData.result.heater)
        {
            if (heater.is_use == "1")
            {
                val.Add(int.Parse(heater.heater_id));
            }
        }
        foreach (var light in GetUserApi._httpCatchData.result.light)
        {
            if (light.is_use == "1")
            {
                val.Add(int.Parse(light.light_id));
            }
        }

        // 低い値見やすよ
        int startVal = 100;
        
        // For example bed 3 and light 1 in use give grade 1.
        foreach (var v in val)
        {
            if (v <= startVal)
            {
                startVal = v;
            }
        }

        return startVal;
    }

    /// <summary>
    /// Records a catch for later sending, adds the character's point value from the constants table
    /// to the shown total, and by default removes the object.
    /// </summary>
    public void GetPoint(GameObject chara, string id, string prefs_index, bool delete_order = true)
    {
        // ここで引数貰って、シーンの方に登録して保存
        chara.GetComponent<RawImage>().enabled = false;
        CharaData data = new CharaData();
        data._getID = id;
        data._prefsIndex = prefs_index;
        _GetCharaIDList.Add(data);
        // Character IDs are 1-based into the constants list; the shown text is the running total,
        // which later checks and subtractions also read.
        var point = int.Parse(_pointText.text) + int.Parse(ConstantsApi._httpCatchData.result.character[int.Parse(id) - 1].point);
        _pointText.text = point.ToString();

        // With delete_order false the object stays in _charaList with its image hidden until the
        // next rebuild.
        if (delete_order)
        {
            _charaList.Remove(chara);
            Destroy(chara);
        }
    }

    /// <summary>
    /// Sets the confirm panel to the chosen food and plays the open animation.
    /// </summary>
    public void FoodButton(string id)
    {
        _foodDescriptionObjectPopup.GetComponent<FoodConfirmPanel>().Init(id);
        OpenUseConfirmPopup();
    }

    /// <summary>
    /// Closes the confirm popup, then plays the video if one is loaded or shows a load-failed
    /// message.
    /// </summary>
    public void MovieRewardButton()
    {
        CloseUseConfirmPopup();
        if (_rewardBasedVideo.IsLoaded())
        {
            // Set before Show so the pause and resume around the video do not trigger a full
            // reload.
            _rewardMovieAfter = true;
            _rewardBasedVideo.Show();
        }
        else
        {
            SingletonMonoBehaviour<CommonPopupManager>.Instance.Open("動画の読み込みに失敗しました");
        }
    }

   /// <summary>
   /// Shared video ad reference, reassigned by every CreateNewRequest call.
   /// </summary>
   private GoogleMobileAds.Api.RewardBasedVideoAd _rewardBasedVideo;
   private string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

   private System.DateTime dtUnixEpoch = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
 
    /// <summary>
    /// Live character objects in the scene; after each rebuild ordered by descending y.
    /// </summary>
    private List<GameObject>     _charaList       = new List<GameObject>();
    /// <summary>
    /// Catches not yet confirmed by the server; their prefs slots stay until ClearCharaObject runs.
    /// </summary>
    private List<CharaData>      _GetCharaIDList  = new List<CharaData>();

    /// <summary>
    /// One pending catch: the character kind ID sent to the server and the prefs slot index to
    /// delete after success.
    /// </summary>
    public class CharaData
    {
        public string _getID;
        public string _prefsIndex;
    }

    [SerializeField] private GameObject      _charaPrefab;
    [SerializeField] private Transform       _charaTransformParent;

    [SerializeField] private GameObject      _pointPanel;
    [SerializeField] private Text            _pointText;

    [SerializeField] private GameObject      _foodDescriptionObjectPopup;
    [SerializeField] private GameObject      _foodDescriptionPopup;

    [SerializeField] private GameObject      _meterObject;
    [SerializeField] private GameObject      _meterColorRate;
    [SerializeField] private GameObject      _meterChara;

    [SerializeField] private RawImage        _heater;
    [SerializeField] private RawImage        _bed;
    [SerializeField] private RawImage        _light;
    [SerializeField] private RawImage        _humidifier;

    [SerializeField] private List<Texture>   _heaterTexture;
    [SerializeField] private List<Texture>   _bedTexture;
    [SerializeField] private List<Texture>   _lightTexture;
    [SerializeField] private List<Texture>   _humidifierTexture;

    [SerializeField] private List<GameObject> _foodPanelList;

    [SerializeField] private GameObject      _offerwallConfirm;
    
    [SerializeField] private GameObject      _tutorialConfirm;
    [SerializeField] private GameObject      _tutorialScrollObject;


    /// <summary>
    /// Seconds since the saved CHARA_CHECK_TIME base; SetCharaPrefs reduces it to the unused
    /// remainder after spawning.
    /// </summary>
    private float _progressTime;

    /// <summary>
    /// The reward is only flagged here; Update picks it up on the next frame and runs the food
    /// request coroutine.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
   {
        _rewardFlag = true;
        CreateNewRequest();
   }

    /// <summary>
    /// Loads the first ad and subscribes all four handlers; each handler loads a new ad so one is
    /// ready for the next press.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        CreateNewRequest();

        _rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        _rewardBasedVideo.OnAdClosed   += this.HandleRewardBasedVideoClosed;

        _rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        _rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {   
        CreateNewRequest();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        CreateNewRequest();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        CreateNewRequest();
    }


    /// <summary>
    /// Takes the shared rewarded-video instance and starts loading an ad with a default request.
    /// </summary>
    private void CreateNewRequest()
    {
        _rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();

        _rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Grants the video reward: uses food "1" on the server, reloads user data, recolors panels,
    /// restarts the spawn clock from server time and shows the reward message.
    /// </summary>
    private IEnumerator RewardTheread()
    {
        bool loadFinish = true;

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new Http.UseFoodApi("1", "0");
        while (!UseFoodApi._success)
        {
            yield return (UseFoodApi._success == loadFinish);
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);


        // Update is paused during the reload so it does not read food timestamps while they are
        // being replaced.
        _nowInitializeLoad = true;
        // ロード
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new Http.GetUserApi();

        while (!GetUserApi._success)
        {
            yield return (GetUserApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        _nowInitializeLoad = false;

        foreach (var foodPanel in _foodPanelList)
        {
            if (foodPanel.GetComponent<FoodPanel>().GetID() == GetUserApi._httpCatchData.result.user.food_id)
            {
                if (long.Parse(GetUserApi._httpCatchData.result.current_timestamp) < long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp))
                {
                    foodPanel.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    foodPanel.GetComponent<Image>().color = Color.gray;
                }
            }
            else
            {
                foodPanel.GetComponent<Image>().color = Color.gray;
            }
        }

        DateTime dtUnixEpoch = new DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);

        // プレゼントが返るので、ここがストップだ
        long now_time = long.Parse(GetUserApi._httpCatchData.result.current_timestamp);

        // The new food starts a fresh base time; the zeroed clock keeps old elapsed time from
        // producing spawns under the new food.
        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, now_time.ToString());
        _progressTime = 0;
        RoomMainSceneManager.Instance.MeterInit();

        SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.REWARD_ITEMGET);
    }

    /// <summary>
    /// Shows the popup root and scales the panel's height from 0 to 1 over 0.2 seconds.
    /// </summary>
    public void OpenUseConfirmPopup()
    {
        _foodDescriptionObjectPopup.SetActive(true);
        _foodDescriptionPopup.GetComponent<TweenScale>().from = new Vector3(1, 0, 1);
        _foodDescriptionPopup.GetComponent<TweenScale>().to = new Vector3(1, 1, 1);
        _foodDescriptionPopup.GetComponent<TweenScale>().duration = 0.2f;
        _foodDescriptionPopup.GetComponent<TweenScale>().delay = 0;
        _foodDescriptionPopup.GetComponent<TweenScale>().enabled = true;
        _foodDescriptionPopup.GetComponent<TweenScale>().ResetToBeginning();
        _foodDescriptionPopup.GetComponent<TweenScale>().Play(true);
    }

    /// <summary>
    /// Old finish listeners are removed first so the close callback is attached only once per
    /// close.
    /// </summary>
    public void CloseUseConfirmPopup()
    {
        _foodDescriptionPopup.GetComponent<TweenScale>().onFinished.RemoveAllListeners();

        _foodDescriptionPopup.GetComponent<TweenScale>().from = new Vector3(1, 1, 1);
        _foodDescriptionPopup.GetComponent<TweenScale>().to = new Vector3(1, 0, 1);
        _foodDescriptionPopup.GetComponent<TweenScale>().duration = 0.2f;
        _foodDescriptionPopup.GetComponent<TweenScale>().delay = 0;
        _foodDescriptionPopup.GetComponent<TweenScale>().enabled = true;
        _foodDescriptionPopup.GetComponent<TweenScale>().onFinished.AddListener(CloseUseConfirmPopupCallBack);
        _foodDescriptionPopup.GetComponent<TweenScale>().ResetToBeginning();
        _foodDescriptionPopup.GetComponent<TweenScale>().Play(true);
    }

    /// <summary>
    /// Runs when the close animation ends: removes its own listener and hides the popup root.
    /// </summary>
    private void CloseUseConfirmPopupCallBack()
    {
        _foodDescriptionPopup.GetComponent<TweenScale>().onFinished.RemoveAllListeners();
        _foodDescriptionObjectPopup.SetActive(false);
    }

    /// <summary>
    /// Sends pending catches before spending points, so the server has the points those catches
    /// earned.
    /// </summary>
    public void FoodConnectAPI(string id)
    {
        // 回収できるはずのキャラがリストに入っているとき
        if (_GetCharaIDList.Count > 0)
        {
            StartCoroutine(CheckGetChara(id));
        }
        else
        {
            StartCoroutine(UseFoodConnectThread(id));
        }
    }

    /// <summary>
    /// Catch-and-clear sequence that then continues into the food purchase for the given ID.
    /// </summary>
    private IEnumerator CheckGetChara(string id)
    {
        bool loadFinish = true;

        List<CharaData> charaList = SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetCharaIDList();
        List<string> dataList = new List<string>();

        foreach (var data in charaList)
        {
            dataList.Add(data._getID);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new Http.CatchCharacterApi(dataList);
        while (!CatchCharacterApi._success)
        {
            yield return (CatchCharacterApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        SingletonMonoBehaviour<RoomMainSceneManager>.Instance.ClearCharaObject();
        StartCoroutine(UseFoodConnectThread(id));
    }

    /// <summary>
    /// Buys food: checks points, calls UseFoodApi, reloads user data, recolors panels, subtracts
    /// the cost locally and restarts the spawn clock.
    /// </summary>
    public IEnumerator UseFoodConnectThread(string _useID)
    {
        bool loadFinish = true;

        // This check uses the on-screen total, which includes the points collected in this visit;
        // FoodConnectAPI has sent those catches to the server first.
        if (int.Parse(_pointText.text) < int.Parse(ConstantsApi._httpCatchData.result.food[int.Parse(_useID) - 1].point))
        {
            SingletonMonoBehaviour<CommonPopupManager>.Instance.Open(MessageConstants.JP_SHORTAGE);
            SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
            yield break;
        }
        // コールAPI
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new UseFoodApi(_useID, string.Empty);
        while (!UseFoodApi._success)
        {
            yield return (UseFoodApi._success == loadFinish);
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);

        _nowInitializeLoad = true;
        // ロード
        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(true);
        new Http.GetUserApi();

        while (!GetUserApi._success)
        {
            yield return (GetUserApi._success == loadFinish);
        }

        SingletonMonoBehaviour<LoadingManager>.Instance.SetActive(false);
        _nowInitializeLoad = false;

        foreach (var foodPanel in _foodPanelList)
        {
            if (foodPanel.GetComponent<FoodPanel>().GetID() == GetUserApi._httpCatchData.result.user.food_id)
            {
                if (long.Parse(GetUserApi._httpCatchData.result.current_timestamp) < long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp))
                {
                    if (long.Parse(GetUserApi._httpCatchData.result.current_timestamp) < long.Parse(GetUserApi._httpCatchData.result.user.food_end_timestamp))
                    {
                        foodPanel.GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        foodPanel.GetComponent<Image>().color = Color.gray;
                    }
                }
                else
                {
                    foodPanel.GetComponent<Image>().color = Color.gray;
                }
            }
            else
            {
                foodPanel.GetComponent<Image>().color = Color.gray;
            }
        }

        // The cost is subtracted from the shown total locally, so the text may differ from the
        // reloaded server point value until the next Init.
        var point = int.Parse(_pointText.text) - int.Parse(ConstantsApi._httpCatchData.result.food[int.Parse(_useID) - 1].point);
        _pointText.text = point.ToString();

        DateTime dtUnixEpoch = new DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);

        // プレゼントが返るので、ここがストップだ
        long now_time = long.Parse(GetUserApi._httpCatchData.result.current_timestamp);

        // As in RewardTheread, the new food's time is measured from the server's current timestamp
        // with a zeroed clock.
        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, now_time.ToString());
        _progressTime = 0;
        RoomMainSceneManager.Instance.MeterInit();
    }

    /// <summary>
    /// Calls GetFinishFlag on the CharaObject of every live character.
    /// </summary>
    public void GetCharaInstantly()
    {
        foreach (var chara in _charaList)
        {
            chara.GetComponent<CharaObject>().GetFinishFlag();
        }
    }
}
