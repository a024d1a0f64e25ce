/*
 * Drives one character on screen through chains of scale and position tweens and reports its
 * pickup to RoomMainSceneManager. Start plays an entry stretch, whose finish callback plays a
 * settle, whose callback starts an endless ping-pong bob. A pointer entering the object marks it
 * as taken, plays one of three sounds and starts a second chain: stretch, hop up, slide to an
 * upper-left area, then drop to a lower-left area, where CharaMoveCallBack reports the point.
 * GetFinishFlag can report earlier, and _getFinish keeps GetPoint to one call per Init.
 */
using UnityEngine.EventSystems;

public class CharaObject : UnityEngine.MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
	//取得対象かどうか.
	bool _getThisObject = false;

	//移動終了かどうか.
	bool _getFinish = false;

	//各キャラの番号.
	string _id = "0";

	//取得個数格納.
	string _prefsIndex = string.Empty;

	//位置情報.
	int _positionIndex = 0;

	/// <summary>
	/// Returns the prefs_index string stored by Init, which is empty until Init has run.
	/// </summary>
	public string GetPrefsIndex()
	{
		return _prefsIndex;
	}

	public int GetPositionIndex()
	{
		return _positionIndex;
	}

	void Start()
	{
		//アニメーションを登録.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.Once;
		// Only the y scale changes across these steps while x and z stay at 1, so the character
		// stretches vertically from 0.2 to 1.2 over 0.7 seconds before settling.
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.0f, 0.2f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 1.2f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 0.7f;
		GetComponent<uTools.TweenScale>().delay = 0.0f;
		GetComponent<uTools.TweenScale>().enabled = true;
		// Each step of a chain removes all onFinished listeners before adding its own, so a
		// finished tween fires only the next step rather than every callback added so far.
		GetComponent<uTools.TweenScale>().onFinished.AddListener(StartAnimationCallBack);
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);
	}

	/// <summary>
	/// アニメーション終了コールバック.
	/// </summary>
	void StartAnimationCallBack()
	{
		//リスナー削除.
		GetComponent<uTools.TweenScale>().onFinished.RemoveAllListeners();

		//アニメーションを登録.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.Once;
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.0f, 1.2f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 0.5f;
		GetComponent<uTools.TweenScale>().delay = 0.0f;
		GetComponent<uTools.TweenScale>().enabled = true;
		GetComponent<uTools.TweenScale>().onFinished.AddListener(NormalLoopCallBack);
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);
	}

	/// <summary>
	/// アニメーション終了コールバック.
	/// </summary>
	void NormalLoopCallBack()
	{
		//リスナー削除.
		GetComponent<uTools.TweenScale>().onFinished.RemoveAllListeners();

		//アニメーションを登録.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.PingPong;
		// Y swings between 1.0 and 0.8 repeatedly, and no finish listener is added, so this bob
		// runs until another tween setup replaces it.
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 0.8f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 1.0f;
		// Each character gets its own delay between 0.1 and 0.3 seconds, so characters started
		// together do not bob in step.
		GetComponent<uTools.TweenScale>().delay = UnityEngine.Random.Range(0.1f, 0.3f);
		GetComponent<uTools.TweenScale>().enabled = true;
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(string number, string prefs_index, int position_index)
	{
		// Init also clears both flags, so a reused object can be taken and awarded again.
		_id = number;
		_prefsIndex = prefs_index;
		_positionIndex = position_index;
		_getThisObject = false;
		_getFinish = false;
	}

	/// <summary>
	/// ポインタが乗った時.
	/// </summary>
	public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		//既に取得対象だった場合処理しない.
		if (_getThisObject)
		{
			return;
		}
		// Set before any tween starts, so repeated pointer entries during the flight do nothing,
		// and GetFinishFlag can tell that the object has been taken.
		_getThisObject = true;

		//一旦サイズを等倍に戻す.
		transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);

		//サイズをアニメーションで変化.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.Once;
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.0f, 0.8f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 1.5f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 0.8f;
		GetComponent<uTools.TweenScale>().delay = 0.0f;
		GetComponent<uTools.TweenScale>().enabled = true;
		// When this stretch ends, MoveUpTo starts the position chain.
		GetComponent<uTools.TweenScale>().onFinished.AddListener(MoveUpTo);
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);

		// The sound is picked by index into the AudioSource components on this object: id "20"
		// uses the third, "10" the second and every other id the first, so the object needs three
		// sources for id "20".
		var audios = GetComponents<UnityEngine.AudioSource>();
		//近いSEを再生.
		if (_id == "20")
		{
			audios[2].Play();
		}
		else if (_id == "10")
		{
			audios[1].Play();
		}
		else
		{
			audios[0].Play();
		}
	}

	/// <summary>
	/// 上に少し移動する.
	/// </summary>
	void MoveUpTo()
	{
		//リスナー削除.
		GetComponent<uTools.TweenScale>().onFinished.RemoveAllListeners();

		//アニメーションを登録.
		GetComponent<uTools.TweenPosition>().from = gameObject.transform.localPosition;
		// The hop is relative: it rises 200 units from wherever the object stands and takes 0.2
		// seconds, while the scale tween below squashes it from 1.5 wide to 0.7 tall.
		GetComponent<uTools.TweenPosition>().to = gameObject.transform.localPosition + new UnityEngine.Vector3(0.0f, 200.0f, 0.0f);
		GetComponent<uTools.TweenPosition>().duration = 0.2f;
		GetComponent<uTools.TweenPosition>().delay = 0.0f;
		GetComponent<uTools.TweenPosition>().enabled = true;
		GetComponent<uTools.TweenPosition>().onFinished.AddListener(MoveToSlide);
		GetComponent<uTools.TweenPosition>().ResetToBeginning();
		GetComponent<uTools.TweenPosition>().Play(true);

		transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		//サイズをアニメーションで変化.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.Once;
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.5f, 1.0f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 0.7f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 0.4f;
		GetComponent<uTools.TweenScale>().delay = 0.0f;
		GetComponent<uTools.TweenScale>().enabled = true;
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);
	}

	/// <summary>
	/// スライド待機.
	/// </summary>
	void MoveToSlide()
	{
		transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		//サイズをアニメーションで変化.
		GetComponent<uTools.TweenScale>().style = uTools.Tweener.Style.Once;
		GetComponent<uTools.TweenScale>().from = new UnityEngine.Vector3(1.5f, 1.5f, 1.0f);
		GetComponent<uTools.TweenScale>().to = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		GetComponent<uTools.TweenScale>().duration = 0.3f;
		GetComponent<uTools.TweenScale>().delay = 0.0f;
		GetComponent<uTools.TweenScale>().enabled = true;
		GetComponent<uTools.TweenScale>().ResetToBeginning();
		GetComponent<uTools.TweenScale>().Play(true);

		//リスナー削除.
		GetComponent<uTools.TweenPosition>().onFinished.RemoveAllListeners();

		GetComponent<uTools.TweenPosition>().from = gameObject.transform.localPosition;
		// Unity's integer Random.Range excludes its upper bound, so the target x falls in -250 to
		// -151 and y in 150 to 249, in local coordinates.
		GetComponent<uTools.TweenPosition>().to = new UnityEngine.Vector3(-200 + UnityEngine.Random.Range(-50, 50),
			200 + UnityEngine.Random.Range(-50, 50), 0.0f);
		GetComponent<uTools.TweenPosition>().duration = 0.5f;
		GetComponent<uTools.TweenPosition>().delay = 0.1f;
		GetComponent<uTools.TweenPosition>().enabled = true;
		// This tween waits 0.1 seconds and then slides for 0.5 seconds, after which MoveToPoint
		// starts the drop.
		GetComponent<uTools.TweenPosition>().onFinished.AddListener(MoveToPoint);
		GetComponent<uTools.TweenPosition>().ResetToBeginning();
		GetComponent<uTools.TweenPosition>().Play(true);
	}

	/// <summary>
	/// ポイントに向かう.
	/// </summary>
	void MoveToPoint()
	{
		//リスナー削除.
		GetComponent<uTools.TweenPosition>().onFinished.RemoveAllListeners();

		GetComponent<uTools.TweenPosition>().from = gameObject.transform.localPosition;
		// The drop target lands in x -400 to -201 and y -350 to -251, so landing spots spread more
		// widely across than up and down.
		GetComponent<uTools.TweenPosition>().to = new UnityEngine.Vector3(-300 + UnityEngine.Random.Range(-100, 100),
			-300 + UnityEngine.Random.Range(-50, 50), 0.0f);
		GetComponent<uTools.TweenPosition>().duration = 0.5f;
		GetComponent<uTools.TweenPosition>().delay = 0.1f;
		GetComponent<uTools.TweenPosition>().enabled = true;
		GetComponent<uTools.TweenPosition>().onFinished.AddListener(CharaMoveCallBack);
		GetComponent<uTools.TweenPosition>().ResetToBeginning();
		GetComponent<uTools.TweenPosition>().Play(true);
	}

	/// <summary>
	/// キャラの移動コールバック.
	/// </summary>
	void CharaMoveCallBack()
	{
		//リスナー削除.
		GetComponent<uTools.TweenPosition>().onFinished.RemoveAllListeners();
		//ポイントを表示.
		// GetFinishFlag may already have awarded this character while it was in flight.
		if (!_getFinish)
		{
			// This path passes true as the last argument, while GetFinishFlag passes false.
			SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetPoint(this.gameObject, _id, _prefsIndex, true);
		}
		// Set even when GetFinishFlag has already awarded the point, so later calls to
		// GetFinishFlag do nothing.
		_getFinish = true;
	}

	/// <summary>
	/// ポインタが離れた時.
	/// </summary>
	public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
	}

	/// <summary>
	/// 取る.
	/// </summary>
	public void GetFinishFlag()
	{
		//移動が完了していない場合処理を行う.
		if (_getThisObject && !_getFinish)
		{
			// Only an object already taken by the pointer and still in flight is awarded here, and
			// the flag is raised before GetPoint so CharaMoveCallBack skips its own award when the
			// flight ends.
			_getFinish = true;
			//ポイントを表示.
			SingletonMonoBehaviour<RoomMainSceneManager>.Instance.GetPoint(this.gameObject, _id, _prefsIndex, false);
		}
	}
}
