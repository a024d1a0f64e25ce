using UnityEngine.UI;

public class FoodPanel : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// パネルごとの食べ物ID.
	/// </summary>
	[UnityEngine.SerializeField] string _id;

	/// <summary>
	/// パネルごとのIDを渡す.
	/// </summary>
	public string GetID()
	{
		// Food id set in the inspector; it goes to FoodButton and on to the confirm panel's Init.
		return _id;
	}

	/// <summary>
	/// 食べ物のボタン用の処理.
	/// </summary>
	public void FoodButton()
	{
		//確認ポップアップへ
		SingletonMonoBehaviour<RoomMainSceneManager>.Instance.FoodButton(_id);
	}
}
