using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's object of that type, null when the scene has none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                return null;
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this as T;
        Init();
    }

    protected virtual void Init()
    {
    }
}
