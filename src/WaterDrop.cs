/*
 * A grid object that gives copies of its effects only to the first unit that steps on it, and
 * tells its summoner when it dies.
 */
using UnityEngine;

public sealed class WaterDrop : GridObject
{
    bool _used;

    public WaterDrop() : base()
    {

    }

    protected override void SetType()
    {
        Type = ESummonedType.WaterDrop;
    }

    protected override void WalkedOn(UnitBe unit)
    {
        if (!_used) {
            _used = true;
            for (int i = 0; i < Effects.Count; i++) {
                unit.State.AddEffect(Effects[i].Clone());
            }
            _anim.SetTrigger("WalkedOn");
        }
    }

    public void Die()
    {
        Master.OnDeath(this);
        Destroy(gameObject);
    }
}
