/*
 * Shows an aura of markers on three tiles around its unit and gives clones of its effects to the
 * units standing there. Awake ties the template effects to the owner and spawns the markers. While
 * the aura is shown, each unit move or destruction reruns UpdateAura, which strips the effects it
 * gave before, then places each marker and reapplies them. Hide only turns the markers off, and
 * Display turns the aura on and places it.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using PROTOTYPE;

#endregion

public class UnitAura : MonoBehaviour
{
    public enum EApplyMethod
    {
        Passive
    }

    public enum EPattern
    {
        SidesAndBackX1
    }

    /// <summary>
    /// TargetedUnits lists the units now holding clones from this aura, so the next update knows
    /// whom to strip.
    /// </summary>
    private UnitBe _owner;
    public GameObject FXPrefab;
    private List<GameObject> FXInstances = new List<GameObject>();
    /// <summary>
    /// Starts hidden, so nothing is placed or given until Display is called.
    /// </summary>
    private bool Hidden = true;

    public EApplyMethod ApplyMethod;
    public EPattern Pattern;

    public List<Effect> Effects = new List<Effect>();
    private List<UnitBe> TargetedUnits = new List<UnitBe>();

    private void OnEnable()
    {
        // The handlers ignore which unit moved or was destroyed, so any such event recomputes the
        // aura.
        Events.Instance.AddListener<OnUnitHasMovedEvent>(activeUnitHasMoved);
        Events.Instance.AddListener<OnUnitDestroyedEvent>(unitDestroyed);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnUnitHasMovedEvent>(activeUnitHasMoved);
        Events.Instance.RemoveListener<OnUnitDestroyedEvent>(unitDestroyed);
    }

    private void unitDestroyed(OnUnitDestroyedEvent e)
    {
        UpdateAura();
    }

    private void activeUnitHasMoved(OnUnitHasMovedEvent e)
    {
        UpdateAura();
    }

    private void Awake()
    {
        _owner = GetComponent<UnitBe>();

        // The templates are marked as applied by the owner, the key ClearTargets later uses to
        // remove their clones.
        foreach (Effect e in Effects)
        {
            e.AppliedBy = _owner;
            e.ParentEffectList = Effects;
        }

        switch (Pattern)
        {
            case EPattern.SidesAndBackX1:
                for (int i = 0; i < 3; i++)
                {
                    FXInstances.Add(Instantiate(FXPrefab, new Vector3(1, 1, 1), Quaternion.identity));
                }
                break;
        }
        foreach (GameObject go in FXInstances)
        {
            go.transform.SetParent(this.transform);
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    public void Hide()
    {
        Hidden = true;
        foreach (GameObject go in FXInstances)
        {
            go.SetActive(false);
        }
    }

    public void Display()
    {
        Hidden = false;
        UpdateAura();
    }

    private void ClearTargets()
    {
        foreach (UnitBe target in TargetedUnits)
        {
            foreach (Effect effect in Effects)
            {
                // Removes the template's ID as applied by the owner, so the placement that follows
                // can reapply effects without stacking them.
                target.State.RemoveEffects(effect.ID, _owner);
            }
            Events.Instance.Raise(new OnUpdateUIEvent { Unit = target });
        }
        TargetedUnits.Clear();
    }

    private void UpdateAura()
    {
        if (!Hidden)
        {
            ClearTargets();
            switch (Pattern)
            {
                case EPattern.SidesAndBackX1:
                    bool[] found = new bool[4]{false,false,false,false};
                    // Each marker takes the first of the offsets x+1, x-1, y-1, y+1 that is not
                    // yet used and not ruled out by the facing. Facing Up rules out x+1, so
                    // markers 0, 1 and 2 land on x-1, y-1 and y+1.
                    for (int i = 0; i < 3; i++)
                    {
                        if (_owner.Direction != UnitBe.EDirection.Up && found[0] == false)
                        {
                            FXInstances[i] = PlaceAtPosition(FXInstances[i],_owner.Position.x + 1, _owner.Position.y);
                            found[0] = true;
                        }
                        else if (_owner.Direction != UnitBe.EDirection.Down && found[1] == false)
                        {
                            FXInstances[i] = PlaceAtPosition(FXInstances[i], _owner.Position.x - 1, _owner.Position.y);
                            found[1] = true;
                            
                        }
                        else if (_owner.Direction != UnitBe.EDirection.Left && found[2] == false)
                        {
                            FXInstances[i] = PlaceAtPosition(FXInstances[i], _owner.Position.x, _owner.Position.y - 1);
                            found[2] = true;
                            
                        }
                        else if (_owner.Direction != UnitBe.EDirection.Right && found[3] == false)
                        {
                            FXInstances[i] = PlaceAtPosition(FXInstances[i], _owner.Position.x, _owner.Position.y + 1);
                            found[3] = true;
                            
                        }
                    }
                    break;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        foreach (GameObject go in FXInstances)
        {
            // Down and Right flip the markers on both axes with a scale of -2, while Up and Left
            // keep +2.
            switch (_owner.Direction)
            {
                    case UnitBe.EDirection.Down:
                    go.transform.localScale = new Vector3(-2, -2, 1);
                    break;
                    case UnitBe.EDirection.Up:
                    go.transform.localScale = new Vector3(2, 2, 1);
                    break;
                    case UnitBe.EDirection.Left:
                    go.transform.localScale = new Vector3(2, 2, 1);
                    break;
                    case UnitBe.EDirection.Right:
                    go.transform.localScale = new Vector3(-2, -2, 1);
                    break;
            }
        }
    }

    private GameObject PlaceAtPosition(GameObject instance, int x, int y)
    {
        TileBe tile = MapCreator.Instance.GetTileBe(x, y);
        // A missing tile, a chest, obstacle or empty tile, or a dead owner hides the marker
        // instead.
        if (tile == null || tile.State == TileBe.EState.chest || tile.State == TileBe.EState.obstacle || tile.State == TileBe.EState.empty || _owner.CurrentHP <= 0 )
        {
            instance.transform.position = new Vector3(50000, 50000, 1);
            instance.SetActive(false);
        }
        else
        {
            instance.SetActive(true);
            instance.GetComponentInChildren<Animator>().Play(0,0,0);
            instance.transform.position = tile.transform.position;
            if (tile.State == TileBe.EState.merc)
            {
                // Only a tile in the merc state holds a unit, and a unit found there gets a fresh
                // clone of every template effect.
                UnitBe target = Game.Instance.GetUnit(tile.Position);
                if (target != null)
                {
                    TargetedUnits.Add(target);
                    foreach (Effect e in Effects)
                    {
                        target.State.AddEffect(e.Clone());
                    }
                }
            }
        }
        return instance;
    }
}
