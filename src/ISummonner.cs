/*
 * Summoner contract: its unit, plus callbacks for a summon's birth and death.
 */
using UnityEngine;

public interface ISummonner
{
    UnitBe GetUnit();

    void OnBirth(ISummonned s);
    void OnDeath(ISummonned s);
}
