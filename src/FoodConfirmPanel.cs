/*
 * Fills a confirmation popup for one food and forwards the player's answer to
 * RoomMainSceneManager. Init keeps the id and shows either the special layout for id "1" or the
 * normal layout with a price line. The yes button closes the popup and then sends that id to
 * FoodConnectAPI, while the no button only closes it.
 */
using UnityEngine.UI;

public class FoodConfirmPanel : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// ピッカー残り時間.
	/// </summary>
	[UnityEngine.SerializeField] UnityEngine.UI.Text _timeLimitText;

	[UnityEngine.SerializeField] UnityEngine.UI.Text _intervalText;

	/// <summary>
	/// 必要ポイント表示テキスト.
	/// </summary>
	[UnityEngine.SerializeField] UnityEngine.UI.Text _priceText;


	/// <summary>
	/// 通常表示.
	/// </summary>
	[UnityEngine.SerializeField] UnityEngine.GameObject _normalObject;

	/// <summary>
	/// 特殊表示.
	/// </summary>
	[UnityEngine.SerializeField] UnityEngine.GameObject _specialObject;

	/// <summary>
	/// 食べ物のIDを入れておく.
	/// </summary>
	string _useID = string.Empty;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(string id)
	{
		_useID = id;
		if (id == "1")
		{
			_normalObject.SetActive(false);
			_specialObject.SetActive(true);
		}
		else
		{
			_normalObject.SetActive(true);
			_specialObject.SetActive(false);
			// The price comes from the cached food list, and if no entry's id equals id, the price
			// text keeps whatever it showed before.
			foreach (Http.ConstDataEntity.Food food in Http.ConstantsApi._httpCatchData.result.food)
			{
				if (id == food.id)
				{
					string foodText = string.Empty;
					// Ids with no case here leave the name prefix empty, so only the point count
					// and the MessageConstants.NEED_JP text are shown, and int.Parse throws if a
					// matching id is not numeric.
					switch (int.Parse(id))
					{
					case 1:
						foodText = "パフェは\n";
						break;

					case 2:
						foodText = "ロールケーキは\n";
						break;

					case 3:
						foodText = "カップケーキは\n";
						break;

					case 4:
						foodText = "ショートケーキは\n";
						break;

					case 5:
						foodText = "ドーナツは\n";
						break;
					}
					//ポイントを表示.
					_priceText.text = foodText + food.point + MessageConstants.NEED_JP;
					//見つけ時点で処理を抜ける.
					break;
				}
			}
		}
	}

	/// <summary>
	/// OKボタン用の処理.
	/// </summary>
	public void FoodYesButton()
	{
		//ポップアップを消す.
		SingletonMonoBehaviour<RoomMainSceneManager>.Instance.CloseUseConfirmPopup();
		//処理を渡す.
		SingletonMonoBehaviour<RoomMainSceneManager>.Instance.FoodConnectAPI(_useID);
	}

	/// <summary>
	/// Noボタン用の処理.
	/// </summary>
	public void FoodNoButton()
	{
		//ポップアップを消す.
		SingletonMonoBehaviour<RoomMainSceneManager>.Instance.CloseUseConfirmPopup();
	}
}
