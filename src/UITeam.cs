using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One saved team in the team list, showing its name. A click loads it into the camp; DeleteTeam
/// asks every listener to delete it.
/// </summary>
public class UITeam : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Text _name;

    private TeamSettings _settings;

    public TeamSettings Settings
    {
        get { return _settings; }
        set
        {
            _settings = value;
            _name.text = value.Name;
        }
    }

    public void OnPointerClick(PointerEventData e)
    {
        MonoSingleton<CampTeamManager>.Instance.LoadTeam(Settings);
    }

    public void DeleteTeam()
    {
        Events.Instance.Raise(new OnDeleteTeamEvent { Team = Settings });
    }
}
