/*
 * Drives the camp team-building screen for a local two-player match. It keeps one TeamSettings per
 * player in _playersTeams. GetTeam reads the on-screen team back from the name field,
 * CharacterManager and ItemManager, and LoadTeam pushes a stored team to them. ChangePlayer swaps
 * the editor between players, and LaunchLocalGame copies both teams into the match created by
 * SetLocalGame. SetSaveIndicator compares the current team with the saved ones to drive the save
 * animator and the error text.
 */
using MHLab.PATCH.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class CampTeamManager : MonoSingleton<CampTeamManager>
{
	public enum EErrorType
	{
		NotEnoughMerc,
		NoTeamName
	}

	/// <summary>
	/// Maps each error to the localization key shown in _errorMessage; SetSaveIndicator looks these
	/// up by key.
	/// </summary>
	private Dictionary<EErrorType, string> _errors = new Dictionary<EErrorType, string>
	{
		{
			EErrorType.NotEnoughMerc,
			"$GUI_NOT_ENOUGH_MERC$"
		},
		{
			EErrorType.NoTeamName,
			"$GUI_NO_TEAM_NAME$"
		}
	};

	[SerializeField]
	private InputField _teamName;

	[SerializeField]
	private Animator _saveIndicator;

	/// <summary>
	/// 1-based number of the player whose team is being edited; every array access uses PlayerNb -
	/// 1.
	/// </summary>
	public int PlayerNb = 1;

	private TeamSettings[] _playersTeams = new TeamSettings[Constants.PLAYER_COUNT];

	// Players indicator
	[SerializeField]
	private Image _teamIndicator;

	[SerializeField]
	private Text _errorMessage;

	[SerializeField]
	private Color[] _playerColors = new Color[2];

	[SerializeField]
	private string[] _playerTexts = new string[2];

	[SerializeField]
	private UIButton _localFightButton;

	private void Start()
	{
		this._teamIndicator.color = this._playerColors[0];
		this._teamIndicator.GetComponentInChildren<Text>().text = this._playerTexts[0];
		this._playersTeams = new TeamSettings[Constants.PLAYER_COUNT];
		if (!GameModeManager.LookingForGame)
		{
			this.SetLocalGame();
		}
		// Each player starts with an empty TeamSettings; this runs before the fight button check
		// reads Units.
		for (int i = 0; i < this._playersTeams.Length; i++)
		{
			this._playersTeams[i] = new TeamSettings();
		}
		// The local fight is enabled only when both players have at least SoulShards units;
		// indexes 0 and 1 need PLAYER_COUNT to be at least 2.
		this._localFightButton.Enabled = (this._playersTeams[0].Units.Count >= Singleton<GameConfiguration>.Instance.SoulShards && this._playersTeams[1].Units.Count >= Singleton<GameConfiguration>.Instance.SoulShards);
		this.SetSaveIndicator(null, false, false);
		this._errorMessage.text = string.Empty;
	}

	public void SetLocalGame()
	{
		// Builds three configs, two local players and a bot, and LaunchLocalGame fills teams only
		// for the first two. The first name falls back to "Player1" when there is no PlayFab
		// manager or account.
		PlayerConfig[] players = new PlayerConfig[]
		{
			new LocalPlayerConfig
			{
				Name = ((MonoSingleton<PlayFabManager>.Instance != null && MonoSingleton<PlayFabManager>.Instance.PlayerAccount != null) ? MonoSingleton<PlayFabManager>.Instance.PlayerAccount.DisplayName : "Player1")
			},
			new LocalPlayerConfig
			{
				Name = "Player2"
			},
			new BotConfig()
		};
		Singleton<Game>.Instance.PlayersConfig.CreateMatch(players);
	}

	public void Clear()
	{
		this.LoadTeam(new TeamSettings());
	}

	private void OnEnable()
	{
		Events.Instance.AddListener<OnCharacterListChangedEvent>(this.HandleOnCharacterListChanged);
		Events.Instance.AddListener<OnQueueLeftEvent>(this.HandleOnQueueLeftEvent);
		Events.Instance.AddListener<OnDeleteTeamEvent>(this.HandleOnDeleteTeam);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnCharacterListChangedEvent>(this.HandleOnCharacterListChanged);
		Events.Instance.RemoveListener<OnQueueLeftEvent>(this.HandleOnQueueLeftEvent);
		Events.Instance.RemoveListener<OnDeleteTeamEvent>(this.HandleOnDeleteTeam);
	}

	private void HandleOnDeleteTeam(OnDeleteTeamEvent e)
	{
		this.Clear();
	}

	private void HandleOnQueueLeftEvent(OnQueueLeftEvent e)
	{
		this.SetLocalGame();
	}

	private void HandleOnCharacterListChanged(OnCharacterListChangedEvent e)
	{
		// Keeps the current player's stored team in step with the screen before the button check
		// reads it.
		this._playersTeams[this.PlayerNb - 1] = this.GetTeam();
		this._localFightButton.Enabled = (this._playersTeams[0].Units.Count >= Singleton<GameConfiguration>.Instance.SoulShards && this._playersTeams[1].Units.Count >= Singleton<GameConfiguration>.Instance.SoulShards);
		this.SetSaveIndicator(this.GetTeam(), false, false);
	}

	public void ChangePlayer()
	{
		// Stores the outgoing player's team first, since LoadTeam below replaces the screen
		// contents. PlayerNb wraps around: with PLAYER_COUNT 2 it goes 1, 2, 1.
		this._playersTeams[this.PlayerNb - 1] = this.GetTeam();
		this.PlayerNb++;
		if (this.PlayerNb > this._playersTeams.Length)
		{
			this.PlayerNb = 1;
		}
		this._teamIndicator.color = this._playerColors[this.PlayerNb - 1];
		this._teamIndicator.GetComponentInChildren<Text>().text = this._playerTexts[this.PlayerNb - 1];
		this.LoadTeam(this._playersTeams[this.PlayerNb - 1]);
		Events.Instance.Raise(new OnCurrentTeamChangedEvent());
		this.SetSaveIndicator(this.GetTeam(), false, false);
	}

	public void LaunchLocalGame()
	{
		// The edited player's latest changes may not be stored yet, so they are captured before
		// both teams are copied into the match.
		this._playersTeams[this.PlayerNb - 1] = this.GetTeam();
		Singleton<Game>.Instance.PlayersConfig.Players[0].Team = this._playersTeams[0];
		Singleton<Game>.Instance.PlayersConfig.Players[1].Team = this._playersTeams[1];
		MonoSingleton<LoadingScreenManager>.Instance.LoadScene(Scenes.HOTSEAT, ELoadAnim.Doors, 0f);
		MonoSingleton<AudioManager>.Instance.PlayMusic(null, true, true);
	}

	public TeamSettings GetTeam()
	{
		// Builds a new snapshot on each call from the managers' current state.
		TeamSettings team = new TeamSettings();
		team.Name = this._teamName.text;
		team.SetUnits(MonoSingleton<CharacterManager>.Instance.Units);
		team.SetItems(MonoSingleton<ItemManager>.Instance.Items);
		return team;
	}

	public void SaveTeam()
	{
		TeamSettings team = this.GetTeam();
		this.SetSaveIndicator(team, true, Singleton<TeamManager>.Instance.SaveTeam(team));
	}

	public void LoadTeam(TeamSettings team)
	{
		// Order matters: the managers and the name field must hold the new team before GetTeam
		// reads it back into the current player's slot.
		MonoSingleton<CharacterManager>.Instance.LoadTeam(team);
		MonoSingleton<ItemManager>.Instance.LoadItems(team);
		this._teamName.text = team.Name;
		this._playersTeams[this.PlayerNb - 1] = this.GetTeam();
		// CharacterManager reacts by dropping units over MaxMercenaries or SameMercenaries. It
		// then raises OnCharacterListChangedEvent, which stores the trimmed team here again.
		Events.Instance.Raise(new OnGameConfigurationChangeEvent());
	}

	public void RefreshSaveIndicator()
	{
		this.SetSaveIndicator(this.GetTeam(), false, false);
	}

	public void SetSaveIndicator(TeamSettings team, bool trySave = false, bool success = false)
	{
		// A null team only clears the error text, which is how Start resets the screen.
		this._errorMessage.text = string.Empty;
		if (team != null)
		{
			TeamSettings savedTeam = Singleton<TeamManager>.Instance.Teams.Where((TeamSettings t) => t != null && t.Name == team.Name).FirstOrDefault();
			// Warning turns on when a saved team with the same name exists and its serialization
			// differs, which is the case for unsaved edits. With no saved team of that name, it
			// stays off.
			this._saveIndicator.SetBool("Warning", (savedTeam != null) ? (savedTeam.Serialize(false) != team.Serialize(false)) : false);
			if (trySave && !success)
			{
				this._saveIndicator.SetTrigger("Error");
				// An empty name is reported before the unit count. A failed save that has a name
				// and units shows no text, only the Error trigger.
				if (team.Name == string.Empty)
				{
					this._errorMessage.text = this._errors[CampTeamManager.EErrorType.NoTeamName];
					// DontRequireReceiver keeps SendMessage from logging an error when no
					// component handles OnTextChanged.
					this._errorMessage.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
				}
				else if (MonoSingleton<CharacterManager>.Instance.Units.Count == 0)
				{
					this._errorMessage.text = this._errors[CampTeamManager.EErrorType.NotEnoughMerc];
					this._errorMessage.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (trySave && success)
			{
				this._saveIndicator.SetTrigger("Success");
			}
		}
	}
}
