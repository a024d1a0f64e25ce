/*
 * Gives ScriptableObject subclasses one shared instance. On first read with nothing cached, the
 * getter loads a Resources asset named "_Asset" plus the type name and caches it in the static
 * field.
 */
using UnityEngine;

/// <summary>
/// スクリプタブルオブジェクト用汎用シングルトン
/// </summary>
/// <typeparam name="T">型パラメータ</typeparam>
public abstract class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
{
	/// <summary>
	/// A static field in a generic class exists once per closed type, so each T keeps its own
	/// instance.
	/// </summary>
	protected static T instance;

	public static T Instance
	{
		set
		{
			if (instance == null)
			{
				System.Type t = typeof(T);

				instance = Resources.Load(t.Name, t) as T;
			}

			instance = value;
		}

		get {
			if (instance == null)
			{
				System.Type t = typeof(T);

				// The asset must sit under a Resources folder with this exact name, or the cast
				// gives null and each later read retries the load.
				instance = Resources.Load("_Asset" + t.Name, t) as T;
			}

			return instance;
		}
	}
}
