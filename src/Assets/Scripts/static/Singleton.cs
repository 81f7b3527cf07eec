/*
 * Gives T a static Instance found with FindObjectOfType and cached; a destroyed cached object
 * compares equal to null, so it is looked up again.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance; // シーン上のインスタンス

    public static T Instance //プロパティ
    {
        get
        {
            // 破棄されていれば探し直す
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}
