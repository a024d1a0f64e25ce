/*
 * Gives each subclass T one shared instance: Instance looks up a T component on objects tagged
 * GameController, then GameManager, when none is stored, and CheckInstance in Awake keeps the
 * first copy and destroys the component on later ones.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : SingletonMonoBehaviour<T>
{
    protected static readonly string[] findTags = { "GameController", "GameManager" };

    protected static T instance;
    public static T Instance
    {
        get {
            // Unity's null check also counts a destroyed instance as null, so the search reruns
            // after it is destroyed.
            if(instance == null) {
                var type = typeof(T);
                foreach (var tag in findTags) {
                    var objects = GameObject.FindGameObjectsWithTag(tag);
                    for (var i = 0; i < objects.Length; i++) {
                        instance = (T)objects[i].GetComponent(type);
                        if (instance != null) {
                            return instance;
                        }
                    }
                }
                Debug.LogWarning(string.Format("{0} is not found", type.Name));
            }
            return instance;
        }
    }
    protected virtual void Awake()
    {
        CheckInstance();
    }

    protected bool CheckInstance()
    {
        if (instance == null) {
            instance = (T)this;
            return true;
        }else if(Instance == this) {
            return true;
        }
        // Destroy(this) removes only this component; the GameObject and its other components
        // remain.
        Destroy(this);
        return false;
    }
}
