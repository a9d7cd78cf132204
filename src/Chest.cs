/*
 * Counts finished team turns and, while closed, opens itself after MidTurnsBeforeOpen of them,
 * raising ChestSelfOpenEvent; Close resets the countdown to ResetTime. When the map is finished it
 * marks its tile as a chest tile and links the tile back to itself.
 */
using UnityEngine;

public class ChestSelfOpenEvent : GameEvent
{
	public ChestSelfOpenEvent()
	{

	}
}

public class Chest : MonoBehaviour
{
	public static readonly string ChestOpenName = "OPEN";
	public static readonly int ChestOpenIconID = 204;
	public static readonly string ChestOpenDescription = "Opens the chest to get a powerful item. Can't be canceled yet";

	public bool Back;
	public bool Active;
	public TilePosition Position;
	public int MidTurnsBeforeOpen = 3;
	public int ResetTime = 4;
	private int TotalMidTurnsPassed;
	private Animator Animator;
	private TileBe Tile;

	private void Start()
	{
		Animator = GetComponent<Animator>();
		// The animator flags start from the inspector values.
		Animator.SetBool("Back", Back);
		Animator.SetBool("Open", Active);
	}

	private void LinkToTile(OnMapFinishedEvent e)
	{
			Tile = Singleton<Game>.Instance.GetTile(Position);
			Tile.State = TileBe.EState.chest;
			Tile.AttachedChest = this;
	}

	public void Close()
	{
		Active = false;
		Animator.SetBool("Open", Active);
		MidTurnsBeforeOpen = ResetTime;
	}

	private void OnEnable()
	{
		Events.Instance.AddListener<OnMapFinishedEvent>(LinkToTile);
		Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(MidTurnPassed);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnMapFinishedEvent>(LinkToTile);
		Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(MidTurnPassed);
	}

	private void MidTurnPassed(OnTeamHasFinishedTurnEvent e)
	{
		TotalMidTurnsPassed++;
		if (!Active) {
			// Only the step from 1 to 0 opens the chest; e.g. with 3 it opens on the third
			// finished turn.
			MidTurnsBeforeOpen--;
			if (MidTurnsBeforeOpen == 0)
			{
				Events.Instance.Raise(new ChestSelfOpenEvent());
				Active = true;
				Animator.SetBool("Open", Active);
			}
		}
	}
}
