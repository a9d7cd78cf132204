/// <summary>
/// Plain (non-scene) singleton: the instance is created on first access and Init runs once.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Stored before Init so that Init may reach Instance.
                _instance = new T();
                (_instance as Singleton<T>).Init();
            }
            return _instance;
        }
    }

    protected virtual void Init()
    {
    }

    /// <summary>
    /// Does nothing; touching Instance through it creates the singleton.
    /// </summary>
    public void Call()
    {
    }
}
