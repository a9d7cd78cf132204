/*
 * Lets the player edit match settings from an Escape-toggled panel and keeps them in sync with
 * GameConfiguration. Each button steps one value, wraps it and clamps the values that depend on
 * it. Save then writes every value to GameConfiguration and raises OnGameConfigurationChangeEvent.
 * The panel also listens for that event and reloads all values from GameConfiguration, so changes
 * made elsewhere reach its texts too.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParametersPanel : MonoBehaviour
{
    // BindField
    public VisibleParameter<int> Souls;
    public Text SoulsText;
    public VisibleParameter<int> Mercs;
    public Text MercsText;
    public VisibleParameter<int> SameMercs;
    public Text SameMercsText;
    public VisibleParameter<float> Time;
    public bool TurnTimer;
    public Text TimeText;

    private CanvasGroup _canvasGroup;
    private bool _displayed = false;

    #region MonoBehaviour

    /// <summary>
    /// Defaults before any configuration arrives: 2 soul shards, team size and repeats at their
    /// constant maxima, and a turn time of 120.
    /// </summary>
    void Awake()
    {
        Souls = new VisibleParameter<int>(SoulsText, 2);
        Mercs = new VisibleParameter<int>(MercsText, Constants.MAX_TEAM_SIZE);
        SameMercs = new VisibleParameter<int>(SameMercsText, Constants.MAX_REPEATED_MERCENARIES);
        // Time is declared as VisibleParameter<float>, so VisibleTimeParameter must derive from
        // it.
        Time = new VisibleTimeParameter(TimeText, 120);

        _canvasGroup = GetComponent<CanvasGroup>();
        Hide();
    }

    void Start()
    {
        // Raised once at start so listeners can read the initial state of the TurnTimer trigger.
        Events.Instance.Raise(new OnTriggerValueChangedEvent { TriggerName = "TurnTimer" });
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);
    }
    #endregion

    #region Delegate

    private void HandleOnGameConfigurationChange(OnGameConfigurationChangeEvent e)
    {
        Mercs.Set(Singleton<GameConfiguration>.Instance.MaxMercenaries);
        SameMercs.Set(Singleton<GameConfiguration>.Instance.SameMercenaries);
        Souls.Set(Singleton<GameConfiguration>.Instance.SoulShards);
        TurnTimer = Singleton<GameConfiguration>.Instance.TurnTimer;
        Time.Set(Singleton<GameConfiguration>.Instance.TurnTime);
    }

    /// <summary>
    /// Escape toggles between Show and Hide, with _displayed holding the current state.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(!_displayed)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    public void Show()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        _displayed = true;
    }

    public void Hide()
    {
        _canvasGroup.alpha = 0;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        _displayed = false;
    }

    /// <summary>
    /// Cycles the team size from 1 to MAX_TEAM_SIZE, then lowers Souls and SameMercs so neither
    /// exceeds it. Example: pressing at the maximum wraps to 1, and both then drop to 1.
    /// </summary>
    public void MercsButton()
    {
        Mercs.Set(Mercs.Get() + 1);
        if(Mercs.Get() > Constants.MAX_TEAM_SIZE)
        {
            Mercs.Set(1);
        }

        if(Souls.Get() > Mercs.Get())
        {
            Souls.Set(Mercs.Get());
        }

        if(SameMercs.Get() > Mercs.Get())
        {
            SameMercs.Set(Mercs.Get());
        }
        Save();
    }

    public void SameMercsButton()
    {
        // Cycles from 1 up to the current Mercs value; with Mercs at 2, a value of 2 becomes 3,
        // which wraps to 1.
        SameMercs.Set(SameMercs.Get() + 1);
        if (SameMercs.Get() > Mercs.Get())
        {
            SameMercs.Set(1);
        }
        Save();
    }

    public void SoulsButton()
    {
        // LET BE CAREFUL ABOUT THE MAX VALUE FOR SOULSHARDS
        Souls.Set(Souls.Get() + 1);
        // The upper bound is the smaller of Mercs and 3; with Mercs at 2, Souls goes 1, 2, 1.
        if (Souls.Get() > Mercs.Get() || Souls.Get() > 3)
        {
            Souls.Set(1);
        }
        Save();
    }

    public void TurnTimerTrigger()
    {
        // Listeners of the TurnTimer trigger are told directly, and Save then broadcasts the full
        // configuration.
        TurnTimer = !TurnTimer;
        Events.Instance.Raise(new OnTriggerValueChangedEvent { TriggerName = "TurnTimer" });
        Save();
    }

    public void TurnTimeButton()
    {
        // LET BE CAREFUL ABOUT THE MAX VALUE ABOUT TURNTIME
        Time.Set(Time.Get() + 30);
        // Steps by 30 and wraps after 300: 270 becomes 300, while 300 becomes 330 and wraps to 30.
        if (Time.Get() > 300)
        {
            Time.Set(30);
        }
        Save();
    }

    #endregion

    /// <summary>
    /// Writes every value, not only the one that changed, so GameConfiguration matches the panel
    /// after each button press.
    /// </summary>
    private void Save()
    {
        Singleton<GameConfiguration>.Instance.MaxMercenaries = Mercs.Get();
        Singleton<GameConfiguration>.Instance.SameMercenaries = SameMercs.Get();
        Singleton<GameConfiguration>.Instance.SoulShards = Souls.Get();
        Singleton<GameConfiguration>.Instance.TurnTimer = TurnTimer;
        Singleton<GameConfiguration>.Instance.TurnTime = Time.Get();

        // This panel's own handler receives the event as well and reads the same values back.
        Events.Instance.Raise(new OnGameConfigurationChangeEvent());
    }
}
